/// <summary>
/// Link to one of the city's fixed buildings (those not built by the player, as the hero
/// parliament), by its type, with the title of the action to point at.
/// </summary>
public class LPFocusConstantBuilding : LPBase
{
    public string buildingType;
    public string titleId;
    public int index;

    public override void Execute(LinkerHub hub)
    {
        hub.LHFocusConstantBuilding(this);
    }
}
