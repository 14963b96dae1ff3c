using UnityEngine;

/// <summary>
/// Link to where a building of the type can be built: its city zone ("1" rural, "2" urban, the
/// building config's City_Zone), the zone's object under the city's buildings.
/// </summary>
public class LPFocusPlot : LPBase
{
    public string zone;
    public string buildingType;

    public override void Execute(LinkerHub hub)
    {
        Transform plots = CitadelSystem.inst.BuildingRoot.Find(zone == "1" ? "rural" : "urban");
        if (plots == null)
            return;
        CitadelSystem.inst.FocusConstructionBuilding(plots.gameObject, null, 0f);
        hub.MountHint(plots);
    }
}
