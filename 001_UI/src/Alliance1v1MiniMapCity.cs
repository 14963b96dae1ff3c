/// <summary>
/// A city marker's tile position and alliance title. Location places X and Y in the world being
/// entered, reading that world from the map manager on every call.
/// </summary>
public struct Alliance1v1MiniMapCity
{
    public long X;
    public long Y;
    public long Title;
    public bool IsSelfAlliance;

    public Alliance1v1MiniMapCity(long title, long x, long y, bool isSelfAlliance)
    {
        Title = title;
        X = x;
        Y = y;
        IsSelfAlliance = isSelfAlliance;
    }

    public Coordinate Location
    {
        get { return new Coordinate(Alliance1v1MapManager.Instance.EnterWorldID, X, Y); }
    }
}
