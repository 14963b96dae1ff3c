/*
 * Lists recall items for a given march in one of two tabs and uses the chosen item on that march.
 * OnShow takes the march id, prepares a pool of row components and restores the last tab stored
 * for this user. Each tab change returns the old rows to the pool, builds new rows from the item
 * config and saves the tab index again. A row's use request lands in OnUse, which sends a use or
 * buy-and-use request carrying the march id, and the request's callback closes the dialog whether
 * or not it succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Alliance1v1RecallDialog : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public long MarchID;
    }

    /// <summary>
    /// Key under which the selected tab index is saved per user id.
    /// </summary>
    private const string AVA_RECALL_PREF = "AVA_RECALL_PREF";

    public UIButtonBar ButtonBar;
    public Alliance1v1RecallComponent PrefabComponent;
    public UIGrid Grid;
    public UIScrollView ScrollView;

    private long _marchID = 0;
    private List<Alliance1v1RecallComponent> _componentList = new List<Alliance1v1RecallComponent>();
    private GameObjectPool _poolComponent = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter parameter = orgParam as Parameter;
        _marchID = parameter.MarchID;

        // The prefab itself stays hidden, and the pool clones it under the grid.
        PrefabComponent.gameObject.SetActive(false);
        _poolComponent.Initialize(PrefabComponent.gameObject, Grid.gameObject);

        // The handler is bound before the stored index is selected, so that the selection can
        // build the list through it.
        ButtonBar.OnSelectedHandler = OnButtonBarSelected;
        int index = PlayerPrefsEx.GetIntByUid(AVA_RECALL_PREF);
        ButtonBar.SelectedIndex = index;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Rows are only unbound here, not released; they go back to the pool on the next tab
        // change.
        ButtonBar.OnSelectedHandler = null;

        for (int i = 0; i < _componentList.Count; i++)
        {
            Alliance1v1RecallComponent component = _componentList[i];
            component.Dispose();
        }
    }

    private void OnButtonBarSelected(int index)
    {
        for (int i = 0; i < _componentList.Count; i++)
        {
            _poolComponent.Release(_componentList[i].gameObject);
        }
        _componentList.Clear();

        List<ItemStaticInfo> itemList = new List<ItemStaticInfo>();
        List<ItemStaticInfo> _list = null;
        // Tab 0 gathers the alliance 1v1 recall items followed by their permanent kind, and any
        // other index gathers the generic recall items.
        if (index == 0)
        {
            _list = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.alliance_1v1_marchrecall);
            itemList.AddRange(_list);
            _list = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.alliance_1v1_marchrecall_permanent);
            itemList.AddRange(_list);
        }
        else
        {
            _list = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.marchrecall);
            itemList.AddRange(_list);
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            ItemStaticInfo item = itemList[i];
            ShopStaticInfo shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(item.internalId);
            // Items with no shop entry are still listed; only items whose shop entry is marked not
            // on sale are skipped.
            if (shopInfo != null && !shopInfo.IsSell)
            {
                continue;
            }
            Alliance1v1RecallComponent component = _poolComponent.AddChild(Grid.gameObject).GetComponent<Alliance1v1RecallComponent>();
            // Initialize runs again each time a pooled row is reused, and it only reassigns the
            // same click handlers.
            component.Initialize();
            component.SetData(item.internalId, OnUse);
            component.gameObject.SetActive(true);

            _componentList.Add(component);
        }

        Grid.Reposition();
        ScrollView.ResetPosition();

        PlayerPrefsEx.SetIntByUid(AVA_RECALL_PREF, index);
    }

    private void OnUse(long itemID)
    {
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemID);
        switch (item.Type)
        {
            case ItemBag.ItemType.marchrecall:
                long count = ItemBag.Instance.GetItemCount(item.internalId);
                // With none owned, the item is bought and used in one request through a fixed shop
                // key rather than the item's own id.
                if (count > 0)
                {
                    Hashtable extra = new Hashtable();
                    extra["march_id"] = _marchID;
                    ItemBag.Instance.UseItem(item.internalId, 1, extra, UseCallBack);
                }
                else
                {
                    Hashtable extra = new Hashtable();
                    extra.Add("march_id", _marchID);
                    ItemBag.Instance.BuyAndUseShopItem("shopitem_marchrecall", extra, UseCallBack);
                }
                break;

            case ItemBag.ItemType.alliance_1v1_marchrecall:
            case ItemBag.ItemType.alliance_1v1_marchrecall_permanent:
                {
                    Hashtable extra = new Hashtable();
                    extra["march_id"] = _marchID;
                    ItemBag.Instance.UseItem(item.internalId, 1, extra, UseCallBack);
                }
                break;
        }
    }

    private void UseCallBack(bool success, object result)
    {
        UIManager.inst.CloseDlg();
    }
}
;
