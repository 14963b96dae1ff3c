/*
 * Looks up dragon emblem rows by internalId, string id, item, handbook entry or emblem type, and
 * lists every row as IHandbookInfo.
 */
using System.Collections.Generic;

/// <summary>
/// The dragon emblems (table "dragon_emblem").
/// </summary>
public class ConfigDragonEmblem : ConfigBase<DragonEmblemInfo>
{
    public DragonEmblemInfo GetInfo(long internalId)
    {
        DragonEmblemInfo info = null;
        if (m_infoDicByInternalId != null)
        {
            m_infoDicByInternalId.TryGetValue(internalId, out info);
        }
        return info;
    }

    public DragonEmblemInfo GetInfo(string id)
    {
        // Gives null while the id dictionary is unbuilt; otherwise ConfigBase's lookup decides.
        return m_infoDicByID != null ? GetData(id) : null;
    }

    public DragonEmblemInfo GetInfoByItemID(long itemID)
    {
        return m_infoList.Find(x => x.itemID == itemID);
    }

    public DragonEmblemInfo GetInfoByHankbookId(long handbookID)
    {
        return m_infoList.Find(x => x.handbookID == handbookID);
    }

    public List<DragonEmblemInfo> GetInfoListBySlotType(long slotType)
    {
        // Matches the row's type, the value that ConfigDragonEmblemSlot.GetEmblemTypeBySlotID
        // gives for a slot. The list is empty when no row matches.
        return m_infoList.FindAll(x => x.type == slotType);
    }

    public List<IHandbookInfo> GetAllInfo()
    {
        return m_infoList.ConvertAll<IHandbookInfo>(x => x);
    }
}
