using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial helper's right tabs: the groups (categories) of the selected top tab; showing
/// selects one and tells OnCategoryClicked its id, as a touch on it does.
/// </summary>
public class TutorialHelperCategoryView : MonoBehaviour
{
    [SerializeField] private UIGrid _grid;
    [SerializeField] private UILabel _categoryTemplate;

    public Action<long> OnCategoryClicked;

    private List<GameObject> _slots = new List<GameObject>();
    private List<AssistantGroupInfo> _groups = new List<AssistantGroupInfo>();

    public AssistantGroupInfo GroupInfo
    {
        get;
        private set;
    }

    public long CategoryId
    {
        get
        {
            return GroupInfo != null ? GroupInfo.internalId : 0;
        }
    }

    public int GetCount()
    {
        return _groups.Count;
    }

    /// <summary>
    /// Selects the group groupId of the type, or its first group when the type has none of that id.
    /// </summary>
    public void Show(long typeId, long groupId)
    {
        Hide();
        gameObject.SetActive(true);
        _categoryTemplate.gameObject.SetActive(false);

        _groups = ConfigManager.inst.DB_AssistantGroup.GetByType(typeId);
        AssistantGroupInfo selected = null;
        foreach (AssistantGroupInfo info in _groups)
        {
            GameObject go = NGUITools.AddChild(_grid.gameObject, _categoryTemplate.gameObject);
            go.SetActive(true);
            go.GetComponent<UILabel>().text = Utils.XLAT(info.locKey);
            AssistantGroupInfo one = info;
            UIEventListener.Get(go).onClick = x => Select(one);
            _slots.Add(go);
            if (info.internalId == groupId)
            {
                selected = info;
            }
        }
        _grid.Reposition();

        if (selected == null && _groups.Count > 0)
        {
            selected = _groups[0];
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
        _groups = new List<AssistantGroupInfo>();
        GroupInfo = null;
    }

    private void Select(AssistantGroupInfo info)
    {
        GroupInfo = info;
        if (OnCategoryClicked != null)
        {
            OnCategoryClicked(info.internalId);
        }
    }
}
