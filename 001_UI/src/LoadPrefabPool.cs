/*
 * Lazily instantiates the prefab at prefabPath once, as a child of this object, and returns a
 * cached component from it on later calls.
 */
using UnityEngine;
using System;

public class LoadPrefabPool : MonoBehaviour
{
    public string prefabPath = null;
    GameObject _spawnOneObject = null;
    Component _component = null;

    public T GetSpawnCount<T>() where T : Component
    {
        if (null == _component)
        {
            var prefab = AssetManager.Instance.Load(prefabPath);
            if (null == prefab)
            {
                D.Warn("can not find path {0}",prefabPath);
                throw new System.Exception(string.Format("can not find path {0}",prefabPath));
            }
            AssetManager.Instance.UnLoadAsset(prefabPath);
            _spawnOneObject = NGUITools.AddChild(gameObject, prefab as GameObject);
            NGUITools.SetLayer(_spawnOneObject, gameObject.layer);
            T component = _spawnOneObject.GetComponent<T>();
            _component = component;
            return component;

        }
        // Later calls skip loading; if a later call asks for a different T and the cached
        // component isn't one, the as cast yields null.
        return _component as T;

    }
}
