using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial helper's middle list: under each sort row of the group, its entries
/// (TutorialHelperContentSubSlot) whose guide applies now. A sort row of one entry always shows
/// it; one of several shows them while expanded (a touch on the row toggles it).
/// </summary>
public class TutorialHelperContentView : MonoBehaviour
{
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UITable _table;
    [SerializeField] private UILabel _sortTemplate;
    [SerializeField] private TutorialHelperContentSubSlot _slotTemplate;
    [SerializeField] private GameObject _objWideBackground;

    private List<GameObject> _items = new List<GameObject>();
    private List<long> _expandedSorts = new List<long>();
    private long _groupId;
    private bool _wide;

    public float MidScrollViewPositionY
    {
        get
        {
            return _scrollView.transform.localPosition.y;
        }
    }

    /// <summary>
    /// The expanded sort rows' ids, e.g. "3,5".
    /// </summary>
    public string GetExpandedSortListStr()
    {
        return string.Join(",", _expandedSorts);
    }

    /// <summary>
    /// wide: no right tabs, the list takes their room too; positionY: where the list was scrolled
    /// to (0 for the top); expandedSortStr: the rows to expand, as GetExpandedSortListStr gives them.
    /// </summary>
    public void Show(long groupId, bool wide, float positionY, string expandedSortStr)
    {
        _expandedSorts.Clear();
        if (!string.IsNullOrEmpty(expandedSortStr))
        {
            foreach (string one in expandedSortStr.Split(','))
            {
                long sortId;
                if (long.TryParse(one, out sortId))
                {
                    _expandedSorts.Add(sortId);
                }
            }
        }
        _groupId = groupId;
        _wide = wide;
        Build();

        _scrollView.ResetPosition();
        if (positionY != 0f)
        {
            _scrollView.MoveRelative(new Vector3(0f, positionY - _scrollView.transform.localPosition.y, 0f));
        }
    }

    public void Hide()
    {
        foreach (GameObject go in _items)
        {
            TutorialHelperContentSubSlot slot = go.GetComponent<TutorialHelperContentSubSlot>();
            if (slot != null)
            {
                slot.ClearData();
            }
            NGUITools.Destroy(go);
        }
        _items.Clear();
    }

    private void Build()
    {
        Hide();
        gameObject.SetActive(true);
        _sortTemplate.gameObject.SetActive(false);
        _slotTemplate.gameObject.SetActive(false);
        NGUITools.SetActive(_objWideBackground, _wide);

        foreach (AssistantSortInfo sort in ConfigManager.inst.DB_AssistantSort.GetByGroup(_groupId))
        {
            List<AssistantMainInfo> mains = ConfigManager.inst.DB_AssistantMain.GetBySort(sort.internalId).FindAll(IsGuideShow);
            if (mains.Count == 0)
            {
                continue;
            }

            GameObject header = NGUITools.AddChild(_table.gameObject, _sortTemplate.gameObject);
            header.SetActive(true);
            header.GetComponent<UILabel>().text = Utils.XLAT(sort.locKey);
            long sortId = sort.internalId;
            UIEventListener.Get(header).onClick = x => ToggleSort(sortId);
            _items.Add(header);

            bool onlyOne = mains.Count == 1;
            if (!onlyOne && !_expandedSorts.Contains(sortId))
            {
                continue;
            }
            foreach (AssistantMainInfo main in mains)
            {
                GameObject go = NGUITools.AddChild(_table.gameObject, _slotTemplate.gameObject);
                go.SetActive(true);
                go.GetComponent<TutorialHelperContentSubSlot>().SetData(main, sortId, onlyOne);
                _items.Add(go);
            }
        }
        _table.Reposition();
    }

    private void ToggleSort(long sortId)
    {
        if (!_expandedSorts.Remove(sortId))
        {
            _expandedSorts.Add(sortId);
        }
        Build();
    }

    /// <summary>
    /// Purchase and collect entries show only when the place they lead to has something.
    /// </summary>
    private bool IsGuideShow(AssistantMainInfo mainInfo)
    {
        switch (mainInfo.gotoType)
        {
            case TutorialHelperPayload.GotoType.DAILY_IAP:
                return TutorialHelperPayload.Instance.HasDailyIapGuide(mainInfo);
            case TutorialHelperPayload.GotoType.IAP:
                return TutorialHelperPayload.Instance.HasAvaliablePackage(mainInfo);
            case TutorialHelperPayload.GotoType.RESOURCE_COLLECT:
                return TutorialHelperPayload.Instance.IsResourceCollectGuideShow();
        }
        return true;
    }
}
