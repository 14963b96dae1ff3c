using UnityEngine;

/// <summary>Link to one building of the city by its id, with the title of the action to point at.</summary>
public class LPFocusSpecificBuilding : LPBase
{
    public long id;
    public string titleId;

    public override void Execute(LinkerHub hub)
    {
        CityManager.BuildingItem item = CityManager.inst.GetBuildingFromID(id);
        BuildingController controller = CitadelSystem.inst.GetBuildControllerFromBuildingItem(item);
        if (controller == null)
            return;
        CitadelSystem.inst.FocusConstructionBuilding(controller.gameObject, null, 0f);
        hub.MountHint(controller.transform);
    }
}
