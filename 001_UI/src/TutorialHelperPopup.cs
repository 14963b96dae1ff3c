/*
 * A popup that browses help content in three levels: top tabs, a right-hand category list and a
 * middle content view. On show it asks the payload singleton for server data, copies the saved
 * selection into _cacheData, hides every view and subscribes to events. Each payload data update
 * reopens the tab view at the cached type. A tab click fills the categories, and a category click
 * fills the content. On hide it unsubscribes and writes the current selection back to the payload
 * cache.
 */
using UnityEngine;
using UI;

public class TutorialHelperPopup : Popup
{
    [SerializeField] private TutorialHelperTabView _topTabView;
    [SerializeField] private TutorialHelperContentView _midContentView;
    [SerializeField] private TutorialHelperCategoryView _rightCategoryView;
    [SerializeField] private GameObject _objDivisionLine;

    private TutorialHelperPayload.TutorialHelperPopupCacheData _cacheData;
    /// <summary>
    /// Set on every show so that only the first category click afterwards restores the cached
    /// scroll position and expanded list.
    /// </summary>
    private bool _shouldSetLocation = false;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _shouldSetLocation = true;

        TutorialHelperPayload.Instance.RequestServerData();
        TutorialHelperPayload.Instance.GetHelperPopupCacheData(ref _cacheData);

        ClearData();
        AddEventHandler();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        RemoveEventHandler();

        // With no selected tab type nothing is written, so the previously cached selection stays.
        if (_topTabView != null && _topTabView.TypeInfo != null)
        {
            TutorialHelperPayload.Instance.CacheHelperPopupCacheData(
                new TutorialHelperPayload.TutorialHelperPopupCacheData(_topTabView.TypeInfo.internalId,
                    _rightCategoryView.CategoryId, 0L, _midContentView.MidScrollViewPositionY,
                    _midContentView.GetExpandedSortListStr()));
        }

        // The views are read for the cache above before they are hidden here.
        ClearData();
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    private void AddEventHandler()
    {
        _topTabView.OnTabSlotClicked += OnTabSlotClicked;
        _rightCategoryView.OnCategoryClicked += OnCategoryClicked;

        TutorialHelperPayload.Instance.OnDataUpdated += OnDataUpdated;
    }

    private void RemoveEventHandler()
    {
        _topTabView.OnTabSlotClicked -= OnTabSlotClicked;
        _rightCategoryView.OnCategoryClicked -= OnCategoryClicked;

        TutorialHelperPayload.Instance.OnDataUpdated -= OnDataUpdated;
    }

    private void OnDataUpdated()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        _topTabView.Show(_cacheData.typeId);
    }

    private void ClearData()
    {
        _topTabView.Hide();
        _rightCategoryView.Hide();
        _midContentView.Hide();
    }

    private void OnTabSlotClicked(AssistantTypeInfo typeInfo)
    {
        _midContentView.Hide();
        _rightCategoryView.Show(typeInfo.internalId, _cacheData.groupId);
        // The division line is visible only when the chosen tab has at least one category.
        _objDivisionLine.SetActive(_rightCategoryView.GetCount() > 0);
        OperationTrace.TraceClick(ClickArea.TutorialHelper + "TopTab",
            Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp,
                     "top_tab", typeInfo.locKey));
    }

    private void OnCategoryClicked(long groupId)
    {
        // The cached scroll Y is used only on the first click after showing and only for the
        // cached group. Clicking any other group, or clicking a second time, starts at 0. The
        // second argument is true when the category list is empty.
        _midContentView.Show(groupId, _rightCategoryView.GetCount() <= 0,
            groupId == _cacheData.groupId && _shouldSetLocation ? _cacheData.midScrollViewPositionY : 0f,
            _shouldSetLocation ? _cacheData.expandedSortStr : string.Empty);

        _shouldSetLocation = false;

        if (_topTabView.TypeInfo != null && _rightCategoryView.GroupInfo != null)
        {
            OperationTrace.TraceClick(ClickArea.TutorialHelper + "RightTab",
                Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp,
                    "top_tab", _topTabView.TypeInfo.locKey,
                    "right_tab", _rightCategoryView.GroupInfo.locKey));
        }

        // Stores the current tab and group in the payload even when either is null.
        TutorialHelperPayload.Instance.clickCacheData.typeInfo = _topTabView.TypeInfo;
        TutorialHelperPayload.Instance.clickCacheData.groupInfo = _rightCategoryView.GroupInfo;
    }
}
