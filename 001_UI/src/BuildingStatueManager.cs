/// <summary>
/// The statues of the city's buildings: the building whose statues are shown, and which statue
/// benefits its glory level opens.
/// </summary>
public class BuildingStatueManager
{
    static BuildingStatueManager _instance;

    public static BuildingStatueManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new BuildingStatueManager();
            return _instance;
        }
    }

    /// <summary>The building whose statues are shown.</summary>
    public BuildingInfo currentBuildingInfo;

    public long GetBenefitUnlockLevel(long internalId, int index)
    {
        BuildingStatueInfo info = ConfigManager.inst.DB_BuildingStatue.GetInfo(internalId);
        return info != null ? info.GetBenefitReqLevel(index) : 0;
    }

    /// <summary>Whether the glory level of the player's building of that type opens the statue's benefit.</summary>
    public bool IsBenefitUnlocked(long internalId, string buildingType, int index)
    {
        CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType(buildingType);
        return building != null && building.mGloryLevel >= GetBenefitUnlockLevel(internalId, index);
    }
}
