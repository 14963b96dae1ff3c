/*
 * Global rank reward rows each give a rank range and its parsed Reward. GetRewardByRank picks the
 * row whose inclusive range contains a given rank.
 */
using System.Collections.Generic;

/// <summary>
/// 全服排行榜奖励表
/// </summary>
public class GoldenBoxGlobalRankRewardInfo : BaseInfo
{
    /// <summary>
    /// 全服排行榜名次最小值
    /// </summary>
    [Config(Name = "global_rank_min")]
    public long globalRankMin;
    /// <summary>
    /// 全服排行榜名次最大值
    /// </summary>
    [Config(Name = "global_rank_max")]
    public long globalRankMax;

    /// <summary>
    /// 排行榜奖励
    /// </summary>
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;

    private List<Reward.RewardsValuePair> _allRewards;
    /// <summary>
    /// Calls Rewards.GetRewards() on every access, so Rewards must be non-null.
    /// </summary>
    public List<Reward.RewardsValuePair> AllRewards { get { return Rewards.GetRewards(); } }
}

/// <summary>
/// 黄金宝箱全服排行榜奖励配置表
/// </summary>
public class ConfigGoldenBoxGlobalRankReward : ConfigBase<GoldenBoxGlobalRankRewardInfo>
{
    public override int SortInfoList(GoldenBoxGlobalRankRewardInfo x, GoldenBoxGlobalRankRewardInfo y)
    {
        return x.globalRankMin.CompareTo(y.globalRankMin);
    }
    /// <summary>
    /// 根据排名获取对应奖励
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public Reward GetRewardByRank(long rank)
    {
        for(int i = 0; i < m_infoList.Count; i++)
        {
            var info = m_infoList[i];
            // Both ends of the range are inclusive, and the first match in list order wins. For
            // example, with ranges 1-1, 2-3 and 4-10, rank 3 returns the second row, while rank 0
            // or rank 11 falls through to null.
            if(info.globalRankMin <= rank && rank <= info.globalRankMax)
            {
                return info.Rewards;
            }
        }
        return null;
    }
}
