/*
 * Loads a named tile prefab asynchronously in Awake. When the prefab arrives, it is parented here
 * at the local position of _tileCenter, given unit scale and this object's layer. Each tile step
 * is half a tile width in x and half a tile height in y, with y flipped, so (1, 1) lands at (150,
 * -75, 0).
 */
using UnityEngine;

public class GroundTileAutoSetter : MonoBehaviour
{
    [SerializeField]
    Vector3 _tileCenter;

    public PVETile TilePrefab;
    public string PrefabName;

    const float TILE_WIDTH = 300;
    const float TILE_HEIGHT = 150;

    // Use this for initialization
    void Awake()
    {
        PrefabManagerEx.Instance.SpawnAsync(PrefabName, transform, OnTileLoaded, null, false);
    }

    void OnTileLoaded(GameObject go, object userData)
    {
        go.transform.SetParent(transform);
        go.transform.localPosition = new Vector3(_tileCenter.x * TILE_WIDTH * 0.5f, -_tileCenter.y * TILE_HEIGHT * 0.5f, 0);
        go.transform.localScale = Vector3.one;
        go.layer = gameObject.layer;
    }
}
