/*
 * Server rank reward rows hold an inclusive rank range, a first item id, a personal Reward and an
 * alliance Reward. GetRewardByRank resolves a rank to the personal Rewards only and never returns
 * AllianceRewards.
 */
using System.Collections.Generic;

/// <summary>
/// 服务器内排行榜奖励表
/// </summary>
public class GoldenBoxServerRankRewardInfo : BaseInfo
{
    /// <summary>
    /// 服务器内排行榜名次最小值
    /// </summary>
    [Config(Name = "server_rank_min")]
    public long serverRankMin;
    /// <summary>
    /// 服务器内排行榜名次最大值
    /// </summary>
    [Config(Name = "server_rank_max")]
    public long serverRankMax;
    /// <summary>
    /// 优先显示的道具Id
    /// </summary>
    [Config(Name = "first_item_id")]
    public long first_item_id;

    /// <summary>
    /// 排行榜奖励
    /// </summary>
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
    /// <summary>
    /// 联盟黄金宝箱奖励
    /// </summary>
    [Config(Name = "AllianceRewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward AllianceRewards;

    private List<Reward.RewardsValuePair> _allRewards;
    /// <summary>
    /// Built from Rewards.GetRewards() on each access. It covers Rewards only, not AllianceRewards,
    /// and Rewards must be non-null.
    /// </summary>
    public List<Reward.RewardsValuePair> AllRewards { get { return Rewards.GetRewards(); } }
}

/// <summary>
/// 黄金宝箱服务器内排行榜奖励配置表
/// </summary>
public class ConfigGoldenBoxServerRankReward : ConfigBase<GoldenBoxServerRankRewardInfo>
{
    public override int SortInfoList(GoldenBoxServerRankRewardInfo x, GoldenBoxServerRankRewardInfo y)
    {
        return x.serverRankMin.CompareTo(y.serverRankMin);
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
            // Inclusive on both ends, and the first row in list order that contains the rank wins.
            // For example, with ranges 1-3 and 4-10, rank 4 returns the second row; a rank outside
            // every range returns null.
            if(info.serverRankMin <= rank && rank <= info.serverRankMax)
            {
                return info.Rewards;
            }
        }
        return null;
    }
}
