/*
 * Holds lucky card pay reward rows that pair a pay level with a reward value, loaded through
 * ConfigBase.
 */
using UnityEngine;

public class LuckyCardPayRewardInfo : BaseInfo
{
    [Config(Name = "pay_level")]
    public long payLevel;

    [Config(Name = "reward_value")]
    public long rewardValue;

}

public class ConfigLuckyCardPayReward : ConfigBase<LuckyCardPayRewardInfo>
{
}
