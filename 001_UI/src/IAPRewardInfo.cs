/*
 * Binds a reward group row: two display item ids and a custom-parsed Reward, whose pairs
 * GetRewards returns.
 */
using System.Collections.Generic;

/// <summary>
/// 礼包的奖励组（iap_rewards）：Rewards与优先显示的两个道具。
/// </summary>
public class IAPRewardInfo : BaseInfo
{
    [Config(Name = "display_reward_id_1")]
    public long DisplayRewardID_1;
    [Config(Name = "display_reward_id_2")]
    public long DisplayRewardID_2;
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;

    public List<Reward.RewardsValuePair> GetRewards()
    {
        // A row with no Rewards gives a new empty list, so callers need no null check.
        return Rewards != null ? Rewards.GetRewards() : new List<Reward.RewardsValuePair>();
    }
}
