/*
 * Pools march path objects by prefab name. On the first request for a name, it makes a holder
 * object under a shared root, clones the loaded prefab as the pool's inactive template, releases
 * the loaded asset and registers a GameObjectPool. Each Create then allocates from that pool, puts
 * the object's renderer on the March sorting layer and lays the path between the march's start and
 * end positions. Destroy returns objects to their pool by the same name, and Reset drops all pools
 * and the root.
 */
using System.Collections.Generic;

public static class MarchPathCreator
{
    // 自己的Root节点，用来隐藏“不在用”的对象。
    private static UnityEngine.GameObject PoolRoot
    {
        get
        {
            // The explicit null test plus Unity's overloaded bool test also catch a root that was
            // destroyed while the reference remained, so a fresh root is built.
            if (_PoolRoot == null || !_PoolRoot)
            {
                _PoolRoot = new UnityEngine.GameObject("MarchPathCreater_PoolRoot");

                // 挂了脚本，转场景的时候不销毁
                _PoolRoot.AddComponent<DontDestroy>();
            }

            return _PoolRoot;
        }
    }
    private static UnityEngine.GameObject _PoolRoot = null;

    /// <summary>
    /// 这个应该在“退出战场”的时候重置掉
    /// </summary>
    public static void Reset()
    {
        // After this, Destroy calls for names pooled earlier find no pool, so those objects are
        // destroyed directly and an error is logged.
        _allPool.Clear();
        if (_PoolRoot)
        {
            UnityEngine.Object.Destroy(_PoolRoot);
        }
    }

    // 保存所有的Pool
    private static Dictionary<string, GameObjectPool> _allPool = new Dictionary<string, GameObjectPool>();
    public static UnityEngine.GameObject Create(string prefabName, DB.MarchData marchData)
    {
        if (marchData == null)
        {
            // Null march data is rejected with an exception before any pool or holder is made.
            throw new System.Exception("march data should not be null");
        }
        // 新建
        if (!_allPool.ContainsKey(prefabName))
        {
            var gameObjectPool = new GameObjectPool();

            var originalPrefab = new UnityEngine.GameObject(prefabName);
            originalPrefab.transform.SetParent(PoolRoot.transform);

            var prefab = AssetManager.Instance.Load(prefabName) as UnityEngine.GameObject;
            if (prefab)
            {
                // The pool's template is a scene clone of the asset, so the asset itself can be
                // unloaded right away.
                prefab = UnityEngine.GameObject.Instantiate<UnityEngine.GameObject>(prefab);
                AssetManager.Instance.UnLoadAsset(prefabName);
            }
            else
            {
                D.Error("StaticTileCreator.Create() can not load prefab: {0}", prefabName);
                // No pool is registered on failure, so the next Create with this name tries the
                // load again.
                return null;
            }

            prefab.transform.SetParent(originalPrefab.transform);
            // The template stays inactive so it is never rendered itself; only the allocated
            // copies are switched on.
            prefab.SetActive(false);

            gameObjectPool.Initialize(prefab, originalPrefab);
            prefab.SetActive(false);


            _allPool.Add(prefabName, gameObjectPool);
        }

        // 池里取
        var pathObj = _allPool[prefabName].Allocate();
        pathObj.SetActive(true);
        //设置layer
        var renderer = pathObj.GetComponentInChildren<UnityEngine.Renderer>();
        // Only the first renderer found in the object or its children is moved onto the March
        // layer, with order 1.
        renderer.sortingOrder = 1;
        renderer.sortingLayerID = SortingLayerDefination.March;
        var path = pathObj.GetComponent<MarchPathScroll>();
        path.SetPath(marchData.startPosition, marchData.endPosition, PVPSystem.Instance.Map.transform);
        // Destroy must be given this same name to find the pool that owns the object.
        path.OriginalPrefabName = prefabName;
        return pathObj;
    }

    public static void Destroy(string prefabName, UnityEngine.GameObject marchPath)
    {
        if (_allPool.ContainsKey(prefabName))
        {
            _allPool[prefabName].Release(marchPath);
        }
        else
        {
            // With no pool for the name, a live object is destroyed outright and an error is
            // logged; a null or already destroyed object is ignored.
            if (marchPath)
            {
                UnityEngine.Object.Destroy(marchPath);
                D.Error("pool should not be null.");
            }
        }
    }
}
