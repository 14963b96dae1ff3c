using System.Collections.Generic;

/// <summary>
/// Days of the super login groups.
/// </summary>
public class ConfigSuperLoginMain : ConfigBase<SuperLoginMainInfo>
{
    /// <summary>
    /// The days of a group sorted by day; null when the group has none.
    /// </summary>
    public List<SuperLoginMainInfo> GetSuperLoginMainInfoListByGroup(string groupId)
    {
        List<SuperLoginMainInfo> list = m_infoList.FindAll(x => x.groupId == groupId);
        if (list.Count == 0)
        {
            return null;
        }
        list.Sort((a, b) => a.day.CompareTo(b.day));
        return list;
    }
}
