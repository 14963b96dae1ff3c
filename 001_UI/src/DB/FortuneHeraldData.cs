/*
 * Decodes one layer's progress and its draw record. It answers questions by joining the record
 * with the layer's reward config: how often a reward was drawn, whether the special reward was
 * drawn, and how many of a quality remain.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家在一层命运使者奖池里的进度（data里的"fortune_herald"，按layer_id存）：剩余许愿次数amount、
	/// 重置次数、大奖次数、是否开放，以及抽中的记录record（奖励internalId → 抽中时间；1 = 大奖）。
	/// </summary>
	public class FortuneHeraldData
	{
		public const long SPECIAL_REWARD_ID = 1;

		public long layerId;
		public long amount;
		public long resetTimes;
		public long spcialTimes;
		public bool open;
		public Dictionary<long, List<long>> recordDic = new Dictionary<long, List<long>>();

		public FortuneHeraldLayerInfo LayerInfo
		{
			get { return ConfigManager.inst.DB_FortuneHeraldLayer.GetData(layerId); }
		}

		/// <summary>这一层的大奖已抽中。</summary>
		public bool WinSpecialReward
		{
			get { return GetRewardCountByRewardInternalId(SPECIAL_REWARD_ID) > 0; }
		}

		public long GetRewardCountByRewardInternalId(long rewardInternalId)
		{
			List<long> times;
			// The count is the number of recorded draw times, so a reward drawn twice has two
			// entries.
			return recordDic.TryGetValue(rewardInternalId, out times) ? times.Count : 0;
		}

		/// <summary>
		/// 这一层某品质的奖励还剩几个；total = 这一品质的总数。
		/// </summary>
		public long GetRemainCount(out long total, string quality)
		{
			total = 0;
			long remain = 0;
			foreach (FortuneHeraldRewardsInfo info in ConfigManager.inst.DB_FortuneHeraldRewards.GetRewardsInfoListByLayerId(layerId))
			{
				if (info.quality != quality)
					continue;
				total += info.num;
				// Example: two rewards of this quality with num 3 and 2, drawn once and never,
				// give total 5 and remain 4.
				remain += info.num - GetRewardCountByRewardInternalId(info.internalId);
			}
			return remain;
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "layer_id", ref layerId);
			ret |= DatabaseTools.UpdateData(data, "amount", ref amount);
			ret |= DatabaseTools.UpdateData(data, "reset_times", ref resetTimes);
			ret |= DatabaseTools.UpdateData(data, "special_times", ref spcialTimes);
			ret |= DatabaseTools.UpdateData(data, "open", ref open);
			Hashtable record = data["record"] as Hashtable;
			if (record != null)
			{
				recordDic.Clear();
				foreach (DictionaryEntry entry in record)
				{
					long rewardId = 0;
					// An unreadable key is stored under id 0.
					DatabaseTools.UpdateData(entry.Key, ref rewardId);
					List<long> times = new List<long>();
					ArrayList list = entry.Value as ArrayList;
					if (list != null)
					{
						foreach (object time in list)
						{
							long t = 0;
							DatabaseTools.UpdateData(time, ref t);
							times.Add(t);
						}
					}
					// A reward whose value is not a list gets an empty list, so it counts as never
					// drawn.
					recordDic[rewardId] = times;
				}
				// A present record replaces the old one and counts as changed.
				ret = true;
			}
			return ret;
		}
	}
}
