/*
 * Popup listing the ways to obtain one decoration group. OnShow reads the group's internalId from
 * its Parameter, fetches that group's source entries from config and builds a pooled row for each
 * entry with is_visible equal to 1. Each row gets this popup's ID so its button can close the
 * popup. OnHide clears every row and returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class AllianceDecorationSourcePopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public long internalId;
    }
    public GameObject _scrollviewItem;
    public UIScrollView _scrollview;
    public UIGrid grid;

    private GameObjectPool _itemPool = new GameObjectPool();
    private List<AllianceDecorationSourceItem> _itemList = new List<AllianceDecorationSourceItem>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _scrollviewItem.SetActive(false);
        // The popup must be opened with this Parameter type; for any other type the cast yields
        // null.
        Parameter tmpParam = orgParam as Parameter;
        long internalId = tmpParam.internalId;
        List<AllianceDisplayMainInfo> sourceInfoList = ConfigManager.inst.DB_AllianceDisplayMain.GetGroupItem(internalId);
        UpdateUI(sourceInfoList);
    }

    private void UpdateUI(List<AllianceDisplayMainInfo> sourceInfoList)
    {
        for (int i = 0; i < sourceInfoList.Count; i++)
        {
            // Entries with any other is_visible value get no row.
            if (sourceInfoList[i].is_visible == 1)
            {
                _itemList.Add(GenerateSlot(sourceInfoList[i]));
            }
        }
        Reposition();
    }

    private AllianceDecorationSourceItem GenerateSlot(AllianceDisplayMainInfo groupInfo)
    {
        _itemPool.Initialize(_scrollviewItem, _scrollviewItem.transform.parent.gameObject);
        GameObject go = _itemPool.AddChild(grid.gameObject);
        go.SetActive(true);
        AllianceDecorationSourceItem mItem = go.GetComponent<AllianceDecorationSourceItem>();
        mItem.SetData(groupInfo, ID);
        return mItem;
    }

    private void Reposition()
    {
        grid.repositionNow = true;
        grid.Reposition();
        _scrollview.ResetPosition();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Rows collect in _itemList while the popup is shown; clearing both the list and the pool
        // here lets the next show start empty.
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].ClearData();
            GameObject go = _itemList[i].gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemPool.Clear();
        _itemList.Clear();
    }

    public void OnCloseBtnClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
