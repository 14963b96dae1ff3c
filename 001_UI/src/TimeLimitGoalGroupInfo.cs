/// <summary>
/// A time-limited goal group (the activity's config id): what kind of targets it scores
/// ("equipment", "gemstone", "parliament_hero", "dragon_emblem", "building_statue", "avalon_artifact").
/// </summary>
public class TimeLimitGoalGroupInfo : BaseInfo
{
    [Config(Name = "type")]
    public string Type;
}
