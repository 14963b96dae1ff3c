/*
 * Lets the player speed up a moving march with items from one of two tabs, and shows the march's
 * state, progress and remaining time. OnShow looks up the march data and its controller and
 * restores the stored tab and scroll offset. It also subscribes to item data changes so rows
 * refresh their counts in place, and OnHide saves the scroll offset and unbinds everything. Row
 * use requests go through OnUse, which first requires the march to be in one of four moving states
 * and then uses an owned item or buys and uses one. A successful generic speed-up plays a sound
 * and redraws the march status through Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class Alliance1v1SpeedUpPopup : UI.Popup
{
    public class Parameter : UI.Popup.PopupParameter
    {
        public long MarchID;
    }

    /// <summary>
    /// Keys for the selected tab index and the vertical scroll offset, both stored per user id.
    /// </summary>
    private const string AVA_SPEEDUP_PREF = "AVA_SPEEDUP_PREF";
    private const string AVA_SPEEDUP_SCROLL_PREF = "AVA_SPEEDUP_SCROLL_PREF";

    public UIProgressBar m_Progress;
    public UILabel m_Status;
    public UILabel m_Timer;
    public UIButtonBar ButtonBar;
    public Alliance1v1RecallComponent PrefabComponent;
    public UIGrid Grid;
    public UIScrollView ScrollView;

    private March.March _marchControler;
    private MarchData _marchData;

    private List<Alliance1v1RecallComponent> _componentList = new List<Alliance1v1RecallComponent>();
    private GameObjectPool _poolComponent = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter parameter = orgParam as Parameter;
        _marchData = DBManager.inst.DB_March.Get(parameter.MarchID);
        // The controller is looked up by the stored march's id, so the march must already be in
        // the march system's table.
        _marchControler = GameEngine.Instance.marchSystem.marches[_marchData.marchId];

        PrefabComponent.gameObject.SetActive(false);
        _poolComponent.Initialize(PrefabComponent.gameObject, Grid.gameObject);

        // The handler is bound before the stored tab is selected, so the selection can build the
        // rows.
        ButtonBar.OnSelectedHandler = OnButtonBarSelected;
        int index = PlayerPrefsEx.GetIntByUid(AVA_SPEEDUP_PREF);
        ButtonBar.SelectedIndex = index;

        // The scroll offset is restored after the tab selection, because that handler resets the
        // scroll position.
        float offset = PlayerPrefsEx.GetFloatByUid(AVA_SPEEDUP_SCROLL_PREF);
        if (!Mathf.Approximately(offset, 0f))
        {
            ScrollView.MoveRelative(Vector3.down * offset);
        }

        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        DBManager.inst.DB_Item.onDataRemoved += OnItemDataRemoved;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        // The panel's vertical clip offset is saved so OnShow can move back to it.
        float offset = ScrollView.panel.clipOffset.y;
        PlayerPrefsEx.SetFloatByUid(AVA_SPEEDUP_SCROLL_PREF, offset);
        ScrollView.onDragFinished = null;

        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        DBManager.inst.DB_Item.onDataRemoved -= OnItemDataRemoved;

        ButtonBar.OnSelectedHandler = null;

        // Rows are unbound here but stay in the list until the next tab rebuild returns them to
        // the pool.
        for (int i = 0; i < _componentList.Count; i++)
        {
            Alliance1v1RecallComponent component = _componentList[i];
            component.Dispose();
        }
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    /// <summary>
    /// Any item change or removal refreshes every row in place instead of rebuilding the list.
    /// </summary>
    private void OnItemDataChanged(long itemId)
    {
        Refresh();
    }

    private void OnItemDataRemoved(long itemId)
    {
        Refresh();
    }

    private void OnButtonBarSelected(int index)
    {
        UpdateUI(index);

        ScrollView.ResetPosition();

        PlayerPrefsEx.SetIntByUid(AVA_SPEEDUP_PREF, index);
    }

    private void UpdateUI(int index)
    {
        for (int i = 0; i < _componentList.Count; i++)
        {
            _poolComponent.Release(_componentList[i].gameObject);
        }
        _componentList.Clear();

        List<ItemStaticInfo> itemList = new List<ItemStaticInfo>();
        List<ItemStaticInfo> _list = null;
        // Tab 0 gathers the alliance 1v1 speed items followed by their permanent kind, and other
        // indexes gather the generic speed items. Items whose shop entry is marked not on sale are
        // skipped, and items with no shop entry are kept.
        if (index == 0)
        {
            _list = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.alliance_1v1_marchspeed);
            itemList.AddRange(_list);
            _list = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.alliance_1v1_marchspeed_permanent);
            itemList.AddRange(_list);
        }
        else
        {
            _list = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.marchspeed);
            itemList.AddRange(_list);
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            ItemStaticInfo item = itemList[i];
            ShopStaticInfo shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(item.internalId);
            if (shopInfo != null && !shopInfo.IsSell)
            {
                continue;
            }
            Alliance1v1RecallComponent component = _poolComponent.AddChild(Grid.gameObject).GetComponent<Alliance1v1RecallComponent>();
            component.Initialize();
            component.SetData(item.internalId, OnUse);
            component.gameObject.SetActive(true);

            _componentList.Add(component);
        }

        Grid.Reposition();
    }

    private void Refresh()
    {
        for (int i = 0; i < _componentList.Count; i++)
        {
            _componentList[i].Refresh();
        }
    }

    private void OnUse(long itemID)
    {
        // The bit test passes if the state has any one of the four moving flags; otherwise the
        // popup closes and nothing is used.
        if (_marchData == null || (_marchData.state & (MarchData.MarchState.MOVING_BACK | MarchData.MarchState.MOVING_POST_RALLY | MarchData.MarchState.MOVING_NEWSYSTEM | MarchData.MarchState.MOVING_BACK_NEWSYSTEM)) == 0)
        {
            OnClosePressed();
            return;
        }
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemID);
        switch (item.Type)
        {
            case ItemBag.ItemType.marchspeed:
                {
                    long itemNum = ItemBag.Instance.GetItemCount(item.internalId);
                    if (itemNum <= 0)
                    {
                        ShopStaticInfo shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(itemID);
                        if (shopInfo == null)
                            return;

                        // The price comes from the item bag by shop id and is compared with the
                        // host player's currency. Short funds show the not-enough-gold tip and
                        // close all popups.
                        int cost = ItemBag.Instance.GetShopItemPrice(shopInfo.ID);
                        if (cost > PlayerData.inst.hostPlayer.Currency)
                        {
                            OperationTrace.TraceClickGetMoreButton(this.name);
                            Utils.ShowNotEnoughGoldTip();

                            UIManager.inst.CloseAllPopup();

                            return;
                        }
                        else
                        {
                            // Buy-and-use carries the march id, the march owner's uid from the
                            // march table, and the pvp march type.
                            Hashtable extra = new Hashtable();
                            extra.Add("march_id", _marchData.marchId);
                            extra.Add("march_owner_uid", DBManager.inst.DB_March.Get(_marchData.marchId).ownerUid);
                            extra.Add("march_type", "pvp");

                            ItemBag.Instance.BuyAndUseShopItem(shopInfo.ID, extra, OnUseCallback);
                        }
                    }
                    else
                    {
                        Hashtable extra = new Hashtable();
                        extra.Add("march_id", _marchData.marchId);
                        extra.Add("march_owner_uid", DBManager.inst.DB_March.Get(_marchData.marchId).ownerUid);
                        extra.Add("march_type", "pvp");

                        // The moving-state check is repeated just before an owned item is used.
                        if (_marchData == null || (_marchData.state & (MarchData.MarchState.MOVING_BACK | MarchData.MarchState.MOVING_POST_RALLY | MarchData.MarchState.MOVING_NEWSYSTEM | MarchData.MarchState.MOVING_BACK_NEWSYSTEM)) == 0)
                        {
                            OnClosePressed();
                            return;
                        }
                        ItemBag.Instance.UseItem(itemID, 1, extra, OnUseCallback);
                    }
                }
                break;
            case ItemBag.ItemType.alliance_1v1_marchspeed:
            case ItemBag.ItemType.alliance_1v1_marchspeed_permanent:
                {
                    // Alliance 1v1 speed items send only the march id, and the top dialog closes
                    // when the request returns.
                    Hashtable extra = new Hashtable();
                    extra["march_id"] = _marchData.marchId;
                    ItemBag.Instance.UseItem(item.internalId, 1, extra, UseCallBack);
                }
                break;
        }
    }

    private void OnUseCallback(bool ret, object data)
    {
        if (ret)
        {
            // Any exception while playing the sound or redrawing is caught and logged as a warning
            // rather than passed on.
            try
            {
                AudioManager.Instance.PlaySound("sfx_march_speed_up", false);
                Update();
            }
            catch
            {
                D.Warn("[MarchSpeedUpPopup]OnUseCallback: popup has been closed.");
            }
        }
    }

    private void Update()
    {
        // Closes the popup when the march is missing, done, in none of the moving states, or at or
        // past its end time.
        if (_marchData == null || _marchData.state == MarchData.MarchState.done || (_marchData.state & (MarchData.MarchState.MOVING_POST_RALLY | MarchData.MarchState.MOVING_NEWSYSTEM | MarchData.MarchState.MOVING_BACK | MarchData.MarchState.MOVING_BACK_NEWSYSTEM)) == 0 || _marchData.endTime - NetServerTime.inst.ServerTimestamp <= 0)
        {
            OnClosePressed();
            return;
        }

        if (_marchData != null)
        {
            m_Status.text = _marchData.loc_marchState;
            long leftTime = _marchData.endTime - NetServerTime.inst.ServerTimestamp;
            long fullTime = _marchData.endTime - _marchData.startTime;
            // Progress is the elapsed share, e.g. start 100, end 160 and now 130 give 30 left of
            // 60, so the value is 0.5.
            m_Progress.value = 1f - leftTime * 1f / fullTime;
            m_Timer.text = Utils.FormatTime(leftTime, false, false, true);
        }

        // After redrawing, the tile camera is aimed at the march, and the map's current tile is
        // taken from the camera position.
        UIManager.inst.tileCamera.SetTargetLookPosition(_marchData.CurrentPosition);
        Vector3 pos = UIManager.inst.tileCamera.transform.position;
        PVPSystem.Instance.Map.CurrentKXY = _marchData.MapData.ConvertWorldPositionToTileKXY(pos);
    }

    private void UseCallBack(bool success, object result)
    {
        UIManager.inst.CloseDlg();
    }
}
;
