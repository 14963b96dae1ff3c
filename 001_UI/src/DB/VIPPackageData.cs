/*
 * Holds the purchase count of one VIP level's package in one activity, with the two key fields
 * echoed from the row.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家在一期VIP礼包活动里某一VIP等级礼包的购买次数（data里的"vip_package"，按activity_id+level存）。
	/// </summary>
	public class VIPPackageData
	{
		public long ActivityId;
		public long Level;
		public long BuyTimes;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "activity_id", ref ActivityId);
			ret |= DatabaseTools.UpdateData(data, "level", ref Level);
			ret |= DatabaseTools.UpdateData(data, "buy_times", ref BuyTimes);
			return ret;
		}
	}
}
