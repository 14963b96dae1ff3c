/*
 * Declares the kingdom activity config rows and their tables: alliance activity levels, kingdom
 * rank rewards, refresh-release tiers, settlement rewards, tasks, task plank rows and task reward
 * groups. Each row class maps table columns through Config attributes. Several rows gather their
 * numbered columns (buff IDs, score requirements, reward item IDs and reward values) into lists
 * that are built on first read and cached. The table classes add lookups over the base row list or
 * the internal-id dictionary, each returning a fallback value when nothing matches. Some tables
 * override SortInfoList to order rows by level or by minimum rank.
 */
using System.Collections.Generic;
using UnityEngine;

#region kd_alliance_level
/// <summary>
/// One alliance activity level: the alliance score it requires, its icon name and the player score
/// ratio tied to it. BonusValue shows how far the ratio is above 1 as a percentage: 1.5 gives
/// "50%", 1 gives "0%", and a ratio below 1 gives a negative figure. IconPath is rebuilt on every
/// read.
/// </summary>
public class KDActivityAllianceLevelInfo : BaseInfo
{
    /// <summary>
    /// 联盟活跃度等级
    /// </summary>
    [Config(Name = "alliance_kd_activity_level")]
    public long allianceKDActivityLevel;
    /// <summary>
    /// 联盟活跃度等级图标路径
    /// </summary>
    [Config(Name = "alliance_kd_icon")]
    public string allianceKDIcon;
    /// <summary>
    /// 联盟积分需求
    /// </summary>
    [Config(Name = "alliance_score_req")]
    public long allianceScoreReq;
    /// <summary>
    /// 玩家积分得分比例
    /// </summary>
    [Config(Name = "player_score_ratio")]
    public double playerScoreRatio;

    /// <summary>
    /// 图标路径
    /// </summary>
    public string IconPath { get { return "Texture/kingdomEvent/" + allianceKDIcon; } }
    /// <summary>
    /// 积分加成展示数值
    /// </summary>
    public string BonusValue { get { return string.Format("{0}%", (playerScoreRatio - 1) * 100d); } }
}
public class ConfigKDActivityAllianceLevel : ConfigBase<KDActivityAllianceLevelInfo>
{
    /// <summary>
    /// Ascending by activity level, so level 2 sorts before level 5; equal levels compare as 0.
    /// </summary>
    public override int SortInfoList(KDActivityAllianceLevelInfo x, KDActivityAllianceLevelInfo y)
    {
        return x.allianceKDActivityLevel.CompareTo(y.allianceKDActivityLevel);
    }

