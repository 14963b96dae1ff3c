/// <summary>
/// A monster's id and tile position. Location builds a coordinate in the currently entered world
/// each time it is read.
/// </summary>
public struct Alliance1v1MiniMapMonster
{
    public long MonsterID;
    public long X;
    public long Y;

    public Alliance1v1MiniMapMonster(long id, long x, long y)
    {
        MonsterID = id;
        X = x;
        Y = y;
    }

    public Coordinate Location
    {
        get { return new Coordinate(Alliance1v1MapManager.Instance.EnterWorldID, X, Y); }
    }
}
