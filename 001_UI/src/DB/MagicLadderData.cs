/*
 * Holds one player's ladder state decoded from a server row: cups, grade, rivals, season and daily
 * times, defence troops, rob and defend records, the rival refresh count and cooldown, and two
 * flags. Decode reads each field separately, so a partial row updates only the keys it carries and
 * leaves the rest as they were.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的魔能天梯数据（data里的"magic_energy_ladder"，按uid存）：杯数、段位、对手列表、赛季与每日领奖时间、
	/// 防守部队数、掠夺/防守战绩、刷新对手的次数与冷却，以及是否刚升段、是否有可领的资源。
	/// </summary>
	public class MagicLadderData
	{
		public class Rival
		{
			public long uid;

			public bool Decode(Hashtable data)
			{
				return DatabaseTools.UpdateData(data, "uid", ref uid);
			}
		}

		public long uid;
		/// <summary>防守阵容（"defend_troops"：兵种id -> 数量），没设置过时为null。</summary>
		public Hashtable DefendTroops;
		public long LadderCup;
		public long Grading;
		public List<Rival> RivalList = new List<Rival>();
		public long SeasonRefreshTime;
		public long LastDailyTime;
		public long DefendTroopsCount;
		public long RobTotalTimes;
		public long RobWinTimes;
		public long DefendTotalTimes;
		public long DefendWinTimes;
		public long DailyRefreshedTimes;
		public long RefreshRivalsCD;
		public bool IsLevelUp;
		public bool HasClaimableRes;

		public long UID
		{
			get { return uid; }
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			// The troop table from the row is stored as is, and it counts as a change whenever it
			// is present.
			if (data["defend_troops"] is Hashtable)
			{
				DefendTroops = (Hashtable)data["defend_troops"];
				ret = true;
			}
			ret |= DatabaseTools.UpdateData(data, "ladder_cup", ref LadderCup);
			ret |= DatabaseTools.UpdateData(data, "grading", ref Grading);
			ret |= DatabaseTools.UpdateData(data, "season_refresh_time", ref SeasonRefreshTime);
			ret |= DatabaseTools.UpdateData(data, "last_daily_time", ref LastDailyTime);
			ret |= DatabaseTools.UpdateData(data, "defend_troops_count", ref DefendTroopsCount);
			ret |= DatabaseTools.UpdateData(data, "rob_total_times", ref RobTotalTimes);
			ret |= DatabaseTools.UpdateData(data, "rob_win_times", ref RobWinTimes);
			ret |= DatabaseTools.UpdateData(data, "defend_total_times", ref DefendTotalTimes);
			ret |= DatabaseTools.UpdateData(data, "defend_win_times", ref DefendWinTimes);
			ret |= DatabaseTools.UpdateData(data, "daily_refreshed_times", ref DailyRefreshedTimes);
			ret |= DatabaseTools.UpdateData(data, "refresh_rivals_cd", ref RefreshRivalsCD);
			ret |= DatabaseTools.UpdateData(data, "is_level_up", ref IsLevelUp);
			ret |= DatabaseTools.UpdateData(data, "has_claimable_res", ref HasClaimableRes);
			// A rivals list replaces RivalList completely, even when it is empty; without the key,
			// the old rivals stay.
			ArrayList rivals = data["rivals"] as ArrayList;
			if (rivals != null)
			{
				RivalList.Clear();
				foreach (object row in rivals)
				{
					Rival rival = new Rival();
					// Entries that are not tables, or for which UpdateData does not return true on
					// uid, are left out, so the list can be shorter than the server's.
					if (row is Hashtable && rival.Decode((Hashtable)row))
						RivalList.Add(rival);
				}
				ret = true;
			}
			return ret;
		}
	}
}
