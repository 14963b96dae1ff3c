/// <summary>
/// Link to a tile of the world map: kingdom k, column x, row y.
/// </summary>
public class LPTile : LPBase
{
    public long k;
    public long x;
    public long y;

    public override void Execute(LinkerHub hub)
    {
        hub.LHGotoTile(this);
    }
}
