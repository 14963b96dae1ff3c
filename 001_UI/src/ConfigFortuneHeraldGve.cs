/// <summary>
/// Holds GvE drop rows: a drop group and a boss id mapped to a string reward value and a chance.
/// </summary>
public class FortuneHeraldGveInfo : BaseInfo
{
    [Config(Name = "gve_drop_group")]
    public string gveDropGroup;
    [Config(Name = "gve_boss_id")]
    public string gveBossId;
    [Config(Name = "reward_value")]
    public string rewardValue;
    [Config(Name = "chance")]
    public double chance;
}

public class ConfigFortuneHeraldGve : ConfigBase<FortuneHeraldGveInfo>
{
}
