/*
 * Central access to tactics data: a lazily created single instance reads the player's tactics
 * record, skill levels and skill config tables, and sums them into point totals, unlock and
 * upgrade flags, and a sort order for the tactics screens. Reads go straight to DBManager and
 * ConfigManager on every call, with no caching, so results follow the latest data. Reset, upgrade
 * and sync are sent as requests through MessageHub; their results return through the message ports
 * and data change events that the dialogs listen to. Initialize and Dispose add and remove a
 * job-removal listener that shows a toast when a tactics job ends.
 */
using DB;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using System;

public class TacticsPayload
{
    static TacticsPayload _instance;
    public static TacticsPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new TacticsPayload();
            return _instance;
        }
    }

    public void Initialize()
    {
        JobManager.Instance.OnJobRemove += OnJobRemove;
    }

    public void Dispose()
    {
        JobManager.Instance.OnJobRemove -= OnJobRemove;
    }

    /// <summary>
    /// Looks the job up by id at removal time, so the toast shows only if the job can still be
    /// fetched at that point and is a tactics job.
    /// </summary>
    void OnJobRemove(long jobId)
    {
        JobHandle job = JobManager.Instance.GetJob(jobId);
        if (job != null && job.GetJobEvent() == JobEvent.JOB_TACTICS)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_kings_secret_get_one"), null, 3f, false);
        }
    }
    #region Property
	public string TacticsPointImagePath{
		get{
			return "Texture/ArmySkill/item_skill_book";
		}
	}

    public string TacticsPointName
    {
        get
        {
            return Utils.XLAT("building_kings_secret");
        }
    }

    /// <summary>
    /// True when at least one skill is not at full level and its upgrade cost fits the current
    /// points, e.g. 40 points against a skill needing 30. Unlike ShouldRedPointShow, locked skills
    /// count here and full level is checked.
    /// </summary>
    public bool IsPointEnough2Upgrade
    {
        get
        {
            List<ArmySkillInfo> lst = ConfigManager.inst.DB_ArmySkill.GetInfoList();
            long point = GetTacticsPoint();
            for (int i = 0; i < lst.Count; i++)
            {
                if (point >= lst[i].GetUpgradeRequirePoint() && !lst[i].IsFullLevel())
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion

    #region Tactics Book Info
    /// <summary>
    /// Returns the Point of the last row in the points table, or 0 when the table is empty.
    /// </summary>
    public long GetMaxTacticsPointCanGet()
    {
        List<ArmySkillPointsInfo> lst = ConfigManager.inst.DB_ArmySkillPoints.GetInfoList();
        if (lst.Count > 0)
        {
            return lst[lst.Count - 1].Point;
        }
        return 0;
    }

    public long GetTacticsPoint()
    {
        TacticsData td = DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        if (td != null)
            return td.current_book;
        return 0;
    }

    /// <summary>
    /// total_book also drives HasTacticsBook2Get, where total_book + 1 is the key of the next row
    /// in the points table.
    /// </summary>
    public long GetTotalTacticsPoint()
    {
        TacticsData td = DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        if (td != null)
            return td.total_book;
        return 0;
    }
    #endregion

    #region Skill Info
    /// <summary>
    /// Adds the cost of every level of every skill, which is the point total needed to max
    /// everything.
    /// </summary>
    public long GetTacticsPointMaxNeed()
    {
        List<ArmySkillInfo> lstAllSkill = ConfigManager.inst.DB_ArmySkill.GetInfoList();
        long retVal = 0;
        for (int i = 0; i < lstAllSkill.Count; i++)
        {
            retVal += GetSkillMaxPointById(lstAllSkill[i].internalId);
        }
        return retVal;
    }

    /// <summary>
    /// Compares current points with the amount still missing to max all skills: a maximum of 500
    /// with 200 used and 300 held gives 300 &gt;= 300, so true.
    /// </summary>
    public bool IsTacticsPointEnough()
    {
        return GetTacticsPoint() >= GetTacticsPointMaxNeed() - GetTacticsPointTotalUsed();
    }

    /// <summary>
    /// Adds the points spent over the skills of one army type; this feeds the title(points) text on
    /// the category tabs.
    /// </summary>
    public long GetTacticsPointUsedByType(string type)
    {
        long retVal = 0L;
        List<ArmySkillInfo> lst = ConfigManager.inst.DB_ArmySkill.GetInfoListByTabType(type);
        for (int i = 0; i < lst.Count; i++)
        {
            retVal += GetSkillTotalPointById(lst[i].internalId);
        }
        return retVal;
    }

    public long GetTacticsPointTotalUsed()
    {
        long retVal = 0L;
        List<ArmySkillInfo> lst = ConfigManager.inst.DB_ArmySkill.GetInfoList();
        for (int i = 0; i < lst.Count; i++)
        {
            retVal += GetSkillTotalPointById(lst[i].internalId);
        }
        return retVal;
    }

    /// <summary>
    /// A skill counts as used when its stored level is above 0; a skill with no stored record reads
    /// as level 0.
    /// </summary>
    public bool IsTacticsPointUsed()
    {
        List<ArmySkillInfo> lst = ConfigManager.inst.DB_ArmySkill.GetInfoList();
        for (int i = 0; i < lst.Count; i++)
        {
            if (GetSkillLevelById(lst[i].internalId) > 0)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Category
    /// <summary>
    /// Keeps the first skill seen for each distinct non-empty army type, in config order; that
    /// skill stands for a tab, and its armyType selects the grid content. Skills typed infantry,
    /// ranged, infantry yield two entries.
    /// </summary>
    public List<ArmySkillInfo> GetTacticsCategoryList()
    {
        List<ArmySkillInfo> retVal = new List<ArmySkillInfo>();
        List<ArmySkillInfo> lst = ConfigManager.inst.DB_ArmySkill.GetInfoList();
        for (int i = 0; i < lst.Count; i++)
        {
            if (!string.IsNullOrEmpty(lst[i].armyType) && !IsListContain(retVal, lst[i].armyType))
            {
                retVal.Add(lst[i]);
            }
        }
        return retVal;
    }

    /// <summary>
    /// Only the three listed types have titles; any other type yields an empty string.
    /// </summary>
    public string GetTacticsCategoryTitle(string armyType)
    {
        switch (armyType)
        {
            case "infantry":
                return Utils.XLAT("id_uppercase_infantry");
            case "ranged":
                return Utils.XLAT("id_uppercase_ranged");
            case "cavalry":
                return Utils.XLAT("id_uppercase_cavalry");
            default:
                return string.Empty;
        }
    }

    public bool IsListContain(List<ArmySkillInfo> list, string type)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].armyType == type)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// A missing skill record reads as level 0.
    /// </summary>
    public long GetSkillLevelById(long internalId)
    {
        TacticsSkillData data = DBManager.inst.DB_TacticsSkill.Get(PlayerData.inst.uid, internalId);
        if (data != null)
        {
            return data.Level;
        }
        return 0L;
    }

    /// <summary>
    /// Adds the costs of level entries 0 through the current level inclusive: level costs 3, 5, 8,
    /// 13 at level 2 give 3 + 5 + 8 = 16. A level equal to or above the entry count gives 0.
    /// </summary>
    public long GetSkillTotalPointById(long internalId)
    {
        long level = GetSkillLevelById(internalId);
        List<ArmySkillLevelInfo> lst = ConfigManager.inst.DB_ArmySkillLevel.GetInfoListBySkillId(internalId);
        long retVal = 0L;
        if (level < lst.Count)
        {
            for (int i = 0; i <= level; i++)
            {
                retVal += lst[i].skillPointConsumption;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Adds every level entry of one skill, which is the cost of taking it from nothing to full
    /// level.
    /// </summary>
    public long GetSkillMaxPointById(long internalId)
    {
        List<ArmySkillLevelInfo> lst = ConfigManager.inst.DB_ArmySkillLevel.GetInfoListBySkillId(internalId);
        long retVal = 0L;
        for (int i = 0; i < lst.Count; i++)
        {
            retVal += lst[i].skillPointConsumption;
        }
        return retVal;
    }

    public bool IsSkillUnlocked(long internalId)
    {
        ArmySkillInfo skillInfo = ConfigManager.inst.DB_ArmySkill.Get(internalId);
        if (skillInfo != null)
        {
            return skillInfo.IsSkillUnlocked();
        }
        return false;
    }

    /// <summary>
    /// Only sends the request. The panels refresh when the resetSkill port delivers its response to
    /// its subscribers.
    /// </summary>
    public void ResetTacticsSkill()
    {
        Hashtable hash = new Hashtable();
        hash.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("Tactics:resetSkill").SendRequest(hash);
    }

    public void UpgradeTacticsSkill(long internalId)
    {
        Hashtable hash = new Hashtable();
        hash.Add("uid", PlayerData.inst.uid);
        hash.Add("id", internalId);
        MessageHub.inst.GetPortByAction("Tactics:upgradeSkill").SendRequest(hash);
    }

    /// <summary>
    /// Results arrive through DB_TacticsSkill data change events, on which the main dialog and the
    /// slots redraw.
    /// </summary>
    public void SyncTacticsSkillData()
    {
        Hashtable hash = new Hashtable();
        hash.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("Tactics:getTacticsSkillData").SendRequest(hash);
    }

    /// <summary>
    /// True when any unlocked skill's upgrade cost fits the current points; full level is not
    /// checked here.
    /// </summary>
    public bool ShouldRedPointShow()
    {
        long point = GetTacticsPoint();
        List<ArmySkillInfo> lst = ConfigManager.inst.DB_ArmySkill.GetInfoList();
        for (int i = 0; i < lst.Count; i++)
        {
            if (lst[i].IsSkillUnlocked() && point >= lst[i].GetUpgradeRequirePoint())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Comparison for List.Sort. Unlocked skills come before locked ones. Among unlocked skills,
    /// those flagged IsForAll come first in ascending id order, and the rest follow in descending
    /// id order. Locked skills run in ascending id order. bool.CompareTo ranks true above false, so
    /// comparing b against a puts true first.
    /// </summary>
    public int SortSkill(ArmySkillInfo a, ArmySkillInfo b)
    {
        bool a_is_unlocked = a.IsSkillUnlocked();
        bool b_is_unlocked = b.IsSkillUnlocked();
        if (a_is_unlocked != b_is_unlocked)
        {
            return b_is_unlocked.CompareTo(a_is_unlocked);
        }
        else if (a_is_unlocked == b_is_unlocked && a_is_unlocked)
        {
            if (a.IsForAll != b.IsForAll)
            {
                return b.IsForAll.CompareTo(a.IsForAll);
            }
            else if (a.IsForAll == b.IsForAll && a.IsForAll)
            {
                return a.internalId.CompareTo(b.internalId);
            }
            else
            {
                return b.internalId.CompareTo(a.internalId);
            }
        }
        else
        {
            return a.internalId.CompareTo(b.internalId);
        }
    }

    /// <summary>
    /// A non-zero book_job_id marks a running point-making job.
    /// </summary>
    public bool IsTacticsPointMaking()
    {
        TacticsData tacticsData = DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        if (tacticsData != null)
        {
            return tacticsData.book_job_id != 0;
        }
        return false;
    }

    /// <summary>
    /// Tells whether the next point can be started now. The row keyed total_book + 1 (key 6 after 5
    /// points) must exist, and the bag must hold enough of that row's item. A running job forces
    /// false. Then food, wood, silver and ore must each cover that row's cost. With no row for the
    /// next key, the result stays false.
    /// </summary>
    public bool HasTacticsBook2Get()
    {
        bool retVal = false;
        TacticsData tacticsData = DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        if (tacticsData != null)
        {
            ArmySkillPointsInfo info = ConfigManager.inst.DB_ArmySkillPoints.Get((tacticsData.total_book + 1).ToString());
            if (info != null)
            {
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(info.item_id_1);
                long count = ItemBag.Instance.GetItemCount(itemInfo.internalId);
                int value = info.item_value_1;
                retVal = count >= value;
            }

            if (tacticsData.book_job_id != 0)
            {
                retVal = false;
            }

            ArmySkillPointsInfo skillPointConsume = ConfigManager.inst.DB_ArmySkillPoints.Get((tacticsData.total_book + 1).ToString());
            if (skillPointConsume != null)
            {
                CityData cityData = DBManager.inst.DB_City.GetByUid(PlayerData.inst.uid);
                double pv = cityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.FOOD);
                retVal &= pv >= skillPointConsume.food;
                pv = cityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD);
                retVal &= pv >= skillPointConsume.wood;
                pv = cityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.SILVER);
                retVal &= pv >= skillPointConsume.silver;
                pv = cityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.ORE);
                retVal &= pv >= skillPointConsume.ore;
            }
        }
        return retVal;
    }
}
