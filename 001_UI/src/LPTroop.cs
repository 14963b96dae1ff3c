/// <summary>
/// Link to one of the player's marching troops on the map.
/// </summary>
public class LPTroop : LPBase
{
    public long marchId;

    public override void Execute(LinkerHub hub)
    {
        hub.LHGotoTroop(this);
    }
}
