using System.Collections;

/// <summary>
/// The quest link table (quest_link_hud): links by internalId, and the configured link that
/// focuses a building (by type, and by type and action title) or a named target.
/// </summary>
public class ConfigQuestLinkHud : ConfigBase<QuestLinkHUDInfo>
{
    public QuestLinkHUDInfo GetQuestLinkHudInfo(long internalId)
    {
        return GetData(internalId);
    }

    public QuestLinkHUDInfo GetQuestLinkHudInfoFocusBuildingByBuildingType(string buildingType)
    {
        return Find("LPFocusBuilding", "buildingType", buildingType, null);
    }

    public QuestLinkHUDInfo GetQuestLinkHudInfoFocusBuildingTittle(string buildingType, string titleId)
    {
        return Find("LPFocusBuilding", "buildingType", buildingType, titleId);
    }

    public QuestLinkHUDInfo GetQuestLinkHudInfoFocusGenericByName(string name)
    {
        return Find("LPFocusGeneric", "targetName", name, null);
    }

    /// <summary>The first link of the class whose content has the key's value and, when given, the title (else no title).</summary>
    private QuestLinkHUDInfo Find(string classname, string key, string value, string titleId)
    {
        if (m_infoList == null)
            return null;
        foreach (QuestLinkHUDInfo info in m_infoList)
        {
            Hashtable para = string.IsNullOrEmpty(info.Param) ? null : Utils.Json2Object(info.Param, true) as Hashtable;
            if (para == null || (para["classname"] as string) != classname)
                continue;
            Hashtable content = para["content"] is string ? Utils.Json2Object((string)para["content"], true) as Hashtable : null;
            if (content == null || (content[key] as string) != value)
                continue;
            if ((content["titleId"] as string) == titleId)
                return info;
        }
        return null;
    }
}
