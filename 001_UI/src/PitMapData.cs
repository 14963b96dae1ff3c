/// <summary>
/// Static map state of the pit map (PitMode); MapData is shared.
/// </summary>
public static class PitMapData
{
    public static DynamicMapData MapData = new DynamicMapData();
}
