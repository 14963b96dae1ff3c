/*
 * Builds the player's city buildings from the city map rows on every query and answers counts,
 * levels, running builds, and resource income and capacity from them. The singleton hooks the city
 * and city map tables once, on first use, and turns their changes into onResourcesUpdated and
 * onUpgradeBuilding. Items are fresh copies each call, so changing one leaves the data as it is.
 * CancelBuild asks the server and then reports the building as not building.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's own city: its buildings (from the city map rows of DBManager's DB_CityMap, one
/// BuildingItem each), their levels, the builds in progress, and the income and capacity that
/// the resource buildings' levels give (their building config's Benefit_Value_1 and _2).
/// </summary>
public class CityManager
{
    private static CityManager _inst;

    public static CityManager inst
    {
        get
        {
            // Created on first use; the constructor then hooks the table events, so DBManager.inst
            // must be ready by that point.
            if (_inst == null)
                _inst = new CityManager();
            return _inst;
        }
    }

    /// <summary>
    /// The order matters because SumBenefit indexes RESOURCE_BUILDINGS by this value: FOOD is farm,
    /// WOOD lumber_mill, SILVER house and ORE mine; GOLD has no building.
    /// </summary>
    public enum ResourceTypes
    {
        FOOD,
        WOOD,
        SILVER,
        ORE,
        GOLD,
    }

    public class BuildingItem
    {
        public long mID;
        public string mType = string.Empty;
        public int mLevel;
        /// <summary>
        /// 0 means no build job; mInBuilding also needs the job to be unfinished.
        /// </summary>
        public long mBuildingJobID;
        public long mTrainingJobID;
        public bool mInBuilding;
        public int mGloryLevel;

        /// <summary>The building type ("stronghold", "farm"...) of the server's type id.</summary>
        public static string GetBuildingTypeByTypeId(long typeId)
        {
            BuildingInfo info = ConfigManager.inst.DB_Building.GetDataByTypeId(typeId);
            return info == null ? string.Empty : info.Type;
        }
    }

    /// <summary>A building's level changed; the flag tells whether a build job is running on it.</summary>
    public event Action<BuildingItem, bool> onUpgradeBuilding;
    /// <summary>
    /// The arguments are food, wood, silver, ore and gold, in that order.
    /// </summary>
    public event Action<long, long, long, long, long> onResourcesUpdated;
    public event Action<BuildingItem> OnCollectSuccessed;

    /// <summary>
    /// The index order must follow ResourceTypes; this list also decides which buildings go to
    /// rural in GetBuildingLevelData.
    /// </summary>
    private static readonly string[] RESOURCE_BUILDINGS = { "farm", "lumber_mill", "house", "mine" };

    private CityManager()
    {
        DBManager.inst.DB_City.onDataChanged += OnCityChanged;
        DBManager.inst.DB_CityMap.onDataChanged += OnCityMapChanged;
    }

    private void OnCityChanged(long cityId)
    {
        // Changes to other cities, or changes while nobody listens, do nothing.
        if (cityId != PlayerData.inst.cityId || onResourcesUpdated == null)
            return;
        CityResourceInfo resources = PlayerData.inst.playerCityData.resources;
        // Gold is 0 until user data exists; the resources are cast from the city's current values
        // to long.
        long gold = PlayerData.inst.userData == null ? 0 : PlayerData.inst.userData.currency.gold;
        onResourcesUpdated((long)resources.GetCurrentResource(CityResourceInfo.ResourceType.FOOD),
            (long)resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD),
            (long)resources.GetCurrentResource(CityResourceInfo.ResourceType.SILVER),
            (long)resources.GetCurrentResource(CityResourceInfo.ResourceType.ORE), gold);
    }

    private void OnCityMapChanged(CityMapData row)
    {
        // A row whose building is not among the current city's rows raises no event; the flag
        // passed is that building's running-build state.
        BuildingItem item = row == null ? null : GetBuildingFromID(row.buildingId);
        if (item != null && onUpgradeBuilding != null)
            onUpgradeBuilding(item, item.mInBuilding);
    }

    public Coordinate Location
    {
        get { return PlayerData.inst.playerCityData.cityLocation; }
    }

    public bool IsMyCityDataAvailable
    {
        get { return PlayerData.inst.playerCityData != null; }
    }

    public BuildingItem mStronghold
    {
        get { return GetBuildingFromType("stronghold"); }
    }

    public long GetCityID()
    {
        return PlayerData.inst.cityId;
    }

    public string GetName()
    {
        return PlayerData.inst.userData == null ? string.Empty : PlayerData.inst.userData.userName;
    }

    /// <summary>The city's buildings, made from the city map rows.</summary>
    public List<BuildingItem> GetBuildings()
    {
        List<BuildingItem> result = new List<BuildingItem>();
        // Each call makes new items from the rows, so every lookup below rebuilds the whole list,
        // and edits to an item are lost.
        foreach (CityMapData row in DBManager.inst.DB_CityMap.GetByUid_CityId(PlayerData.inst.uid, PlayerData.inst.cityId))
        {
            BuildingItem item = new BuildingItem();
            item.mID = row.buildingId;
            item.mType = BuildingItem.GetBuildingTypeByTypeId(row.typeId);
            item.mLevel = (int)row.level;
            item.mBuildingJobID = row.jobId;
            item.mTrainingJobID = row.trainingJobId;
            // A job id whose job has already finished counts as not building.
            item.mInBuilding = row.jobId != 0 && JobManager.Instance.GetUnfinishedJob(row.jobId) != null;
            item.mGloryLevel = (int)row.gloryLevel;
            result.Add(item);
        }
        return result;
    }

    public List<BuildingItem> GetBuildingsByType(string type)
    {
        return GetBuildings().FindAll(x => x.mType == type);
    }

    public BuildingItem GetBuildingFromType(string type)
    {
        // Find returns the first match or null; with several buildings of a type, only the first
        // row's building is returned.
        return GetBuildings().Find(x => x.mType == type);
    }

    public BuildingItem GetBuildingFromID(long id)
    {
        return GetBuildings().Find(x => x.mID == id);
    }

    /// <summary>How many buildings of the type the city has; only built ones (level above 0) when onlyBuilt.</summary>
    public int GetBuildingCount(string type, bool onlyBuilt)
    {
        // Level-0 rows are buildings not yet built; for example, a farm row at level 0 counts only
        // when onlyBuilt is false.
        return GetBuildings().FindAll(x => x.mType == type && (!onlyBuilt || x.mLevel > 0)).Count;
    }

    public int GetHighestBuildingLevelFor(string type)
    {
        int highest = 0;
        foreach (BuildingItem item in GetBuildingsByType(type))
            highest = Math.Max(highest, item.mLevel);
        return highest;
    }

    /// <summary>Building levels share icons five levels to a tier: levels 1-5 tier 1, 6-10 tier 2...</summary>
    public int GetIconLevelFromBuildingLevel(long level, string type)
    {
        // Level 7 gives (6 / 5) + 1 = 2, level 5 gives 1, and 0 or below gives 1.
        return level <= 0 ? 1 : (int)((level - 1) / 5 + 1);
    }

    /// <summary>How many buildings have a build running.</summary>
    public int GetBuildingsInFlux()
    {
        return GetBuildings().FindAll(x => x.mInBuilding).Count;
    }

    /// <summary>The building on the free build queue: the one whose build is not the extra queue's.</summary>
    public BuildingItem FindFreeBuildQueueFluxBuilding()
    {
        // A build is skipped as belonging to the extra queue if its job carries the extra-queue
        // event or is the extra queue's single job.
        JobHandle extra = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_ONE_MORE_BUILD_QUEUE);
        foreach (BuildingItem item in GetBuildings())
        {
            if (!item.mInBuilding)
                continue;
            JobHandle job = JobManager.Instance.GetJob(item.mBuildingJobID);
            if (job != null && job.GetJobEvent() != JobEvent.JOB_ONE_MORE_BUILD_QUEUE && (extra == null || extra.GetJobID() != job.GetJobID()))
                return item;
        }
        // Without such a build, this falls back to the first building with a build running, or
        // null when none is running.
        return GetBuildings().Find(x => x.mInBuilding);
    }

    public BuildingItem FindShortestFluxBuilding()
    {
        BuildingItem shortest = null;
        long shortestLeft = long.MaxValue;
        foreach (BuildingItem item in GetBuildings())
        {
            JobHandle job = item.mInBuilding ? JobManager.Instance.GetJob(item.mBuildingJobID) : null;
            // Strict less-than keeps the first building on ties; a building whose job is not found
            // is skipped, and null comes back when none qualifies.
            if (job != null && job.LeftTime() < shortestLeft)
            {
                shortestLeft = job.LeftTime();
                shortest = item;
            }
        }
        return shortest;
    }

    /// <summary>The last seconds of a build that can be finished for free (game config free_speed_up_time).</summary>
    public int GetFreeSpeedUpTime()
    {
        return (int)ConfigManager.inst.DB_GameConfig.GetLongValue("free_speed_up_time");
    }

    /// <summary>Each building's name, income (resource buildings; else -1) and level: resource buildings in rural, the others in urban.</summary>
    public void GetBuildingLevelData(ArrayList rural, ArrayList urban)
    {
        foreach (BuildingItem item in GetBuildings())
        {
            if (item.mLevel > 0)
                (Array.IndexOf(RESOURCE_BUILDINGS, item.mType) >= 0 ? rural : urban).Add(GetBuildingLevelInfo(item));
        }
    }

    public void GetBuildingLevelDataOfType(string type, ArrayList list)
    {
        foreach (BuildingItem item in GetBuildingsByType(type))
        {
            if (item.mLevel > 0)
                list.Add(GetBuildingLevelInfo(item));
        }
    }

    private StrongholdInfoDlg.BuildingLevelInfo GetBuildingLevelInfo(BuildingItem item)
    {
        BuildingInfo info = ConfigManager.inst.DB_Building.GetData(item.mType, item.mLevel);
        bool resource = Array.IndexOf(RESOURCE_BUILDINGS, item.mType) >= 0;
        // Without building config, the name falls back to the type and a resource building shows
        // -1 income.
        return new StrongholdInfoDlg.BuildingLevelInfo(info == null ? item.mType : info.Building_LOC_ID,
            resource && info != null ? (int)info.Benefit_Value_1 : -1, item.mLevel);
    }

    public long GetTotalIncomeForResourceOfType(ResourceTypes type)
    {
        return (long)SumBenefit(type, true);
    }

    public long GetTotalCapacityForResourceOfType(ResourceTypes type)
    {
        return (long)SumBenefit(type, false);
    }

    private double SumBenefit(ResourceTypes type, bool income)
    {
        // GOLD returns early because its index, 4, is past the end of RESOURCE_BUILDINGS.
        if (type == ResourceTypes.GOLD)
            return 0;
        double total = 0;
        foreach (BuildingItem item in GetBuildingsByType(RESOURCE_BUILDINGS[(int)type]))
        {
            BuildingInfo info = ConfigManager.inst.DB_Building.GetData(item.mType, item.mLevel);
            if (info != null)
                total += income ? info.Benefit_Value_1 : info.Benefit_Value_2;
        }
        return total;
    }

    /// <summary>Cancels the building's running build; the callback runs once the server agreed.</summary>
    public void CancelBuild(long buildingId, Action onCanceled)
    {
        Hashtable param = new Hashtable();
        param.Add("city_id", GetCityID());
        param.Add("building_id", buildingId);
        RequestManager.inst.SendRequest("City:cancelBuild", param, (bool ret, object data) =>
        {
            // A failed request does nothing, so neither the event nor the callback runs.
            if (!ret)
                return;
            BuildingItem item = GetBuildingFromID(buildingId);
            // The event passes false regardless of the item's mInBuilding, which comes from the
            // rows as they stand at that moment.
            if (item != null && onUpgradeBuilding != null)
                onUpgradeBuilding(item, false);
            if (onCanceled != null)
                onCanceled();
        }, true);
    }
}
