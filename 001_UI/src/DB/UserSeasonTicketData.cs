/*
 * Holds the player's progress in one season ticket and answers UI questions about experience and
 * chest-opening rewards. The experience helpers multiply stored amounts by the extraExpRate of a
 * HonorPassGroup config entry, and the unlock check compares positions in the season's group list.
 * Chest-opening status combines SeasonTicketManager's count, claimedBonus.ids and the open-reward
 * config list, searched in its own order.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家在一期通行证里的数据（data里的"user_season_ticket"，键activity_id）：season_id、season_group_id（已解锁的最高档）、
	/// level、exp（含加成）、origin_exp（不含加成）、unclaimed_exp（未领的基础经验）、status（0未开始/1已开始/2已看过引导）、
	/// rewards = {档internal_id: [已领的奖励internal_id]}、claimed_bonus = {times: 开箱次数, ids: [已领的开箱次数奖励internal_id]}。
	/// </summary>
	public class UserSeasonTicketData
	{
		public enum ENUM_OPEN_TIMES_REWARD_STATUS
		{
			E_UNKOWN = 0,
			E_NO_REACH = 1,
			E_REACH = 2,
			E_CLAIMED = 3,
		}

		/// <summary>开箱次数奖励的领取情况。</summary>
		public struct ClaimedBonus
		{
			public long times;
			public List<long> ids;
		}

		public long uid;
		public long activityId;
		public long seasonId;
		public long seasonGroupId;
		public long level;
		public long exp;
		public long originExp;
		public long unclaimedExp;
		public long status;
		public Dictionary<long, List<long>> rewards = new Dictionary<long, List<long>>();
		/// <summary>
		/// Nullable so that a ticket which never received "claimed_bonus" can be told apart from
		/// one with no claims; IsClaimed treats null as nothing claimed.
		/// </summary>
		public ClaimedBonus? claimedBonus;

		/// <summary>当前档的经验倍率：1 + 该档的额外经验加成。</summary>
		public double GetCurSeasonGroupExpRate()
		{
			HonorPassGroupInfo group = ConfigManager.inst.DB_HonorPassGroup.GetData(seasonGroupId);
			// A missing group gives rate 1; extraExpRate 0.25 gives 1.25.
			return 1 + (group == null ? 0 : group.extraExpRate);
		}

		/// <summary>未领的经验按当前倍率算出的数量。</summary>
		public long UnclaimedExp()
		{
			// Rounds down: 155 unclaimed at rate 1.25 gives 193.
			return (long)System.Math.Floor(unclaimedExp * GetCurSeasonGroupExpRate());
		}

		/// <summary>解锁该档时按基础经验立即补得的经验。</summary>
		public long ImmediatelyGetExp(long groupInternalId)
		{
			HonorPassGroupInfo group = ConfigManager.inst.DB_HonorPassGroup.GetData(groupInternalId);
			// Uses the asked group's rate without the leading 1, applied to the base originExp:
			// 1000 at 0.25 gives 250, and a missing group gives 0.
			return group == null ? 0 : (long)System.Math.Floor(originExp * group.extraExpRate);
		}

		/// <summary>该档在本季档列表里不在已解锁的最高档之后。</summary>
		public bool IsUnLock(long groupInternalId)
		{
			int index = ConfigManager.inst.DB_HonorPassGroup.GetUnlockGroupIndex(seasonId, groupInternalId);
			// A negative index for the asked group means locked; asked index 1 with current index
			// 2 is unlocked, while asked index 3 is not.
			return index >= 0 && index <= ConfigManager.inst.DB_HonorPassGroup.GetUnlockGroupIndex(seasonId, seasonGroupId);
		}

		public bool HaveReward(long groupInternalId, long mainInternalId)
		{
			List<long> ids;
			return rewards.TryGetValue(groupInternalId, out ids) && ids.Contains(mainInternalId);
		}

		public long GetOpenChestCount()
		{
			// The count comes from SeasonTicketManager, not from claimedBonus.times.
			return SeasonTicketManager.Instance.GetOpenChestCount();
		}

		bool IsClaimed(long openRewardInternalId)
		{
			return claimedBonus.HasValue && claimedBonus.Value.ids != null && claimedBonus.Value.ids.Contains(openRewardInternalId);
		}

		public ENUM_OPEN_TIMES_REWARD_STATUS GetOpenTimesRewardStatus(long openRewardInternalId)
		{
			HonorPassTreasureOpenRewardInfo info = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.GetData(openRewardInternalId);
			if (info == null)
				return ENUM_OPEN_TIMES_REWARD_STATUS.E_UNKOWN;
			if (IsClaimed(openRewardInternalId))
				return ENUM_OPEN_TIMES_REWARD_STATUS.E_CLAIMED;
			// Order matters: a missing config entry gives E_UNKOWN before claims are checked, and
			// a claimed entry stays E_CLAIMED; otherwise Num 10 with 12 opens gives E_REACH.
			return GetOpenChestCount() >= info.Num ? ENUM_OPEN_TIMES_REWARD_STATUS.E_REACH : ENUM_OPEN_TIMES_REWARD_STATUS.E_NO_REACH;
		}

		/// <summary>开箱次数占最后一个奖励所需次数的比例，最多为1。</summary>
		public float GetClaimedOpenTimesRewardProgress()
		{
			List<long> nums = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.GetRewardNums();
			// The last nums entry is the goal, and an empty list or a goal of 0 or less gives 1;
			// goal 20 with 5 opens gives 0.25, and 30 opens is capped at 1.
			long max = nums.Count == 0 ? 0 : nums[nums.Count - 1];
			return max <= 0 ? 1f : System.Math.Min(1f, (float)GetOpenChestCount() / max);
		}

		public bool IsOpenChestCountOverload()
		{
			List<long> nums = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.GetRewardNums();
			return nums.Count > 0 && GetOpenChestCount() >= nums[nums.Count - 1];
		}

		HonorPassTreasureOpenRewardInfo GetNearestUnReach()
		{
			long count = GetOpenChestCount();
			// Takes the first entry, in InfoList order, whose Num is above the current count; null
			// when there is none.
			return ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.InfoList.Find(x => x.Num > count);
		}

		/// <summary>离下一个未达成的开箱次数奖励还差的次数，都已达成时为0。</summary>
		public long GetDeltaNumToNearestUnClaimed()
		{
			HonorPassTreasureOpenRewardInfo info = GetNearestUnReach();
			// With Num 15 and 12 opens this returns 3.
			return info == null ? 0 : info.Num - GetOpenChestCount();
		}

		public ItemStaticInfo GetNextRewardUnReach()
		{
			HonorPassTreasureOpenRewardInfo info = GetNearestUnReach();
			return info == null ? null : ConfigManager.inst.DB_Items.GetItem(info.RewardId);
		}

		/// <summary>第一个已达成未领取的开箱次数奖励的道具。</summary>
		public ItemStaticInfo GetCurRewardCanClaim()
		{
			HonorPassTreasureOpenRewardInfo info = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.InfoList.Find(x => GetOpenTimesRewardStatus(x.internalId) == ENUM_OPEN_TIMES_REWARD_STATUS.E_REACH);
			return info == null ? null : ConfigManager.inst.DB_Items.GetItem(info.RewardId);
		}

		/// <summary>
		/// Never returns null: a value that is not an ArrayList yields an empty list, and elements
		/// whose read reports false are dropped.
		/// </summary>
		static List<long> DecodeIds(object orgData)
		{
			List<long> ids = new List<long>();
			ArrayList list = orgData as ArrayList;
			if (list != null)
			{
				foreach (object value in list)
				{
					long id = 0;
					if (DatabaseTools.UpdateData(value, ref id))
						ids.Add(id);
				}
			}
			return ids;
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "activity_id", ref activityId);
			ret |= DatabaseTools.UpdateData(data, "season_id", ref seasonId);
			ret |= DatabaseTools.UpdateData(data, "season_group_id", ref seasonGroupId);
			ret |= DatabaseTools.UpdateData(data, "level", ref level);
			ret |= DatabaseTools.UpdateData(data, "exp", ref exp);
			ret |= DatabaseTools.UpdateData(data, "origin_exp", ref originExp);
			ret |= DatabaseTools.UpdateData(data, "unclaimed_exp", ref unclaimedExp);
			ret |= DatabaseTools.UpdateData(data, "status", ref status);
			// A present "rewards" table replaces the whole dictionary, and keys that do not parse
			// as long are dropped; the row counts as changed even if the content is the same.
			Hashtable claimed = data["rewards"] as Hashtable;
			if (claimed != null)
			{
				rewards.Clear();
				foreach (DictionaryEntry entry in claimed)
				{
					long groupId = 0;
					if (long.TryParse(entry.Key.ToString(), out groupId))
						rewards[groupId] = DecodeIds(entry.Value);
				}
				ret = true;
			}
			// The bonus struct is rebuilt from scratch each time, and the result of the "times"
			// read does not affect ret.
			Hashtable bonus = data["claimed_bonus"] as Hashtable;
			if (bonus != null)
			{
				ClaimedBonus value = new ClaimedBonus();
				DatabaseTools.UpdateData(bonus, "times", ref value.times);
				value.ids = DecodeIds(bonus["ids"]);
				claimedBonus = value;
				ret = true;
			}
			return ret;
		}
	}
}
