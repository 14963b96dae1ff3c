using System.Collections;
/// <summary>
/// The barracks' training state.
/// </summary>
public class BarracksManager
{
    private static BarracksManager _instance;

    public static BarracksManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BarracksManager();
            }
            return _instance;
        }
    }

    public bool IsUpgradeTroopOpen;

    /// <summary>Whether the building's training (or troop upgrade) job runs.</summary>
    public bool IsUnitTraining(long buildingId)
    {
        return GetTrainingJob(buildingId) != null;
    }

    /// <summary>The troop (unit_statistics row, the job's "troop_id") the building trains; null when idle.</summary>
    public Unit_StatisticsInfo GetCurrentTrainningUnit(long buildingId)
    {
        JobHandle job = GetTrainingJob(buildingId);
        Hashtable data = job == null ? null : job.Data as Hashtable;
        if (data == null || data["troop_id"] == null)
            return null;
        return ConfigManager.inst.DB_Unit_Statistics.GetData(data["troop_id"].ToString());
    }

    private JobHandle GetTrainingJob(long buildingId)
    {
        CityManager.BuildingItem building = CityManager.inst.GetBuildingFromID(buildingId);
        if (building == null || building.mTrainingJobID == 0)
            return null;
        return JobManager.Instance.GetUnfinishedJob(building.mTrainingJobID);
    }

    /// <summary>
    /// The best troop (highest tier) of the building type (barracks, range, stables) that the city holds;
    /// the building's tier-1 troop when it holds none of them; null for a type that trains nothing.
    /// </summary>
    public Unit_StatisticsInfo GetMaxUnlockedUnit(string buildingType)
    {
        Unit_StatisticsInfo best = null;
        Unit_StatisticsInfo lowest = null;
        DB.CityData city = PlayerData.inst.playerCityData;
        foreach (Unit_StatisticsInfo unit in ConfigManager.inst.DB_Unit_Statistics.InfoList)
        {
            if (unit.FromBuildingType != buildingType)
                continue;
            if (lowest == null || unit.Troop_Tier < lowest.Troop_Tier)
                lowest = unit;
            long count = 0;
            if (city != null && city.totalTroops.troops.TryGetValue(unit.ID, out count) && count > 0
                && (best == null || unit.Troop_Tier > best.Troop_Tier))
                best = unit;
        }
        return best ?? lowest;
    }
}
