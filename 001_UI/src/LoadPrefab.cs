/*
 * Shows one of several prefab instances under this object. Each path is loaded asynchronously
 * through AssetManager the first time it is requested, and the instance is cached by path, so
 * switching back to that path only toggles visibility. UnLoad releases every cached path and
 * destroys the instances. LoadOne instead takes the base class's synchronous single-instance
 * route.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LoadPrefab : LoadPrefabPool
{
    public Type type = Type.ArtRes;

    /// <summary>
    /// 如果想要提前加载，但又想在手动设置prefabPath后再加载，可以取消此属性，然后手动调用 LoadAsync 加载
    /// 写这个字段是考虑类似PopupUpgradeConfirmInfoComponent的功能需求
    /// </summary>
    public bool autoLoad = true;

    /// <summary>
    /// Maps each prefab path to its instantiated child; ShowCurrent leaves only the entry matching
    /// the requested path active.
    /// </summary>
    private Dictionary<string, GameObject> _loadObjDic = new Dictionary<string, GameObject>();

    void Awake()
    {
        if(autoLoad)
        {
            // Clears anything cached before loading the serialized prefabPath; with autoLoad off,
            // nothing loads until LoadAsync is called by hand.
            UnLoad();
            LoadAsync(prefabPath);
        }
    }

    public void LoadAsync(string prefabPath, Action<GameObject> onHandler = null)
    {
        // Stored before the empty check, so an empty path still becomes the current path but loads
        // and shows nothing.
        this.prefabPath = prefabPath;
        if(string.IsNullOrEmpty(prefabPath)) return;

        if(_loadObjDic.ContainsKey(prefabPath))
        {
            ShowCurrent(prefabPath, onHandler);
        }
        else
        {
            AssetManager.Instance.LoadAsync(prefabPath, (obj, ret) =>
            {
                if(!ret || !obj)
                {
                    D.Error("Can't load path=" + prefabPath);
                    return;
                }

                // The load finishes later, so the component may already be destroyed; Unity's
                // overloaded == lets this catch that case.
                if (this == null || this.gameObject == null)
                {
                    D.Error("Current has been Destroyed!!");
                    return;
                }

                // Re-checked because two requests for the same path can both start loading before
                // either finishes; only the first result is instantiated.
                if(!_loadObjDic.ContainsKey(prefabPath))
                {
                    GameObject obj2 = NGUITools.AddChild(gameObject, obj as GameObject);
                    _loadObjDic.Add(prefabPath, obj2);
                }

                // Uses the field rather than the captured path, so if another path was requested
                // while this one loaded, that newer path stays the visible one.
                ShowCurrent(this.prefabPath, onHandler);
            });
        }
    }

    private void ShowCurrent(string prefabPath, Action<GameObject> onHandler)
    {
        foreach(var item in _loadObjDic)
        {
            // onHandler receives only the instance for the matching path; if no key matches, every
            // instance is hidden and onHandler is not called.
            NGUITools.SetActive(item.Value, (prefabPath == item.Key));
            if(prefabPath == item.Key && onHandler != null)
            {
                onHandler(item.Value);
            }
        }
    }

    public void UnLoad(bool unloadAll = false)
    {
        if (_loadObjDic != null && _loadObjDic.Count > 0)
        {
            foreach (var item in _loadObjDic)
            {
                AssetManager.Instance.UnLoadAsset(item.Key);
                NGUITools.Destroy(item.Value);
            }
            _loadObjDic.Clear();
        }
        if (unloadAll)
        {
            // unloadAll also destroys children that are not in the dictionary, such as the
            // instance LoadOne spawns through the base class.
            while (transform.childCount > 0)
            {
                var destroyChild = transform.GetChild(0);
                NGUITools.Destroy(destroyChild.gameObject);
            }
        }
    }

    public GameObject LoadOne()
    {
        // Synchronous path: loads prefabPath once and reuses the cached instance afterwards; the
        // base method throws when the path can't be loaded.
        var assetObj = GetSpawnCount<Transform>();
        return (null  != assetObj) ? assetObj.gameObject : null;
    }

    public enum Type
    {
        ArtRes,
        UIRes,
        RawArtRes
    }
}
