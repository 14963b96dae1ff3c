/*
 * Carries the key, internalId, of one changed row to change listeners.
 */
namespace DB
{
	/// <summary>
	/// 一行变化的数据（按主键）：一次Update里变化的行汇成一张表交给onDataChangedList的监听者。
	/// </summary>
	public class DataChanged
	{
		public long internalId;

		public DataChanged(long internalId)
		{
			this.internalId = internalId;
		}
	}
}
