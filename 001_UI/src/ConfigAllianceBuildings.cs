/// <summary>
/// The alliance buildings table (alliance_buildings), by internalId; null for an unknown building.
/// </summary>
public class ConfigAllianceBuildings : ConfigBase<AllianceBuildingStaticInfo>
{
    public AllianceBuildingStaticInfo Get(long internalId)
    {
        return GetData(internalId);
    }
}
