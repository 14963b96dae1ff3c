/*
 * Holds the main quest rows of an event monster activity, each with a sequence, a mission type, a
 * formula, a target value, a goto id and a parsed Reward, loaded through ConfigBase.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMonsterQuestMainInfo : BaseInfo
{
    [Config(Name = "activity_group")]
    public long activityGroupId;

    [Config(Name = "sequence")]
    public long sequence;

    [Config(Name = "mission_type")]
    public string missionType;

    [Config(Name = "formula")]
    public string formula;

    [Config(Name = "value")]
    public long value;

    [Config(Name = "goto")]
    public long gotoId;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;

    public string Description
    {
        get
        {
            return Utils.XLAT(description);
        }
    }
}

public class ConfigEventMonsterQuestMain : ConfigBase<EventMonsterQuestMainInfo>
{
    /// <summary>
    /// Filters m_infoList by activityGroupId into a new list. The list keeps m_infoList order and
    /// is not re-sorted by sequence; an unknown group returns an empty list.
    /// </summary>
    public List<EventMonsterQuestMainInfo> GetInfoListByGroupId(long groupId)
    {
        List<EventMonsterQuestMainInfo> newList = new List<EventMonsterQuestMainInfo>();

        for (int i = 0; i < m_infoList.Count; i++)
        {
            if (m_infoList[i].activityGroupId == groupId)
            {
                newList.Add(m_infoList[i]);
            }
        }
        return newList;
    }
}
