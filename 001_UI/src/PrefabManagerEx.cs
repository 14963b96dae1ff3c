using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns copies of prefabs, named by a route (AddRouteMapping gives a route its asset path; a
/// route without one is itself the path) or given as a template object, and keeps destroyed
/// copies for the next spawn of the same prefab.
/// </summary>
public class PrefabManagerEx
{
    private static PrefabManagerEx _instance;
    public static PrefabManagerEx Instance
    {
        get { return _instance ?? (_instance = new PrefabManagerEx()); }
    }

    private readonly Dictionary<string, string> _routes = new Dictionary<string, string>();
    private readonly Dictionary<object, Stack<GameObject>> _free = new Dictionary<object, Stack<GameObject>>();
    private readonly Dictionary<GameObject, object> _spawned = new Dictionary<GameObject, object>();

    public void AddRouteMapping(string route, string path)
    {
        _routes[route] = path;
    }

    public string GetRouteMapping(string route)
    {
        string path;
        return _routes.TryGetValue(route, out path) ? path : route;
    }

    public GameObject Spawn(string route, Transform parent)
    {
        var prefab = AssetManager.Instance.Load(GetRouteMapping(route)) as GameObject;
        if (prefab == null)
        {
            D.Error("Can't load path=" + GetRouteMapping(route));
            return null;
        }
        return SpawnFrom(route, prefab, parent);
    }

    public GameObject Spawn(GameObject template, Transform parent)
    {
        return SpawnFrom(template, template, parent);
    }

    /// <summary>
    /// Spawns on a later frame and hands the copy and userData to the callback.
    /// </summary>
    public void SpawnAsync(string route, Transform parent, Action<GameObject, object> callback, object userData, bool worldPositionStays = false)
    {
        AssetManager.Instance.LoadAsync(GetRouteMapping(route), (obj, ret) =>
        {
            var prefab = obj as GameObject;
            if (!ret || prefab == null)
            {
                D.Error("Can't load path=" + GetRouteMapping(route));
                return;
            }
            var go = SpawnFrom(route, prefab, parent, worldPositionStays);
            if (callback != null)
                callback(go, userData);
        });
    }

    GameObject SpawnFrom(object key, GameObject prefab, Transform parent, bool worldPositionStays = false)
    {
        GameObject go = null;
        Stack<GameObject> free;
        if (_free.TryGetValue(key, out free))
        {
            while (free.Count > 0 && go == null)
                go = free.Pop();
        }
        if (go == null)
            go = UnityEngine.Object.Instantiate(prefab);
        go.transform.SetParent(parent, worldPositionStays);
        go.SetActive(true);
        _spawned[go] = key;
        return go;
    }

    /// <summary>
    /// Keeps a spawned copy for reuse; any other object is destroyed.
    /// </summary>
    public void Destroy(GameObject go)
    {
        if (go == null)
            return;
        object key;
        if (!_spawned.TryGetValue(go, out key))
        {
            UnityEngine.Object.Destroy(go);
            return;
        }
        _spawned.Remove(go);
        go.SetActive(false);
        Stack<GameObject> free;
        if (!_free.TryGetValue(key, out free))
            _free[key] = free = new Stack<GameObject>();
        free.Push(go);
    }
}
