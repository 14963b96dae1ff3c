/// <summary>
/// What a map tile's view is made from: the prefab (a PrefabManagerEx route) and the tile type.
/// </summary>
public class TileDefinition
{
    public string PrefabName;
    public TileType TileType;
}
