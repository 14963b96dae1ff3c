/*
 * Looks up building statue rows by internalId, item or handbook entry, and lists every row as
 * IHandbookInfo.
 */
using System.Collections.Generic;

/// <summary>
/// The building statues (table "building_statue").
/// </summary>
public class ConfigBuildingStatue : ConfigBase<BuildingStatueInfo>
{
    public BuildingStatueInfo GetInfo(long internalId)
    {
        BuildingStatueInfo info = null;
        // Gives null rather than throwing while the internalId dictionary has not been built.
        if (m_infoDicByInternalId != null)
        {
            m_infoDicByInternalId.TryGetValue(internalId, out info);
        }
        return info;
    }

    public BuildingStatueInfo GetInfoByItemID(long itemID)
    {
        // First match in table order, or null.
        return m_infoList.Find(x => x.itemID == itemID);
    }

    public BuildingStatueInfo GetInfoByHankbookId(long handbookID)
    {
        return m_infoList.Find(x => x.handbookID == handbookID);
    }

    public List<IHandbookInfo> GetAllInfo()
    {
        return m_infoList.ConvertAll<IHandbookInfo>(x => x);
    }
}
