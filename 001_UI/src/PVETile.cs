using UnityEngine;

/// <summary>
/// The view of a map tile: its footprint in tiles (xSize by ySize; IsCenter when the view is
/// centred on the tile instead of starting at it) and the definition it was made from. Each frame
/// its renderer's sorting order follows its row on the map, so lower tiles draw over higher ones.
/// </summary>
public class PVETile : MonoBehaviour
{
    public int xSize = 1;
    public int ySize = 1;
    public bool IsCenter;
    public TileDefinition TileDefinition;
    /// <summary>The map location the view stands for; a touch selects it.</summary>
    public Coordinate Location;

    private Renderer _sortingRenderer;

    protected virtual void Awake()
    {
        _sortingRenderer = GetComponent<Renderer>();
    }

    void OnClick()
    {
        PVPSystem.Instance.Controller.SelectTile(Location);
    }

    protected virtual void Update()
    {
        if (_sortingRenderer)
        {
            _sortingRenderer.sortingOrder = -(int)(transform.position.y / (DynamicMapData.HALF_TILE_HEIGHT * DynamicMapData.TILE_MAP_SCALE));
        }
    }
}
