/// <summary>
/// Link to a building of the city by its type, with the title of the action to point at.
/// </summary>
public class LPFocusBuilding : LPBase
{
    public string buildingType;
    public string titleId;

    public override void Execute(LinkerHub hub)
    {
        hub.LHFocusBuilding(this);
    }
}
