/// <summary>
/// Holds resource tile drop rows: a drop group and a tile id with a per-minute reward rate.
/// </summary>
public class FortuneHeraldResourceInfo : BaseInfo
{
    [Config(Name = "resource_drop_group")]
    public string resourceDropGroup;
    [Config(Name = "resource_tile_id")]
    public long resourceTileId;
    [Config(Name = "reward_value_per_min")]
    public double rewardValuePerMin;
}

public class ConfigFortuneHeraldResource : ConfigBase<FortuneHeraldResourceInfo>
{
}
