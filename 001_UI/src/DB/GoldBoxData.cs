/*
 * Decodes the player's row into scalar fields, a free-times map and a claimed-rewards list, and
 * answers per-id queries on them; Record reads one entry of a reward map.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的金宝箱数据（data里的"gold_box"）：score、num（已开次数）、kingdom_rank、global_rank、
	/// hide_self_kingdom_rank / hide_all_kingdom_rank（匿名）、free_times = {宝箱internal_id: 剩余免费次数}、
	/// score_reward = [已领的积分奖励internal_id]。
	/// </summary>
	public class GoldBoxData
	{
		/// <summary>一条奖励：道具internal_id与数量。</summary>
		public class Record
		{
			public long id;
			public long num;

			/// <summary>奖励表{ "道具internal_id": 数量 }里key这一条。</summary>
			public bool Decode(Hashtable rewards, string key)
			{
				// Fails when the map is null or the key is not a number, such as "x"; an entry
				// only counts when its amount is above zero.
				if (rewards == null || !long.TryParse(key, out id))
					return false;
				return DatabaseTools.UpdateData(rewards, key, ref num) && num > 0;
			}
		}

		public long uid;
		public long score;
		public long num;
		public long kingdomRank;
		public long globalRank;
		public bool hideSelfKingdomRank;
		public bool hideAllKingdomRank;
		public Dictionary<long, long> freeTimes = new Dictionary<long, long>();
		public List<long> scoreRewards = new List<long>();

		public bool HaveFreeTime(long internalId)
		{
			long times = 0;
			// An id missing from the map, or with zero or fewer times left, gives false.
			return freeTimes.TryGetValue(internalId, out times) && times > 0;
		}

		public bool HaveGetScoreReward(long internalId)
		{
			return scoreRewards.Contains(internalId);
		}

		public bool Decode(Hashtable data)
		{
			// ret is true when any field update reports true; a present free_times or score_reward
			// also forces it true, even when empty.
			bool ret = DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "score", ref score);
			ret |= DatabaseTools.UpdateData(data, "num", ref num);
			ret |= DatabaseTools.UpdateData(data, "kingdom_rank", ref kingdomRank);
			ret |= DatabaseTools.UpdateData(data, "global_rank", ref globalRank);
			ret |= DatabaseTools.UpdateData(data, "hide_self_kingdom_rank", ref hideSelfKingdomRank);
			ret |= DatabaseTools.UpdateData(data, "hide_all_kingdom_rank", ref hideAllKingdomRank);
			Hashtable free = data["free_times"] as Hashtable;
			if (free != null)
			{
				// The map is replaced as a whole only when the row carries it; entries with a
				// non-numeric key or an unreadable value are skipped.
				freeTimes.Clear();
				foreach (DictionaryEntry entry in free)
				{
					long internalId = 0, times = 0;
					if (long.TryParse(entry.Key.ToString(), out internalId) && DatabaseTools.UpdateData(entry.Value, ref times))
						freeTimes[internalId] = times;
				}
				ret = true;
			}
			ArrayList rewarded = data["score_reward"] as ArrayList;
			if (rewarded != null)
			{
				scoreRewards.Clear();
				foreach (object value in rewarded)
				{
					long internalId = 0;
					// Every element appends one id whatever this read returns, so the list keeps
					// the row's length.
					DatabaseTools.UpdateData(value, ref internalId);
					scoreRewards.Add(internalId);
				}
				ret = true;
			}
			return ret;
		}
	}
}