    /// <summary>
    /// Scans m_infoList in order and returns the first row whose level equals the argument, or null
    /// when none does. If two rows share a level, the earlier one in the list wins.
    /// </summary>
    public KDActivityAllianceLevelInfo GetByLevel(long level)
    {
        for (int i = 0; i < m_infoList.Count; i++)
        {
            if (m_infoList[i].allianceKDActivityLevel == level)
            {
                return m_infoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns 0 for an unknown level rather than the neutral ratio 1, so callers get 0 whenever
    /// GetByLevel finds nothing.
    /// </summary>
    public double GetScoreRatioByLevel(long level)
    {
        var info = GetByLevel(level);
        if(info != null)
        {
            return info.playerScoreRatio;
        }
        return 0;
    }
}
#endregion

#region kd_reward
/// <summary>
/// One band of kingdom ranks, from kingdomRankMin to kingdomRankMax, with up to three kingdom buff
/// IDs.
/// </summary>
public class KDActivityRankRewardsInfo : BaseInfo
{
    /// <summary>
    /// 王国排名下限
    /// </summary>
    [Config(Name = "kindom_rank_min")]
    public long kingdomRankMin;
    /// <summary>
    /// 王国排名上限
    /// </summary>
    [Config(Name = "kindom_rank_max")]
    public long kingdomRankMax;
    /// <summary>
    /// 王国Buff ID1
    /// </summary>
    [Config(Name = "kingdom_buff_id_1")]
    public long kingdomBuffId1;
    /// <summary>
    /// 王国Buff ID2
    /// </summary>
    [Config(Name = "kingdom_buff_id_2")]
    public long kingdomBuffId2;
    /// <summary>
    /// 王国Buff ID3
    /// </summary>
    [Config(Name = "kingdom_buff_id_3")]
    public long kingdomBuffId3;
    /// <summary>
    /// Buff列表
    /// </summary>
    List<long> _kingdomBuffIdList;


    /// <summary>
    /// Collects the buff IDs that are above zero, in column order, on first read and caches the
    /// list; for example, columns 5, 0, 7 give [5, 7]. The same list instance is returned every
    /// time, so a caller that edits it changes the cached value.
    /// </summary>
    public List<long> KingdomBuffIdList
    {
        get
        {
            if (_kingdomBuffIdList == null)
            {
                _kingdomBuffIdList = new List<long>();
                if (kingdomBuffId1 > 0)
                {
                    _kingdomBuffIdList.Add(kingdomBuffId1);
                }
                if (kingdomBuffId2 > 0)
                {
                    _kingdomBuffIdList.Add(kingdomBuffId2);
                }
                if (kingdomBuffId3 > 0)
                {
                    _kingdomBuffIdList.Add(kingdomBuffId3);
                }
            }
            return _kingdomBuffIdList;
        }
    }
}
public class ConfigKDActivityRankRewards : ConfigBase<KDActivityRankRewardsInfo>
{
    /// <summary>
    /// Orders rank bands ascending by their lower rank bound.
    /// </summary>
    public override int SortInfoList(KDActivityRankRewardsInfo x, KDActivityRankRewardsInfo y)
    {
        return x.kingdomRankMin.CompareTo(y.kingdomRankMin);
    }
}
#endregion

#region kd_task_refresh_release
/// <summary>
/// One refresh-release tier for a kingdom score group. It holds the score requirement, task star,
/// reward group, disappear time and a hide flag.
/// </summary>
public class KDActivityRefreshReleaseInfo : BaseInfo
{
    /// <summary>
    /// 王国积分档
    /// </summary>
    [Config(Name = "kingdom_score_group")]
    public long kingdomScoreGroup;
    /// <summary>
    /// 积分需求
    /// </summary>
    [Config(Name = "score_req")]
    public long scoreReq;
    /// <summary>
    /// 任务星级
    /// </summary>
    [Config(Name = "task_star")]
    public long taskStar;
    /// <summary>
    /// 奖励组ID
    /// </summary>
    [Config(Name = "task_rewards_group")]
    public string taskRewardsGroup;
    /// <summary>
    /// 星级奖励持续时间
    /// </summary>
    [Config(Name = "disappear_time")]
    public long disappearTime;
    /// <summary>
    /// 是否隐藏
    /// </summary>
    [Config(Name = "hide")]
    public long hide;
}
/// <summary>
/// 活动计划表
/// </summary>
public class ConfigKDActivityRefreshRelease : ConfigBase<KDActivityRefreshReleaseInfo>
{
    /// <summary>
    /// Returns scoreReq for the internal id. An unknown id returns long.MaxValue, so any score
    /// compared against that result stays below it.
    /// </summary>
    public long GetMaxScoreByInternalId(long internalID)
    {
        if (m_infoDicByInternalId.ContainsKey(internalID))
        {
            return m_infoDicByInternalId[internalID].scoreReq;
        }
        return long.MaxValue;
    } 

    /// <summary>
    /// Returns the disappear time for the internal id, or 0 when the id is not in the table.
    /// GetStarByInternalId below uses the same 0 fallback for the task star.
    /// </summary>
    public long GetDisappearTimeByInternalId(long internalID)
    {
        if (m_infoDicByInternalId.ContainsKey(internalID))
        {
            return  m_infoDicByInternalId[internalID].disappearTime;
        }
        return 0;
    }
    public long GetStarByInternalId(long internalID)
    {
        if (m_infoDicByInternalId.ContainsKey(internalID))
        {
            return  m_infoDicByInternalId[internalID].taskStar;
        }
        return 0;
    }

}
#endregion

#region kd_settlement_rewards
/// <summary>
/// One settlement band for a rank range, with seven numbered columns each for kingdom-wide player
/// score requirements, reward item IDs and reward values.
/// </summary>
public class KDActivitySettlementRewardsInfo : BaseInfo
{
    /// <summary>
    /// 王国排名下限
    /// </summary>
    [Config(Name = "kindom_rank_min")]
    public long RankMin;
    /// <summary>
    /// 王国排名上限
    /// </summary>
    [Config(Name = "kindom_rank_max")]
    public long RankMax;
    /// <summary>
    /// 王国全体玩家积分需求1
    /// </summary>
    [Config(Name = "player_score_req_1")]
    public long PlayerScoreReq1;
    /// <summary>
    /// 王国全体玩家积分需求2
    /// </summary>
    [Config(Name = "player_score_req_2")]
    public long PlayerScoreReq2;
    /// <summary>
    /// 王国全体玩家积分需求3
    /// </summary>
    [Config(Name = "player_score_req_3")]
    public long PlayerScoreReq3;
    /// <summary>
    /// 王国全体玩家积分需求4
    /// </summary>
    [Config(Name = "player_score_req_4")]
    public long PlayerScoreReq4;
    /// <summary>
    /// 王国全体玩家积分需求5
    /// </summary>
    [Config(Name = "player_score_req_5")]
    public long PlayerScoreReq5;
    /// <summary>
    /// 王国全体玩家积分需求6
    /// </summary>
    [Config(Name = "player_score_req_6")]
    public long PlayerScoreReq6;
    /// <summary>
    /// 王国全体玩家积分需求7
    /// </summary>
    [Config(Name = "player_score_req_7")]
    public long PlayerScoreReq7;
    /// <summary>
    /// 联盟奖励item_id1
    /// </summary>
    [Config(Name = "kd_reward_id_1")]
    public long RewardItemId1;
    /// <summary>
    /// 联盟奖励item_id2
    /// </summary>
    [Config(Name = "kd_reward_id_2")]
    public long RewardItemId2;
    /// <summary>
    /// 联盟奖励item_id3
    /// </summary>
    [Config(Name = "kd_reward_id_3")]
    public long RewardItemId3;
    /// <summary>
    /// 联盟奖励item_id4
    /// </summary>
    [Config(Name = "kd_reward_id_4")]
    public long RewardItemId4;
    /// <summary>
    /// 联盟奖励item_id5
    /// </summary>
    [Config(Name = "kd_reward_id_5")]
    public long RewardItemId5;
    /// <summary>
    /// 联盟奖励item_id6
    /// </summary>
    [Config(Name = "kd_reward_id_6")]
    public long RewardItemId6;
    /// <summary>
    /// 联盟奖励item_id7
    /// </summary>
    [Config(Name = "kd_reward_id_7")]
    public long RewardItemId7;
    /// <summary>
    /// 联盟奖励数值1
    /// </summary>
    [Config(Name = "kd_reward_value_1")]
    public long RewardValue1;
    /// <summary>
    /// 联盟奖励数值2
    /// </summary>
    [Config(Name = "kd_reward_value_2")]
    public long RewardValue2;
    /// <summary>
    /// 联盟奖励数值3
    /// </summary>
    [Config(Name = "kd_reward_value_3")]
    public long RewardValue3;
    /// <summary>
    /// 联盟奖励数值4
    /// </summary>
    [Config(Name = "kd_reward_value_4")]
    public long RewardValue4;
    /// <summary>
    /// 联盟奖励数值5
    /// </summary>
    [Config(Name = "kd_reward_value_5")]
    public long RewardValue5;
    /// <summary>
    /// 联盟奖励数值6
    /// </summary>
    [Config(Name = "kd_reward_value_6")]
    public long RewardValue6;
    /// <summary>
    /// 联盟奖励数值7
    /// </summary>
    [Config(Name = "kd_reward_value_7")]
    public long RewardValue7;

    /// <summary>
    /// Cache behind AllPlayerScoreRequired. Each of the three list properties below holds its seven
    /// columns in column order, so index i in every list is column i+1. Zeros are kept, unlike in
    /// KingdomBuffIdList, so all three lists always have seven entries and stay aligned.
    /// </summary>
    List<long> _allPlayerScoreRequired;
    /// <summary>
    /// 王国全体玩家积分需求列表
    /// </summary>
    public List<long> AllPlayerScoreRequired
    {
        get
        {
            if (_allPlayerScoreRequired == null)
            {
                // Built once, so later changes to the PlayerScoreReq fields are not reflected. The
                // same instance goes to every caller, and the item ID and value lists behave the
                // same way.
                _allPlayerScoreRequired = new List<long>() { PlayerScoreReq1, PlayerScoreReq2, PlayerScoreReq3, PlayerScoreReq4, PlayerScoreReq5, PlayerScoreReq6, PlayerScoreReq7 };
            }

            return _allPlayerScoreRequired;
        }
    }

    List<long> _allRewardItemId;
    /// <summary>
    /// 联盟奖励item id列表
    /// </summary>
    public List<long> AllRewardItemId
    {
        get
        {
            if (_allRewardItemId == null)
            {
                _allRewardItemId = new List<long>() { RewardItemId1,RewardItemId2,RewardItemId3,RewardItemId4,RewardItemId5,RewardItemId6,RewardItemId7 };
            }

            return _allRewardItemId;
        }
    }

    List<long> _allRewardValue;
    /// <summary>
    /// 联盟奖励数值列表
    /// </summary>
    public List<long> AllRewardValue
    {
        get
        {
            if (_allRewardValue == null)
            {
                _allRewardValue = new List<long>() { RewardValue1, RewardValue2, RewardValue3, RewardValue4, RewardValue5, RewardValue6, RewardValue7 };
            }

            return _allRewardValue;
        }
    }
}
public class ConfigKDActivitySettlementRewards : ConfigBase<KDActivitySettlementRewardsInfo>
{
    /// <summary>
    /// Orders settlement bands ascending by RankMin.
    /// </summary>
    public override int SortInfoList(KDActivitySettlementRewardsInfo x, KDActivitySettlementRewardsInfo y)
    {
        return x.RankMin.CompareTo(y.RankMin);
    }
}
#endregion

#region kd_task
/// <summary>
/// One kingdom activity task: type, star, weight, required value, reward group, player score, the
/// three lifetime columns and the minimum time before giving up.
/// </summary>
public class KDActivityTaskInfo : BaseInfo
{
    /// <summary>
    /// One known task_type value, kept as a constant.
    /// </summary>
    public const string TYPE_ALL_SPEEDUP_HOURS_COST = "all_speedup_hours_cost";
    /// <summary>
    /// 任务类型
    /// </summary>
    [Config(Name = "task_type")]
    public string Type;
    /// <summary>
    /// 任务星级
    /// </summary>
    [Config(Name = "task_star")]
    public long Star;
    /// <summary>
    /// 权重
    /// </summary>
    [Config(Name = "weight")]
    public long Weight;
    /// <summary>
    /// 任务描述
    /// </summary>
    [Config(Name = "task_description")]
    public string Description;
    /// <summary>
    /// 参数
    /// </summary>
    [Config(Name = "task_item_id")]
    public long ItemID;
    /// <summary>
    /// 任务要求数值
    /// </summary>
    [Config(Name = "task_req_value")]
    public double RequireValue;
    /// <summary>
    /// 任务奖励组
    /// </summary>
    [Config(Name = "task_rewards_group")]
    public string RewardsGroup;
    /// <summary>
    /// 玩家积分
    /// </summary>
    [Config(Name = "player_score")]
    public long PlayerScore;
    /// <summary>
    /// 任务生命周期1
    /// </summary>
    [Config(Name = "publicity_time")]
    public long PublicTime;
    /// <summary>
    /// 任务生命周期2
    /// </summary>
    [Config(Name = "disappear_time")]
    public long DisappearTime;
    /// <summary>
    /// 任务生命周期3
    /// </summary>
    [Config(Name = "limit_time")]
    public long LimitTime;
    /// <summary>
    /// 放弃任务最小时间
    /// </summary>
    [Config(Name = "give_up_min_time")]
    public long GiveUpMinTime;

    /// <summary>
    /// Cache for ItemInfo, which is looked up in the items table by ItemID on first read. A null
    /// result is not cached, so the lookup repeats on later reads until it finds an item.
    /// </summary>
    ItemStaticInfo _itemInfo;
    public ItemStaticInfo ItemInfo
    {
        get
        {
            if (_itemInfo == null)
            {
                _itemInfo = ConfigManager.inst.DB_Items.GetItem(ItemID);
            }
            return _itemInfo;
        }
    }

}
public class ConfigKDActivityTask : ConfigBase<KDActivityTaskInfo>
{
}
#endregion

#region kd_task_plank
/// <summary>
/// One refresh type with up to three task star levels, each with its own weight.
/// </summary>
public class KDActivityTaskPlankInfo : BaseInfo
{
    /// <summary>
    /// 刷新类型
    /// </summary>
    [Config(Name = "refresh_type")]
    public string refreshType;
    /// <summary>
    /// 刷新级别1
    /// </summary>
    [Config(Name = "task_star_1")]
    public long taskStar1;
    /// <summary>
    /// 刷新权重1
    /// </summary>
    [Config(Name = "weight_1")]
    public long weight1;
    /// <summary>
    /// 刷新级别2
    /// </summary>
    [Config(Name = "task_star_2")]
    public long taskStar2;
    /// <summary>
    /// 刷新权重2
    /// </summary>
    [Config(Name = "weight_2")]
    public long weight2;
    /// <summary>
    /// 刷新级别3
    /// </summary>
    [Config(Name = "task_star_3")]
    public long taskStar3;
    /// <summary>
    /// 刷新权重3
    /// </summary>
    [Config(Name = "weight_3")]
    public long weight3;
}
public class ConfigKDActivityTaskPlank : ConfigBase<KDActivityTaskPlankInfo>
{
    /// <summary>
    /// Counts rows whose refreshType equals the argument by ordinal string comparison. It returns 0
    /// when none match, and a null argument matches only rows whose refreshType is also null.
    /// </summary>
    public long GetTaskTotalCountByType(string type)
    {
        long count = 0;
        for (int i = 0; i < m_infoList.Count; i++)
        {
            if (m_infoList[i].refreshType == type)
            {
                count++;
            }
        }
        return count;
    }
}
#endregion

#region kd_task_rewards
/// <summary>
/// One task reward row: the reward group it belongs to, its weight and its custom-parsed rewards.
/// </summary>
public class KDActivityTaskRewardsInfo : BaseInfo
{
    /// <summary>
    /// 任务奖励组
    /// </summary>
    [Config(Name = "task_rewards_group")]
    public string taskRewardsGroup;
    /// <summary>
    /// 权重
    /// </summary>
    [Config(Name = "weight")]
    public long weight;
    /// <summary>
    /// 奖励列表
    /// </summary>
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}
public class ConfigKDActivityTaskRewards : ConfigBase<KDActivityTaskRewardsInfo>
{
}
#endregion
