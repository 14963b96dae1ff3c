using System.Collections.Generic;

/// <summary>
/// Score targets of the time-limited goal groups. The "current group" is the goal group of the
/// running activity (TimeLimitedGoalPayload.ConfigId); Reset forgets what was read for it.
/// </summary>
public class ConfigTimeLimitGoalScoreMain : ConfigBase<TimeLimitGoalScoreInfo>
{
    private Dictionary<long, string> _typeToName;
    private List<string> _groupNames;

    public void Reset()
    {
        _typeToName = null;
        _groupNames = null;
    }

    private void BuildCurrentGroup()
    {
        if (_typeToName != null)
        {
            return;
        }
        long groupId = TimeLimitedGoalPayload.Instance.ConfigId;
        _typeToName = new Dictionary<long, string>();
        _groupNames = new List<string>();
        for (int i = 0; i < m_infoList.Count; i++)
        {
            TimeLimitGoalScoreInfo info = m_infoList[i];
            if (info.GroupId != groupId)
            {
                continue;
            }
            if (!_typeToName.ContainsKey(info.Type))
            {
                _typeToName.Add(info.Type, info.Name);
            }
            if (!_groupNames.Contains(info.Name))
            {
                _groupNames.Add(info.Name);
            }
        }
    }

    /// <summary>
    /// Target type -> its name, in the current group.
    /// </summary>
    public Dictionary<long, string> GetCurrentGroupTypeToName()
    {
        BuildCurrentGroup();
        return _typeToName;
    }

    /// <summary>
    /// The target type names of the current group, in table order.
    /// </summary>
    public List<string> GetCurrentGroupName()
    {
        BuildCurrentGroup();
        return _groupNames;
    }

    /// <summary>
    /// The type of the targets under this name in the current group; 0 if none.
    /// </summary>
    public long GetGroupType(string name)
    {
        foreach (var kv in GetCurrentGroupTypeToName())
        {
            if (kv.Value == name)
            {
                return kv.Key;
            }
        }
        return 0;
    }

    /// <summary>
    /// The targets of a group and tier by type name.
    /// </summary>
    public Dictionary<string, List<TimeLimitGoalScoreInfo>> GetCurrentGroupData(long groupId, string tier)
    {
        Dictionary<string, List<TimeLimitGoalScoreInfo>> dict = new Dictionary<string, List<TimeLimitGoalScoreInfo>>();
        for (int i = 0; i < m_infoList.Count; i++)
        {
            TimeLimitGoalScoreInfo info = m_infoList[i];
            if (info.GroupId != groupId || info.Tier != tier)
            {
                continue;
            }
            List<TimeLimitGoalScoreInfo> list;
            if (!dict.TryGetValue(info.Name, out list))
            {
                list = new List<TimeLimitGoalScoreInfo>();
                dict.Add(info.Name, list);
            }
            list.Add(info);
        }
        return dict;
    }

    /// <summary>
    /// The first target of the type in the group; null if none.
    /// </summary>
    public TimeLimitGoalScoreInfo GetItemByType(long type, long groupId)
    {
        return m_infoList.Find(x => x.Type == type && x.GroupId == groupId);
    }
}
