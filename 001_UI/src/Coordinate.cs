/// <summary>
/// A tile position on the world map: kingdom (world) id K and tile column X and row Y. A value
/// type, so a copy can be changed without touching the location it was read from.
/// </summary>
public struct Coordinate
{
    public long K;
    public long X;
    public long Y;

    public Coordinate(long k, long x, long y)
    {
        K = k;
        X = x;
        Y = y;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is Coordinate))
            return false;
        Coordinate other = (Coordinate)obj;
        return K == other.K && X == other.X && Y == other.Y;
    }

    public override int GetHashCode()
    {
        return (int)(K * 73856093L ^ X * 19349663L ^ Y * 83492791L);
    }

    public override string ToString()
    {
        return string.Format("K:{0} X:{1} Y:{2}", K, X, Y);
    }

    /// <summary>The tile without its kingdom: "X:12 Y:34".</summary>
    public string ToShortString()
    {
        return string.Format("X:{0} Y:{1}", X, Y);
    }
}
