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
}
