/// <summary>
/// One row of the alliance buildings table (alliance_buildings): its name term (build_name), its
/// kind (type: 0 the fortress, other values the towers and the rest) and the resource a
/// resource building gives (resource_type).
/// </summary>
public class AllianceBuildingStaticInfo : BaseInfo
{
    [Config(Name = "build_name")]
    public string BuildName;
    [Config(Name = "type")]
    public int type;
    [Config(Name = "resource_type")]
    public string ResourceType;
}
