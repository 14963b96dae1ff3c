/*
 * Holds one chest row: its id, owner, item and status.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家的个人宝箱（data里的"user_treasure_chest"），按chest_id存；status 0 = 还未发给盟友。
	/// </summary>
	public class UserTreasureChestData
	{
		public long chestId;
		public long uid;
		public long itemId;
		public long status;

		public bool CanSend
		{
			// Only status 0 counts as sendable; every other value is not.
			get { return status == 0; }
		}

		public bool Decode(Hashtable data)
		{
			// Every key is read through |= so that one true read marks the row changed.
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "chest_id", ref chestId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "item_id", ref itemId);
			ret |= DatabaseTools.UpdateData(data, "status", ref status);
			return ret;
		}
	}
}
