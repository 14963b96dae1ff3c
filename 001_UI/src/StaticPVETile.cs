/*
 * Tile component for converted static mesh tiles. It caches its MeshRenderer at Awake, replaces
 * PVETile's Update with an empty one, and lets callers set draw order from the tile's row.
 */
using UnityEngine;

public class StaticPVETile : PVETile
{
    private MeshRenderer _renderer;
    private int _textureId;

    // z轴最大排序数量，有几率会超出这个数量
    private const int MaxYCount = 100000;

    protected override void Awake()
    {
        _renderer = base.GetComponent<MeshRenderer>();
        if (_renderer)
        {
            var sharedMaterial = _renderer.sharedMaterial;
            if (sharedMaterial)
            {
                var texture = sharedMaterial.mainTexture;
                if (texture)
                {
                    _textureId = texture.GetInstanceID();
                }
            }
        }
    }

    /// <summary>
    /// The empty body, which does not call base, keeps PVETile's Update from running for these
    /// tiles.
    /// </summary>
    protected override void Update()
    {
        // do nothing
    }

    public void UpdateSortingOrder(TileType tileType, int tileX, int tileY)
    {
        if (_renderer)
        {
            // The draw order is the tile's row; for example, row 57 gives sortingOrder 57. A
            // missing renderer makes this a no-op.
            _renderer.sortingOrder = tileY;
        }
    }
}
