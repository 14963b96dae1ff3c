/*
 * One wish-history entry held as a value type: id, timestamp, value and a big-reward flag.
 */
namespace UI
{
	public struct FortuneHeraldWishHistoryDataVO
	{
		public long internalId;
		public long timeStamp;
		public long value;
		public bool bigReward;
	}
}
