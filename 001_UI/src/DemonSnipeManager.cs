/*
 * Singleton, created on first access, that answers demon-snipe questions by combining static
 * config with the player's data. It covers the fixed snipe group's id and names, the groups the
 * running activity covers, per-quest progress and status, whether a group has a reward to claim,
 * and which demon boss summon item the player holds. Besides the instance it keeps only two config
 * keys, so every answer is computed again from the current tables on each call.
 */
using UnityEngine;
using DB;
using System.Collections.Generic;

public class DemonSnipeManager
{
    private static DemonSnipeManager _instance;

    public static DemonSnipeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DemonSnipeManager();
            }

            return _instance;
        }
    }

    public string DemonBossIdStr = "demon_chieftain";
    public string DemonSnipeGroupStr = "sniper_demon";

    /// <summary>
    /// Returns 0 when the group key has no config entry; callers pass the result straight into
    /// config lookups.
    /// </summary>
    public long DemonSnipeGroupId
    {
        get
        {
            EventMonsterGroupInfo data = ConfigManager.inst.DB_EventMonsterGroup.GetData(DemonSnipeGroupStr);
            if (data != null)
            {
                return data.internalId;
            }
            return 0;
        }
    }
    
    public string GroupName
    {
        get
        {
            EventMonsterGroupInfo data = ConfigManager.inst.DB_EventMonsterGroup.GetData(DemonSnipeGroupStr);
            if (data != null)
            {
                return data.Title;
            }
            return string.Empty;
        }
    }

    public string GroupMonsterName
    {
        get
        {
            // Name of the first monster listed for the group, or an empty string when the list is
            // empty.
            List<EventMonsterInfo> infos = ConfigManager.inst.DB_EventMonster.GetInfoListByGroupId(DemonSnipeGroupId);
            if (infos.Count > 0)
            {
                return infos[0].Name;
            }
            return string.Empty;
        }
    }

    public List<long> GetGroupList()
    {
        List<long> groupIdList = new List<long>();
        // Only groups present in the activity's ext data are returned, and keys with no config
        // entry are skipped, so the list can be shorter than the dictionary.
        var dict = ActivityManager.Instance.demonSnipeActivityData.ExtDataDict;
        foreach (string groupStr in dict.Keys)
        {
            EventMonsterGroupInfo info = ConfigManager.inst.DB_EventMonsterGroup.GetData(groupStr);
            if (info != null)
            {
                groupIdList.Add(info.internalId);
            }	
        }
        return groupIdList;
    }

    /// <summary>
    /// Reads the player's record for the quest and returns 0 when there is none, so an untouched
    /// quest reads as progress 0.
    /// </summary>
    public long GetProgressValueByQuestId(long questId)
    {
        DemonSnipeData data = DBManager.inst.DB_DemonSnipe.GetData(PlayerData.inst.uid, questId);
        if (data != null)
        {
            return data.progress;
        }

        return 0;
    }

    /// <summary>
    /// With no record this also returns 0; the slot and dialog treat 0 as not complete, 1 as ready
    /// to collect and 2 as claimed.
    /// </summary>
    public long GetStatusByQuestId(long questId)
    {
        DemonSnipeData data = DBManager.inst.DB_DemonSnipe.GetData(PlayerData.inst.uid, questId);
        if (data != null)
        {
            return data.status;
        }

        return 0;
    }

    public bool HasRewardCollectableByGroup(string group)
    {
        EventMonsterGroupInfo groupInfo = ConfigManager.inst.DB_EventMonsterGroup.GetData(group);
        if (groupInfo != null)
        {
            List<EventMonsterQuestMainInfo> list = ConfigManager.inst.DB_EventMonsterQuestMain.GetInfoListByGroupId(groupInfo.internalId);
            for (int i = 0; i < list.Count; ++i)
            {
                long status = GetStatusByQuestId(list[i].internalId);
                // Returns at the first quest in status 1; a group with no config entry gives
                // false.
                if (status == 1)
                {
                    return true;
                }
            }
        }

        return false;
    }
	
    /// <summary>
    /// Scans the player's items for one whose config type is boss_summoner and whose Param1 equals
    /// DemonBossIdStr, and returns that config id, or 0 when none is held. If several match,
    /// dictionary enumeration order decides which one is returned.
    /// </summary>
    public long CurDemonBossItemId
    {
        get
        {
            Dictionary<long, ConsumableItemData> items = DBManager.inst.DB_Item.Datas;
            foreach (var item in items)
            {
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(item.Value.internalId);
                if (itemInfo != null && itemInfo.Type == ItemBag.ItemType.boss_summoner && itemInfo.Param1 == DemonBossIdStr)
                {
                    return itemInfo.internalId;
                }
            }
            return 0;
        }
    }
}
