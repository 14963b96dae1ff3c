/*
 * Lists the items that can be bought for one castle display group in a scrolling grid. OnShow
 * takes the group from its Parameter. UpdateUI then rebuilds the list: it returns the old slots to
 * the pool, creates one BuildingDecorationItemBuySlot for each main info of the group, and lays
 * the grid out again. OnHide releases the slots, so their item data subscriptions end while the
 * dialog is hidden.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class BuildingDecorationItemBuyDlg : Dialog
{
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;

    private CastleDisplayGroupInfo _groupInfo;

    private Dictionary<long, BuildingDecorationItemBuySlot> _itemDict = new Dictionary<long, BuildingDecorationItemBuySlot>();
    private GameObjectPool _itemPool = new GameObjectPool();
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The prefab stays in the hierarchy as a hidden template, and every slot is a copy made
        // through the pool.
        _itemPrefab.SetActive(false);
        Parameter param = orgParam as Parameter;
        // If the parameter is missing or of another type, the group from the previous showing is
        // kept and shown again.
        if (param != null)
        {
            _groupInfo = param.groupInfo;
        }
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();
    }

    private void ClearData()
    {
        foreach (KeyValuePair<long, BuildingDecorationItemBuySlot> pair in _itemDict)
        {
            // Each slot unsubscribes from item data events before its object is hidden and handed
            // back to the pool.
            pair.Value.ClearData();
            var obj = pair.Value.gameObject;
            obj.SetActive(false);
            _itemPool.Release(obj);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    private BuildingDecorationItemBuySlot GenerateSlot(CastleDisplayMainInfo mainInfo)
    {
        // The pool is initialised on every call with the template and the template's parent. The
        // copy is then added under the grid, so UIGrid positions it on the next Reposition.
        _itemPool.Initialize(_itemPrefab, _itemPrefab.transform.parent.gameObject);
        GameObject go = _itemPool.AddChild(_grid.gameObject);
        go.SetActive(true);
        BuildingDecorationItemBuySlot slot = go.GetComponent<BuildingDecorationItemBuySlot>();
        slot.SetData(mainInfo);
        return slot;
    }

    private void UpdateUI()
    {
        ClearData();
        if (_groupInfo != null)
        {
            _labelTitle.text = _groupInfo.LocName;
            List<CastleDisplayMainInfo> items = ConfigManager.inst.DB_CastleDisplayMain.GetInfoListByGroupId(_groupInfo.internalId);
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var slot = GenerateSlot(items[i]);
                    // Keys are list indexes, so a group with 3 items gives keys 0, 1 and 2.
                    _itemDict.Add(i, slot);
                }
            }
        }
        Reposition();
    }

    public class Parameter : Dialog.DialogParameter
    {
        public CastleDisplayGroupInfo groupInfo;
    }
}
