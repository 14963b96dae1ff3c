/*
 * Tracks the timer chest time from server rows. Each row overwrites it, so the last row with
 * update_time wins, and Clear resets it to 0.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家的定时宝箱（data里的"timer_chest"）：下一次宝箱可领的时间chestUpdateTime。
	/// </summary>
	public class TimerChestDB
	{
		public long chestUpdateTime;

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				DatabaseTools.UpdateData(row, "update_time", ref chestUpdateTime);
			}
		}

		public void Clear()
		{
			chestUpdateTime = 0;
		}
	}
}
