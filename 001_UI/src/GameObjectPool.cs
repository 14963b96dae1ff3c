using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one template object: AddChild hands out a released copy again, or a new one, under
/// the given parent; Release deactivates a copy and keeps it under the pool's root for reuse;
/// Clear destroys the kept copies.
/// </summary>
public class GameObjectPool
{
    private GameObject _template;
    private GameObject _root;
    private Stack<GameObject> _free = new Stack<GameObject>();

    public void Initialize(GameObject template, GameObject root)
    {
        _template = template;
        _root = root;
    }

    public GameObject AddChild(GameObject parent)
    {
        GameObject go = null;
        while (_free.Count > 0 && go == null)
            go = _free.Pop();
        if (go == null)
        {
            go = NGUITools.AddChild(parent, _template);
        }
        else
        {
            go.transform.SetParent(parent.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// A copy under the pool's root.
    /// </summary>
    public GameObject Allocate()
    {
        return AddChild(_root);
    }

    public void Release(GameObject go)
    {
        if (go == null)
            return;
        go.SetActive(false);
        if (_root != null)
            go.transform.SetParent(_root.transform);
        _free.Push(go);
    }

    public void Clear()
    {
        while (_free.Count > 0)
        {
            var go = _free.Pop();
            if (go != null)
                Object.Destroy(go);
        }
    }
}
