using DB;

namespace March
{
	/// <summary>
	/// One march on the map: the march table's row it shows.
	/// </summary>
	public class March
	{
		public MarchData marchData;

		public March(MarchData data)
		{
			marchData = data;
		}
	}
}
