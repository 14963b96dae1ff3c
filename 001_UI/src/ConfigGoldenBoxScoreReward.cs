/*
 * Score milestone rows give a required score, an item id to display and a parsed Reward. The
 * config compares rows by scoreReq in ascending order.
 */
using System.Collections.Generic;

/// <summary>
/// 排行榜积分领取奖励表
/// </summary>
public class GoldenBoxScoreRewardInfo : BaseInfo
{
    /// <summary>
    /// 需求积分
    /// </summary>
    [Config(Name = "score_req")]
    public long scoreReq;
    /// <summary>
    /// 显示的道具Id
    /// </summary>
    [Config(Name = "show_item_id")]
    public string showItemId;

    /// <summary>
    /// 排行榜奖励
    /// </summary>
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;

    /// <summary>
    /// Null when showItemId is empty. Otherwise it is whatever the item table returns for that
    /// string id.
    /// </summary>
    public ItemStaticInfo itemInfo { get { if (!string.IsNullOrEmpty(showItemId)) return ConfigManager.inst.DB_Items.GetItem(showItemId); else return null; } }
    public long showItemCount
    {
        get
        {
            // Looks up each reward entry's item by internalID and returns the value of the first
            // entry whose item has a string ID equal to showItemId. For example, an entry of value
            // 20 for that item returns 20; no matching entry returns 0.
            List<Reward.RewardsValuePair> list = Rewards.GetRewards();
            for (int i = 0, max = list.Count; i < max; ++i)
            {
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(list[i].internalID);
                if (null != itemInfo && itemInfo.ID == showItemId)
                {
                    return list[i].value;
                }
            }
            return 0;
        }
    }
}

/// <summary>
/// 黄金宝箱积分奖励配置表
/// </summary>
public class ConfigGoldenBoxScoreReward : ConfigBase<GoldenBoxScoreRewardInfo>
{
    public override int SortInfoList(GoldenBoxScoreRewardInfo x, GoldenBoxScoreRewardInfo y)
    {
        return x.scoreReq.CompareTo(y.scoreReq);
    }
}
