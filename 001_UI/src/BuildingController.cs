using UnityEngine;

/// <summary>
/// A building of the city view, standing for one of the city's buildings (mBuildingItem). The
/// building the player last touched is kept as the selected one for the building screens.
/// </summary>
public class BuildingController : MonoBehaviour
{
    public static CityManager.BuildingItem mSelectedBuildingItem;
    public static BuildingController mSelectedBuildingController;

    private static readonly string[] WORK_BUILDINGS = { "university", "barracks", "range", "stables", "workshop", "hospital", "forge" };

    public CityManager.BuildingItem mBuildingItem;

    /// <summary>Whether a build (upgrade or demolish) runs on the building.</summary>
    public bool IsBuilding()
    {
        return mBuildingItem != null && mBuildingItem.mBuildingJobID != 0
            && JobManager.Instance.GetUnfinishedJob(mBuildingItem.mBuildingJobID) != null;
    }

    /// <summary>Whether the building does work of its own (research, training, healing, forging).</summary>
    public bool IsWorkBuilding()
    {
        return mBuildingItem != null && System.Array.IndexOf(WORK_BUILDINGS, mBuildingItem.mType) >= 0;
    }

    /// <summary>Whether the building's own work runs.</summary>
    public bool IsWorking()
    {
        return mBuildingItem != null && mBuildingItem.mTrainingJobID != 0
            && JobManager.Instance.GetUnfinishedJob(mBuildingItem.mTrainingJobID) != null;
    }

    /// <summary>A touch on the building selects it.</summary>
    private void OnClick()
    {
        mSelectedBuildingItem = mBuildingItem;
        mSelectedBuildingController = this;
    }
}
