using System.Collections.Generic;

/// <summary>
/// The quests (table "quest"), by group.
/// </summary>
public class ConfigQuest : ConfigBase<QuestInfo>
{
    public List<QuestInfo> GetDatas(long groupId)
    {
        List<QuestInfo> list = new List<QuestInfo>();
        foreach (QuestInfo info in InfoList)
        {
            if (info.groupId == groupId)
                list.Add(info);
        }
        return list;
    }
}
