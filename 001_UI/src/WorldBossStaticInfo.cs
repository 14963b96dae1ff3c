/// <summary>
/// One row of the world boss table (world_boss): its kind (type, e.g. "vampire") and its name term.
/// </summary>
public class WorldBossStaticInfo : BaseInfo
{
    [Config(Name = "type")]
    public string Type;
    [Config(Name = "loc_name_id")]
    public string LocNameId;

    public string LocalName
    {
        get { return Utils.XLAT(LocNameId); }
    }
}
