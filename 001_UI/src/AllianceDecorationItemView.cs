/*
 * Builds the scrollable list of alliance decoration slots and keeps one of them selected. Key 0 is
 * always the default decoration with no group info, followed by one slot per configured display
 * group at keys 1, 2 and so on, in config list order. Slots are taken from a GameObjectPool built
 * on a hidden template. Clicking a slot updates the detail view and passes the click on through
 * OnCastleGroupClicked to the owning dialog.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

public class AllianceDecorationItemView : MonoBehaviour
{
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private AllianceDecorationDetailView _detailView;

    /// <summary>
    /// Raised on each slot selection with the group looked up for that slot and the slot's key in
    /// _itemDict.
    /// </summary>
    public System.Action<AllianceDisplayGroupInfo, int> OnCastleGroupClicked;

    /// <summary>
    /// Slots keyed by index: 0 for the default, i + 1 for the i-th configured group.
    /// </summary>
    private Dictionary<long, AllianceDecorationSlot> _itemDict = new Dictionary<long, AllianceDecorationSlot>();
    private GameObjectPool _itemPool = new GameObjectPool();
    /// <summary>
    /// Group of the last selected slot; DataRefreshUi checks it to decide whether the detail view
    /// shows anything.
    /// </summary>
    private AllianceDisplayGroupInfo _defaultGroupInfo;

    /// <summary>
    /// Key of the last clicked slot; it is kept across Hide and Show, so reopening the list selects
    /// the same slot again. Holds -1 until something is clicked.
    /// </summary>
    int _curSelecteIndex = -1;
    /// <summary>
    /// 城堡装饰：显示
    /// </summary>
    public void Show()
    {
        ClearData();
        _itemPrefab.SetActive(false);
        UpdateUI();
        AddEventHandler();
    }

    /// <summary>
    /// 城堡装饰：刷新UI
    /// </summary>
    /// <param name="data"></param>
    public void DataRefreshUi(AllianceDecorationData data)
    {
        var it = _itemDict.Values.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current != null)
            {
                it.Current.Refresh();
            }
        }
        // With no selected group, for example before any click, the detail view is cleared instead
        // of following the changed record.
        if (_defaultGroupInfo == null)
        {
            _detailView.SetData(null);
            return;
        } 
        // The detail view shows the group named by the changed record's DisplayId, which can
        // differ from the highlighted slot.
        AllianceDisplayGroupInfo mNewDecorationInfo = ConfigManager.inst.DB_AllianceDisplayGroup.Get(data.DisplayId);
        _detailView.SetData(mNewDecorationInfo);
    }

    /// <summary>
    /// 城堡装饰：隐藏
    /// </summary>
    public void Hide()
    {
        ClearData();
        RemoveEventHandler();
    }

    private void ShowDefaultPickedItem()
    {
        // Order of choice: the last clicked slot first, then the default slot when no decoration
        // record is active, then the first slot found whose group is active; if none of these
        // matches, nothing is selected.
        if (_curSelecteIndex != -1)
        {
            _itemDict[_curSelecteIndex].OnSlotClick();
            return;
        }
        if (AllianceDecorationPayload.Instance.IsDefaultDecorationActive())
        {
            if (_itemDict.ContainsKey(0))
            {
                _itemDict[0].OnSlotClick();
            }
        }
        else
        {
            var it = _itemDict.GetEnumerator();
            while (it.MoveNext())
            {
                AllianceDecorationSlot mSlot = it.Current.Value;
                if (mSlot.CurGroupInfo != null)
                {
                    if (AllianceDecorationPayload.Instance.IsDecorationActive(mSlot.CurGroupInfo.internalId))
                    {
                        mSlot.OnSlotClick();
                        return;
                    }
                }
            }
        }
    }

    private void UpdateUI()
    {
        ClearData();
        // The default slot is always added first at key 0, so the selection logic can fall back on
        // it.
        AllianceDecorationSlot mDefaultSlot = GenerateSlot(null, 0);
        _itemDict.Add(0, mDefaultSlot);

        List<AllianceDisplayGroupInfo> allianceDisplayGroups = ConfigManager.inst.DB_AllianceDisplayGroup.GetInfoList();
        if (allianceDisplayGroups != null)
        {
            for (int i = 0; i < allianceDisplayGroups.Count; i++)
            {
                AllianceDecorationSlot mSlot = GenerateSlot(allianceDisplayGroups[i], i + 1);
                _itemDict.Add(i+1, mSlot);
            }
        }
        Reposition();
        ShowDefaultPickedItem();
    }

    private void ClearData()
    {
        var it = _itemDict.GetEnumerator();
        while (it.MoveNext())
        {
            AllianceDecorationSlot mSlot = it.Current.Value;
            // Each slot drops its timer subscription and preview model before its object returns
            // to the pool, and its click handler is removed so a reused object is not wired twice.
            mSlot.ClearData();
            mSlot.OnGroupItemClick -= OnGroupItemClick;
            GameObject go = mSlot.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
        _detailView.ClearData();
    }

    private void Reposition()
    {
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    private AllianceDecorationSlot GenerateSlot(AllianceDisplayGroupInfo groupInfo, int index)
    {
        _itemPool.Initialize(_itemPrefab, _itemPrefab.transform.parent.gameObject);
        // Children are added under the grid so the UIGrid lays them out in Reposition.
        GameObject go = _itemPool.AddChild(_grid.gameObject);
        go.SetActive(true);
        AllianceDecorationSlot mSlot = go.GetComponent<AllianceDecorationSlot>();
        mSlot.SetData(groupInfo, index);
        mSlot.OnGroupItemClick += OnGroupItemClick;
        return mSlot;
    }

    private void OnGroupItemClick(long internalId, int index)
    {
        // index is the slot's own key in _itemDict, so storing it lets ShowDefaultPickedItem click
        // the same slot later.
        _curSelecteIndex = index;
        AllianceDisplayGroupInfo groupInfo = ConfigManager.inst.DB_AllianceDisplayGroup.Get(internalId);
        _detailView.SetData(groupInfo);

        _defaultGroupInfo = groupInfo;
        if (OnCastleGroupClicked != null)
        {
            OnCastleGroupClicked(_defaultGroupInfo, index);
        }
    }

    private void AddEventHandler()
    {
  
    }

    private void RemoveEventHandler()
    {
     
    }

}
