/*
 * Holds one consumable the player owns, refreshed in place from an "item" row.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家持有的一种消耗品：物品internalId、数量，限时物品的过期时间（服务器时间戳，0为不过期）。
	/// </summary>
	public class ConsumableItemData
	{
		public long internalId;
		public long uid;
		public long quantity;
		public long expiredTime;

		public bool Decode(Hashtable data)
		{
			// ConsumableItemDB reads quantity right after this call to decide whether to remove
			// the item.
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "item_id", ref internalId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "quantity", ref quantity);
			ret |= DatabaseTools.UpdateData(data, "expired_time", ref expiredTime);
			return ret;
		}
	}
}
