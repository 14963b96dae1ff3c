/*
 * Holds event monster rows, each tied to an activity group and to a linked world encounter, on top
 * of ConfigBase, whose m_infoList supplies the rows. The lookups filter that list by
 * activityGroupId. The property getters build texture and prefab paths and fetch the linked
 * encounter on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMonsterInfo : BaseInfo
{
    [Config(Name = "activity_group")]
    public long activityGroupId;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "model")]
    public string model;

    [Config(Name = "image")]
    public string image;

    [Config(Name = "icon")]
    public string icon;

    [Config(Name = "link_encounter")]
    public long linkEncounterId;

    [Config(Name = "replace_percent")]
    public double replacePercent;

    [Config(Name = "reward_id_1")]
    public long rewardId1;

    [Config(Name = "reward_display_name_1")]
    public string rewardDisplayName1;

    [Config(Name = "reward_display_image_1")]
    public string rewardDisplayImage1;

    /// <summary>
    /// Looked up in ConfigManager's world encounter table on every read, so the result reflects
    /// whatever that table holds at that moment.
    /// </summary>
    public WorldEncounterData LinkWorldEncounterInfo
    {
        get
        {
            return ConfigManager.inst.DB_WorldEncount.GetData(linkEncounterId);
        }
    }

    /// <summary>
    /// Name and Description pass the raw fields through Utils.XLAT on each read instead of storing
    /// the result.
    /// </summary>
    public string Name
    {
        get
        {
            return Utils.XLAT(name);
        }
    }

    public string Description
    {
        get
        {
            return Utils.XLAT(description);
        }
    }

    public string MonsterImage
    {
        get
        {
            return "Texture/Monster/" + image;
        }
    }

    /// <summary>
    /// 公告图标
    /// </summary>
    public string MonsterIcon
    {
        get
        {
            return "Texture/Monster/" + icon;
        }
    }

    /// <summary>
    /// 怪物Prefab地址
    /// </summary>
    public string MonsterPrefabPath
    {
        get
        {
            return "Prefab/Monster/" + model;
        }
    }
}

public class ConfigEventMonster : ConfigBase<EventMonsterInfo>
{
    /// <summary>
    /// Returns a new list of the group's rows in m_infoList order; an unknown group gives an empty
    /// list.
    /// </summary>
    public List<EventMonsterInfo> GetInfoListByGroupId(long groupId)
    {
        List<EventMonsterInfo> newList = new List<EventMonsterInfo>();

        for (int i = 0; i < m_infoList.Count; i++)
        {
            if(m_infoList[i].activityGroupId == groupId)
            {
                newList.Add(m_infoList[i]);
            }
        }
        return newList;
    }

    /// <summary>
    /// Returns the group's last row in m_infoList order, so which row counts as the maximum depends
    /// on how that list is ordered. Returns null when the group has no rows.
    /// </summary>
    public EventMonsterInfo GetMaxMonsterInfo(long groupId)
    {
        var info = GetInfoListByGroupId(groupId);
        if (info.Count > 0)
        {
            return info[info.Count - 1];
        }
        return null;
    }
}
