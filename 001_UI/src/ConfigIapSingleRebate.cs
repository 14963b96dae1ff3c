/*
 * Holds single-purchase rebate rows that pair a pay level id with a rebate count, loaded through
 * ConfigBase.
 */
using UnityEngine;

public class IapSingleRebateInfo : BaseInfo
{
    [Config(Name = "pay_level")]
    public long payLevelId;

    [Config(Name = "rebate_times")]
    public long rebateTimes;
}

public class ConfigIapSingleRebate : ConfigBase<IapSingleRebateInfo>
{
}
