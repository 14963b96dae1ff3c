/*
 * Pools converted static map tiles by prefab name. On the first request for a name, the shared
 * converter turns that prefab into a mesh tile, which is parked inactive under a holder beneath a
 * common root and becomes the template of a new GameObjectPool. Each Create allocates from that
 * pool, attaches the object to the given parent at zero local position and unit scale, assigns the
 * tile definition and runs the callback before returning. Destroy hands objects back by name, and
 * Reset clears the cached materials, the pools and the root.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 静态地图元素生成器
/// 所有的静态元素都不该销毁。管理器会随时销毁和生成静态块。
/// </summary>
public static class StaticTileCreater
{
    // 自己的Root节点，用来隐藏“不在用”的对象。
    private static GameObject PoolRoot
    {
        get
        {
            if (_PoolRoot == null || !_PoolRoot)
            {
                _PoolRoot = new GameObject("StaticTileCreater_PoolRoot");

                // 挂了脚本，转场景的时候不销毁
                _PoolRoot.AddComponent<DontDestroy>();
            }

            return _PoolRoot;
        }
    }
    private static GameObject _PoolRoot = null;

    /// <summary>
    /// 这个应该在“退出战场”的时候重置掉
    /// </summary>
    public static void Reset()
    {
        // Cached materials are destroyed together with the pools that hold tiles using them.
        _spriteOnlyTileToMeshTile.Reset();
        _allPool.Clear();
        if (_PoolRoot)
        {
            GameObject.Destroy(_PoolRoot);
            // Nulling the field lets the PoolRoot getter build a fresh root on the next use.
            _PoolRoot = null;
        }
    }

    // 保存所有的Pool
    private static Dictionary<string, GameObjectPool> _allPool = new Dictionary<string, GameObjectPool>();
    private static SpriteOnlyTileToMeshTile _spriteOnlyTileToMeshTile = new SpriteOnlyTileToMeshTile();
    /// <summary>
    /// IsStaticTile does a linear search over these five types.
    /// </summary>
    private static TileType[] _allStaticTileType = new TileType[] { TileType.Terrain, TileType.StaticTerrain, TileType.Water, TileType.Mountain, TileType.WonderTree };

    public static bool IsStaticTile(TileType tileType)
    {
        return _allStaticTileType.Contains(tileType);
    }

    /// <summary>
    /// The callback is called without a null check, synchronously, before the object is returned.
    /// </summary>
    public static GameObject Create(TileDefinition tileDefinition, Transform parent, object userData, System.Action<GameObject, object> callback)
    {
        var prefabName = tileDefinition.PrefabName;
        // 新建
        if (!_allPool.ContainsKey(prefabName))
        {
            var gameObjectPool = new GameObjectPool();

            var originalPrefab = new GameObject(prefabName);
            originalPrefab.transform.SetParent(PoolRoot.transform);

            // DoConvert falls back to an empty 1x1 tile instead of failing, so a pool is always
            // registered, even for a prefab that cannot be loaded.
            var prefab = _spriteOnlyTileToMeshTile.DoConvert(prefabName);
            prefab.transform.SetParent(originalPrefab.transform);
            prefab.SetActive(false);

            gameObjectPool.Initialize(prefab, originalPrefab);
            prefab.SetActive(false);


            _allPool.Add(prefabName, gameObjectPool);
        }

        // 池里取
        var pathObj = _allPool[prefabName].Allocate();
        pathObj.SetActive(true);
        pathObj.transform.SetParent(parent);
        pathObj.transform.localPosition = Vector3.zero;
        pathObj.transform.localScale = Vector3.one;

        // StaticPVETile derives from PVETile, so converted tiles are found here and receive their
        // definition.
        var tile = pathObj.GetComponent<PVETile>();
        if (tile)
        {
            tile.TileDefinition = tileDefinition;
        }

        callback(pathObj, userData);

        return pathObj;
    }

    public static void Destroy(string tileName, GameObject tile)
    {
        if (_allPool.ContainsKey(tileName))
        {
            _allPool[tileName].Release(tile);
        }
        else
        {
            // With no pool for the name, a live tile is destroyed outright and an error is logged;
            // null or destroyed tiles are ignored.
            if (tile)
            {
                GameObject.Destroy(tile);
                D.Error("pool should not be null.");
            }
        }
    }
}
