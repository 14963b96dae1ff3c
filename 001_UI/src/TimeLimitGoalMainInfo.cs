/// <summary>
/// A chest of a time-limited goal group, claimable once the activity's score reaches its score.
/// </summary>
public class TimeLimitGoalMainInfo : BaseInfo
{
    [Config(Name = "group_id")]
    public long GroupId;

    [Config(Name = "score")]
    public long Score;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}
