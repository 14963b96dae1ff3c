/*
 * Holds a player's strength prove stage data decoded from a server row, with the nested
 * tmp_stage_data table read through ReadList for its two number lists.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家力量证明的进度（data里的"strength_prove"）：tmp_stage_data = {cur_stage, cur_progress: [..],
	/// rewarded_stage: [..]}。
	/// </summary>
	public class StrengthProveData
	{
		public class StageData
		{
			public long CurStage;
			public List<long> CurProgressList = new List<long>();
			public List<long> RewardedStageList = new List<long>();
		}

		public long uid;
		public StageData TmpStageData = new StageData();

		public bool Decode(Hashtable data)
		{
			bool ret = DatabaseTools.UpdateData(data, "uid", ref uid);
			Hashtable stage = data["tmp_stage_data"] as Hashtable;
			// Without tmp_stage_data, the stage fields keep their old values.
			if (stage != null)
			{
				ret |= DatabaseTools.UpdateData(stage, "cur_stage", ref TmpStageData.CurStage);
				ret |= ReadList(stage, "cur_progress", TmpStageData.CurProgressList);
				ret |= ReadList(stage, "rewarded_stage", TmpStageData.RewardedStageList);
			}
			return ret;
		}

		static bool ReadList(Hashtable data, string key, List<long> list)
		{
			ArrayList values = data[key] as ArrayList;
			if (values == null)
				return false;
			// A present list replaces the old one wholly. UpdateData's result is ignored, so every
			// element is appended and positions match the server's list.
			list.Clear();
			foreach (object value in values)
			{
				long number = 0;
				DatabaseTools.UpdateData(value, ref number);
				list.Add(number);
			}
			return true;
		}
	}
}
