/// <summary>
/// A score target of the time-limited goal: in a goal group (config id) and tier ("left" the
/// current, "right" the previous), under a named target type, the item it stands for (condition)
/// and the score it is worth.
/// </summary>
public class TimeLimitGoalScoreInfo : BaseInfo
{
    [Config(Name = "group_id")]
    public long GroupId;

    [Config(Name = "tier")]
    public string Tier;

    [Config(Name = "type")]
    public long Type;

    [Config(Name = "name")]
    public string Name;

    [Config(Name = "condition")]
    public string Condition;

    [Config(Name = "score")]
    public long Score;

    [Config(Name = "max_num")]
    public long MaxNum;

    [Config(Name = "param_1")]
    public string Param1;

    [Config(Name = "priority")]
    public int Priority;
}
