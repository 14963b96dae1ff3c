/*
 * Loads a decoration prefab by name and shows a copy of it as a child of this object. The prefab
 * path is "Prefab/Decoration/" plus the name with "_city" appended. UpdateUI and PreView start an
 * async load whenever the resolved name changes, destroying the shown object first.
 * OnResultHandler copies the template, scales it and unloads the loaded asset. PreView sets a lock
 * that makes UpdateUI ignore calls until ClearFlag. An empty name clears everything through
 * OnFinalize. _currentDecoration is the name an arriving load must match to be shown.
 */
using UnityEngine;

/// <summary>
/// 建筑摆件类
/// </summary>
public class BuildingDecoration : MonoBehaviour
{
    const string ASSET_PATH = "Prefab/Decoration/";

    private GameObject _decorationObject = null;//解锁情况下的摆件对象
    private string _currentDecoration;// 模型的名字
    private Renderer[] _renderers;
    private int _level;
    private string _decoration = string.Empty;//摆件名

    private float scale = 1.0f;//摆件大小

    /// <summary>
    /// While true, UpdateUI returns at once, so a preview is not replaced by regular updates.
    /// </summary>
    private bool _lock = false;

    /// <summary>
    /// Set in OnDestroy so that a load finishing after destruction creates nothing.
    /// </summary>
    private bool _isDestroy;

    /// <summary>
    /// 清除标志
    /// </summary>
    public void ClearFlag()
    {
        _lock = false;
    }

    /// <summary>
    /// Ignores the lock and keeps the last scale. For example, PreView("tree") loads
    /// Prefab/Decoration/tree_city unless "tree_city" is already the current name.
    /// </summary>
    public void PreView(string decoration)
    {
        _lock = true;
        if (decoration != _decoration)
        {
            _decoration = decoration;
        }
        if (!string.IsNullOrEmpty(decoration))
        {
            decoration = string.Format("{0}_{1}", decoration, "city");
            if (_currentDecoration != decoration)
            {
                _currentDecoration = decoration;
                DestroyDecorationObject();
                string path = ASSET_PATH + decoration;
                AssetManager.Instance.LoadAsync(path, OnResultHandler, null);
            }
        }
        if (string.IsNullOrEmpty(_decoration))
        {
            OnFinalize();
        }
    }

    /// <summary>
    /// 更新建筑摆件UI
    /// </summary>
    /// <param name="decoration">摆件名</param>
    /// <param name="scale">缩放</param>
    public void UpdateUI(string decoration, float scale = 1.0f)
    {

        if (_lock)
            return;
        if (string.IsNullOrEmpty(decoration))
        {
            OnFinalize();
            return;
        }

        this.scale = scale;

        string realName = decoration + "_" + "city";
        // Both names are compared: after OnFinalize, _currentDecoration is null, so even the same
        // decoration name triggers a reload. A repeat call for the shown decoration does nothing.
        if (decoration != _decoration || realName != _currentDecoration)
        {
            _decoration = decoration;
            if (!string.IsNullOrEmpty(decoration))
            {
                decoration = string.Format("{0}_{1}", decoration, "city");
                if (_currentDecoration != decoration)
                {
                    _currentDecoration = decoration;
                    DestroyDecorationObject();
                    string path = ASSET_PATH + decoration;

                    AssetManager.Instance.LoadAsync(path, OnResultHandler, null);
                }
            }
        }
        if (string.IsNullOrEmpty(_decoration))
        {
            OnFinalize();
        }
    }

    /// <summary>
    /// Async load callback. A failed load is ignored, which leaves _currentDecoration set with no
    /// object shown.
    /// </summary>
    private void OnResultHandler(object go, bool success)
    {
        if (!success)
            return;
        if (_isDestroy)
            return;
        GameObject template = go as GameObject;
        // A load for a name no longer current, or a second load once shown, is released unused.
        if (template.name != _currentDecoration || _decorationObject != null)
        {
            AssetManager.Instance.UnLoadAsset(ASSET_PATH + template.name, null, OnResultHandler);
            return;
        }
        _decorationObject = Utils.DuplicateGOB(template, transform, true);
        Vector3 tr = _decorationObject.transform.localScale;
        // Only x and y take the scale, and z keeps the prefab's value. For example, a scale of 1.5
        // on (1,1,1) gives (1.5,1.5,1).
        tr.x = tr.y = scale;
        _decorationObject.transform.localScale = tr;
        string path = ASSET_PATH + _currentDecoration;
        // The loaded template is unloaded as soon as the copy exists, and the copy stays.
        AssetManager.Instance.UnLoadAsset(path, null, OnResultHandler);
        // Includes inactive children. It stays null until a load completes, so SetSortingLayerID
        // does nothing before then.
        _renderers = _decorationObject.GetComponentsInChildren<Renderer>(true);
    }


    public void SetSortingLayerID(int sortingLayerID)
    {

        if (_renderers != null)
        {
            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sortingLayerID = sortingLayerID;
            }
        }
    }


    void OnDestroy()
    {
        _isDestroy = true;
    }

    public void Clear()
    {
        OnFinalize();
    }

    private void OnFinalize()
    {
        DestroyDecorationObject();
        // With the name cleared, any load still pending no longer matches and is unloaded when it
        // arrives.
        _currentDecoration = null;
        _decoration = string.Empty;
        _renderers = null;
    }
    /// <summary>
    /// 摧毁 解锁状态的
    /// </summary>
    private void DestroyDecorationObject()
    {
        if (_decorationObject)
        {
            PrefabManagerEx.Instance.Destroy(_decorationObject);
            string path = ASSET_PATH + _currentDecoration;
            // The unload path is built from _currentDecoration as it stands at the moment of the
            // call.
            AssetManager.Instance.UnLoadAsset(path, null, null);
        }
        _decorationObject = null;
    }
}
