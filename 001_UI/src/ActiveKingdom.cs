/// <summary>
/// A kingdom shown on the world map: its world id, its state and its place in the grid of kingdoms
/// (KingdomX, KingdomY; each kingdom is DynamicMapData.TilesPerKingdom in size).
/// </summary>
public class ActiveKingdom
{
    public long WorldID;
    public int State;
    public int KingdomX;
    public int KingdomY;

    public ActiveKingdom(long worldId, int state)
    {
        WorldID = worldId;
        State = state;
    }
}
