namespace DB
{
	/// <summary>
	/// A gem shown in a cell: the gem and how many of it the cell stands for.
	/// </summary>
	public class GemDataWrapper
	{
		public GemData GemData;
		public long GemCount;

		public GemDataWrapper(GemData gemData, long gemCount)
		{
			GemData = gemData;
			GemCount = gemCount;
		}
	}
}
