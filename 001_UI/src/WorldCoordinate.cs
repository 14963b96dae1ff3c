/// <summary>
/// A tile position on the whole world map, across kingdoms, in half-tile steps: X counts half tile
/// widths to the right and Y half tile heights down, so a diamond tile's neighbours are at
/// (X ± 1, Y ± 1) and the tile below it at (X, Y + 2).
/// </summary>
public struct WorldCoordinate
{
    public int X;
    public int Y;

    public WorldCoordinate(int x, int y)
    {
        X = x;
        Y = y;
    }

    public override string ToString()
    {
        return string.Format("X:{0} Y:{1}", X, Y);
    }
}
