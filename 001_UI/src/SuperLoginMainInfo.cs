/// <summary>
/// One day of a super login (daily sign-in) group: the day number, its rewards and the icon and
/// greeting shown on its card.
/// </summary>
public class SuperLoginMainInfo : BaseInfo
{
    [Config(Name = "group_id")]
    public string groupId;

    [Config(Name = "day")]
    public int day;

    [Config(Name = "reward_icon")]
    public string rewardIcon;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;

    public string Description
    {
        get
        {
            return Utils.XLAT(description);
        }
    }

    /// <summary>
    /// The day's state as the server last reported it for this group.
    /// </summary>
    public SuperLoginPayload.DailyRewardState RewardState
    {
        get
        {
            return SuperLoginPayload.Instance.GetRewardState(groupId, day);
        }
    }
}
