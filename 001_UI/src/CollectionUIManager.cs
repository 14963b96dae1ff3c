/*
 * Keeps at most one CollectionUI per building Transform in a dictionary. Each button is made from
 * the prefab on open and destroyed on close, and both steps raise an event carrying the button's
 * data. Reopening a building first closes its old button, so listeners see that close event before
 * the new open event. A touch on the button goes through CloseCollectionUI with the button's
 * parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buttons floating over the city's buildings (CollectionUI, "Prefab/City/CollectionUI"), one
/// a building at most; tells when one opens or closes over a building.
/// </summary>
public class CollectionUIManager
{
    const string PREFAB_PATH = "Prefab/City/CollectionUI";

    private static CollectionUIManager _instance;

    public static CollectionUIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CollectionUIManager();
            }
            return _instance;
        }
    }

    public event Action<Transform, CityCircleBtnPara, CollectionUI.CollectionType> OnOpenCollectionUI;
    public event Action<Transform, CityCircleBtnPara, CollectionUI.CollectionType> OnCloseCollectionUI;

    private readonly Dictionary<Transform, CollectionUI> _opened = new Dictionary<Transform, CollectionUI>();

    public CollectionUI GetCollectionUI(Transform parent)
    {
        CollectionUI ui;
        // A destroyed button compares equal to null under Unity's overloaded equality, so an entry
        // whose object is gone yields null, not a dead reference.
        return parent != null && _opened.TryGetValue(parent, out ui) && ui != null ? ui : null;
    }

    public void OpenCollectionUI(Transform parent, CityCircleBtnPara para, CollectionUI.CollectionType type)
    {
        if (parent == null)
            return;
        // Closing first keeps one button per building. If the prefab then fails to load, the
        // building is left with no button at all.
        CloseCollectionUI(parent);
        GameObject prefab = AssetManager.Instance.HandyLoad(PREFAB_PATH, typeof(GameObject)) as GameObject;
        if (prefab == null)
            return;
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(0, 50, -10);
        go.transform.localScale = Vector3.one;
        CollectionUI ui = go.GetComponent<CollectionUI>();
        if (ui == null)
            ui = go.AddComponent<CollectionUI>();
        ui.SetData(para, type);
        _opened[parent] = ui;
        if (OnOpenCollectionUI != null)
            OnOpenCollectionUI(parent, para, type);
    }

    public void CloseCollectionUI(Transform parent)
    {
        CollectionUI ui;
        if (parent == null || !_opened.TryGetValue(parent, out ui))
            return;
        // The entry is removed even when its object was already destroyed elsewhere; that case
        // ends here with no close event.
        _opened.Remove(parent);
        if (ui == null)
            return;
        // Read before destroying, because the close event still needs them.
        CityCircleBtnPara para = ui.Para;
        CollectionUI.CollectionType type = ui.Type;
        // Destroy only takes effect at the end of the frame, so deactivating hides the button at
        // once.
        ui.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(ui.gameObject);
        if (OnCloseCollectionUI != null)
            OnCloseCollectionUI(parent, para, type);
    }
}
