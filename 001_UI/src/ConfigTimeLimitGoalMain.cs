using System.Collections.Generic;

/// <summary>
/// Chests of the time-limited goal groups.
/// </summary>
public class ConfigTimeLimitGoalMain : ConfigBase<TimeLimitGoalMainInfo>
{
    /// <summary>
    /// The group's chests by ascending score.
    /// </summary>
    public List<TimeLimitGoalMainInfo> GetDataByGroupId(long groupId)
    {
        List<TimeLimitGoalMainInfo> list = m_infoList.FindAll(x => x.GroupId == groupId);
        list.Sort((a, b) => a.Score.CompareTo(b.Score));
        return list;
    }
}
