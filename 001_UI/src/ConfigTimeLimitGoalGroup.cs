/// <summary>
/// Time-limited goal groups by config id.
/// </summary>
public class ConfigTimeLimitGoalGroup : ConfigBase<TimeLimitGoalGroupInfo>
{
}
