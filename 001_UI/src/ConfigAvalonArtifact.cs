/*
 * Looks up avalon artifact rows by internalId, string id, item, handbook entry or slot type. It
 * also hands out every row as IHandbookInfo for handbook lists.
 */
using System.Collections.Generic;

/// <summary>
/// The avalon artifacts (table "avalon_artifact").
/// </summary>
public class ConfigAvalonArtifact : ConfigBase<AvalonArtifactInfo>
{
    public AvalonArtifactInfo GetInfo(long internalId)
    {
        AvalonArtifactInfo info = null;
        // Gives null instead of throwing while the internalId dictionary has not been built.
        if (m_infoDicByInternalId != null)
        {
            m_infoDicByInternalId.TryGetValue(internalId, out info);
        }
        return info;
    }

    public AvalonArtifactInfo GetInfo(string id)
    {
        return m_infoDicByID != null ? GetData(id) : null;
    }

    public AvalonArtifactInfo GetInfoByItemID(long itemID)
    {
        // Find returns the first match in table order, or null when there is none.
        return m_infoList.Find(x => x.itemID == itemID);
    }

    public AvalonArtifactInfo GetInfoByHankbookId(long handbookID)
    {
        return m_infoList.Find(x => x.handbookID == handbookID);
    }

    public List<AvalonArtifactInfo> GetInfoListBySlotType(long slotType)
    {
        return m_infoList.FindAll(x => x.type == slotType);
    }

    public List<IHandbookInfo> GetAllInfo()
    {
        return m_infoList.ConvertAll<IHandbookInfo>(x => x);
    }
}
