/// <summary>
/// The building statues (table "building_statue").
/// </summary>
public class ConfigBuildingStatue : ConfigBase<BuildingStatueInfo>
{
    public BuildingStatueInfo GetInfo(long internalId)
    {
        BuildingStatueInfo info = null;
        if (m_infoDicByInternalId != null)
        {
            m_infoDicByInternalId.TryGetValue(internalId, out info);
        }
        return info;
    }
}
