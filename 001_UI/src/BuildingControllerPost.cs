using UnityEngine;

/// <summary>
/// The post (the timer chest's building) of the city view.
/// </summary>
public class BuildingControllerPost : BuildingControllerNew
{
    /// <summary>
    /// What a touch on the post does: selects it and moves the city camera onto it.
    /// </summary>
    public void OnBuildingClick()
    {
        mSelectedBuildingItem = mBuildingItem;
        mSelectedBuildingController = this;
        CitadelSystem.inst.FocusConstructionBuilding(gameObject, null, 1f);
    }
}
