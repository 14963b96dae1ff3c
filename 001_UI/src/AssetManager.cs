using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's assets by path (below the resources root, without extension) and keeps each
/// loaded asset, counted, until it is unloaded as often as it was loaded. LoadAsync hands the
/// asset to its callback on a later frame; requests for a path that is already loading share
/// that load.
/// </summary>
public class AssetManager : MonoBehaviour
{
    /// <summary>
    /// Whether assets come from the downloaded bundles (BundleManager) rather than the resources
    /// built into the player; here they come from the resources.
    /// </summary>
    public static bool IsLoadAssetFromBundle = false;

    private static AssetManager _instance;
    public static AssetManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("AssetManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AssetManager>();
            }
            return _instance;
        }
    }

    class Loaded
    {
        public UnityEngine.Object asset;
        public int refCount;
    }

    private Dictionary<string, Loaded> _loaded = new Dictionary<string, Loaded>();
    private Dictionary<string, List<Action<UnityEngine.Object, bool>>> _loading =
        new Dictionary<string, List<Action<UnityEngine.Object, bool>>>();

    /// <summary>
    /// Loads at once; null when there is no such asset.
    /// </summary>
    public UnityEngine.Object Load(string path, Type type = null)
    {
        return HandyLoad(path, type);
    }

    public UnityEngine.Object HandyLoad(string path, Type type = null)
    {
        if (string.IsNullOrEmpty(path))
            return null;
        Loaded loaded;
        if (_loaded.TryGetValue(path, out loaded) && loaded.asset)
        {
            loaded.refCount++;
            return loaded.asset;
        }
        var asset = type == null ? Resources.Load(path) : Resources.Load(path, type);
        if (asset == null)
            return null;
        _loaded[path] = new Loaded { asset = asset, refCount = 1 };
        return asset;
    }

    public void LoadAsync(string path, Action<UnityEngine.Object, bool> callback, Type type = null)
    {
        List<Action<UnityEngine.Object, bool>> waiting;
        if (_loading.TryGetValue(path, out waiting))
        {
            waiting.Add(callback);
            return;
        }
        _loading[path] = new List<Action<UnityEngine.Object, bool>> { callback };
        StartCoroutine(LoadRoutine(path, type));
    }

    IEnumerator LoadRoutine(string path, Type type)
    {
        yield return null;
        List<Action<UnityEngine.Object, bool>> waiting;
        if (!_loading.TryGetValue(path, out waiting))
            yield break;
        _loading.Remove(path);
        foreach (var callback in waiting)
        {
            var asset = HandyLoad(path, type);
            if (callback != null)
                callback(asset, asset != null);
        }
    }

    /// <summary>
    /// Releases one load of the asset; with a callback, drops that callback's pending load
    /// instead when the asset is still loading.
    /// </summary>
    public void UnLoadAsset(string path, Type type = null, Action<UnityEngine.Object, bool> callback = null)
    {
        List<Action<UnityEngine.Object, bool>> waiting;
        if (callback != null && _loading.TryGetValue(path, out waiting) && waiting.Remove(callback))
        {
            if (waiting.Count == 0)
                _loading.Remove(path);
            return;
        }
        Loaded loaded;
        if (_loaded.TryGetValue(path, out loaded) && --loaded.refCount <= 0)
            _loaded.Remove(path);
    }
}
