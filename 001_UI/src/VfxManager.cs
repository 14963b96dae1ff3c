using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays effect prefabs by path under a parent and removes them by the handle it gave.
/// </summary>
public class VfxManager
{
    private static VfxManager _instance;
    public static VfxManager Instance
    {
        get { return _instance ?? (_instance = new VfxManager()); }
    }

    private readonly Dictionary<long, GameObject> _playing = new Dictionary<long, GameObject>();
    private long _nextHandle;

    /// <summary>
    /// The handle of the effect, or 0 when its prefab does not load.
    /// </summary>
    public long CreateAndPlay(string path, Transform parent)
    {
        var prefab = AssetManager.Instance.Load(path) as GameObject;
        if (prefab == null)
        {
            D.Error("Can't load path=" + path);
            return 0;
        }
        var go = NGUITools.AddChild(parent.gameObject, prefab);
        Utils.PlayParticles(go);
        _playing[++_nextHandle] = go;
        return _nextHandle;
    }

    public void Delete(long handle)
    {
        GameObject go;
        if (!_playing.TryGetValue(handle, out go))
            return;
        _playing.Remove(handle);
        if (go != null)
            Object.Destroy(go);
    }
}
