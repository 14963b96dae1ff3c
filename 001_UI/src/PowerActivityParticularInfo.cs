/*
 * Holds one stage row of a power activity, linked to it by activityId, with a target value, a
 * description, a goto type and a parsed Reward.
 */
using UnityEngine;

public class PowerActivityParticularInfo : BaseInfo
{
    [Config(Name = "activity_id")]
    public long activityId;

    [Config(Name = "stage")]
    public long stage;

    [Config(Name = "value")]
    public double value;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "goto")]
    public long gotoType;

    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}
