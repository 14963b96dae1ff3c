using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial helper's top tabs, one per helper type; showing selects a tab and tells
/// OnTabSlotClicked, as a touch on a tab does.
/// </summary>
public class TutorialHelperTabView : MonoBehaviour
{
    [SerializeField] private UIGrid _grid;
    [SerializeField] private UILabel _tabTemplate;

    public Action<AssistantTypeInfo> OnTabSlotClicked;

    private List<GameObject> _slots = new List<GameObject>();

    public AssistantTypeInfo TypeInfo
    {
        get;
        private set;
    }

    /// <summary>
    /// Selects the tab of typeId, or the first tab when there is none of that id.
    /// </summary>
    public void Show(long typeId)
    {
        Hide();
        gameObject.SetActive(true);
        _tabTemplate.gameObject.SetActive(false);

        List<AssistantTypeInfo> types = ConfigManager.inst.DB_AssistantType.GetAll();
        AssistantTypeInfo selected = null;
        foreach (AssistantTypeInfo info in types)
        {
            GameObject go = NGUITools.AddChild(_grid.gameObject, _tabTemplate.gameObject);
            go.SetActive(true);
            go.GetComponent<UILabel>().text = Utils.XLAT(info.locKey);
            AssistantTypeInfo one = info;
            UIEventListener.Get(go).onClick = x => Select(one);
            _slots.Add(go);
            if (info.internalId == typeId)
            {
                selected = info;
            }
        }
        _grid.Reposition();

        if (selected == null && types.Count > 0)
        {
            selected = types[0];
        }
        if (selected != null)
        {
            Select(selected);
        }
    }

    public void Hide()
    {
        foreach (GameObject go in _slots)
        {
            NGUITools.Destroy(go);
        }
        _slots.Clear();
    }

    private void Select(AssistantTypeInfo info)
    {
        TypeInfo = info;
        if (OnTabSlotClicked != null)
        {
            OnTabSlotClicked(info);
        }
    }
}
