/*
 * Drives the wish screen for one layer. OnOpen loads the layer config, its reward list and the
 * cost item from the current group info, subscribes to wish, reset and item-change events, then
 * draws the view. OnClose removes the same three handlers. Every refresh re-reads the layer's data
 * from the DB and passes it to the view along with the config. The wish buttons check the bag
 * against the cost before calling the manager, and the manager's responses redraw the view and
 * open the success dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;

public class FortuneHeraldWishMainDialog : Dialog
{
    public FortuneHeraldWishMainView mainView;
    /// <summary>
    /// viewType selects whether the view shows the wish buttons or the preview layout.
    /// </summary>
    public class OpenParameter : Dialog.DialogParameter
    {
        public long layerInternalId;
        public WishViewType viewType;
    }

    private FortuneHeraldLayerInfo _layerInfo;
    private List<FortuneHeraldRewardsInfo> _rewardsInfoList;

    private WishViewType _viewType;
    private ItemStaticInfo _consumeItem;

    /// <summary>
    /// Data from the latest refresh; the history popup receives this same object.
    /// </summary>
    private FortuneHeraldData _fortuneHeraldData;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        OpenParameter param = orgParam as OpenParameter;

        _layerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetData(param.layerInternalId);
        _rewardsInfoList = ConfigManager.inst.DB_FortuneHeraldRewards.GetRewardsInfoListByLayerId(param.layerInternalId);
        _viewType = param.viewType;
        FortuneHeraldGroupInfo info = DBManager.inst.DB_FortuneHerald.GroupInfo;

        // Without group info _consumeItem stays null, so the view returns without drawing and item
        // changes are ignored.
        if (info != null)
        {
            _consumeItem = ConfigManager.inst.DB_Items.GetItem(info.costItem);
        }

        // The handlers sit on the shared manager and outlive this dialog unless OnClose removes
        // them.
        FortuneHeraldManager.Instance.OnResponseWish += OnResponseWish;
        FortuneHeraldManager.Instance.OnResponseReset += OnResponseReset;

        DBManager.inst.DB_Item.onDataChanged += OnItemChanged;

        NGUITools.SetActive(gameObject, true);

        RefreshView();

        base.OnOpen(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        FortuneHeraldManager.Instance.OnResponseWish -= OnResponseWish;
        FortuneHeraldManager.Instance.OnResponseReset -= OnResponseReset;
        DBManager.inst.DB_Item.onDataChanged -= OnItemChanged;

        base.OnClose(orgParam);
    }

    private void RefreshView()
    {
        // Re-read by layer internal id on every refresh, so the view always gets the DB's current
        // counts.
        _fortuneHeraldData = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(_layerInfo.internalId);
        mainView.SetData(_consumeItem, _layerInfo, _rewardsInfoList,_fortuneHeraldData, _viewType);

    }

    private void OnResponseWish(long layerInternalId, long times,List<long> rewardInternalidList,bool isAutoRest)
    {
        // A response can arrive while the dialog is hidden; it is activated just for the redraw
        // and then put back to its previous active state.
        bool isActive = base.gameObject.activeSelf;
        NGUITools.SetActive(gameObject, true);
        RefreshView();
        NGUITools.SetActive(gameObject, isActive);

        // The success dialog opens only if it is not already open; a later response while it is
        // open only refreshes this view, and the auto-reset toast is skipped as well.
        if (null == UIManager.inst.GetDlg<FortuneHeraldWishSuccessMainDialog>("FortuneHerald/FortuneHeraldWishSuccessMainDialog"))
        {
            FortuneHeraldWishSuccessMainDialog.OpenParameter parameter = new FortuneHeraldWishSuccessMainDialog.OpenParameter();
            parameter.layerInternalId = layerInternalId;
            parameter.rewardInternalIdList = rewardInternalidList;
            parameter.isAutoReset = isAutoRest;
            UIManager.inst.OpenDlg("FortuneHerald/FortuneHeraldWishSuccessMainDialog", parameter, true, true, true);

            if (isAutoRest)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_reward_reset_complete"));
            }
        }

    }

    /// <summary>
    /// The reset value is not examined; any successful reply shows the toast and redraws.
    /// </summary>
    private void OnResponseReset(long layerInternalId, long reset)
    {
        UIManager.inst.toast.Show(Utils.XLAT("toast_reward_reset_complete"));
        RefreshView();
    }

    private void OnItemChanged(long itemInternalId)
    {
        // Only the draw cost item triggers a refresh; nothing happens while _consumeItem is null.
        if (_consumeItem != null && itemInternalId == _consumeItem.internalId)
        {
            // Redraws so the bag count and cost colors follow changes to the cost item.
            RefreshView();
        }
    }

    #region 点击回调
    public void OnClickGetMoreBtn()
    {
        UIManager.inst.OpenPopup("FortuneHerald/SecretTerritoryAcquirePropsPopup",null);
        OperationTrace.TraceClick(ClickArea.FortuneHerald + "GetMore", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
    }

    public void OnClickIndroduceBtn()
    {
        Utils.OpenGeneralPlotPopup("event_alliance_fight_story_title", "event_herald_fortune_story_description", "Texture/GUI_Textures/secret_territory_banner");
    }

    /// <summary>
    /// The reset request goes out only if the player confirms with the first button.
    /// </summary>
    public void OnClickRestBtn()
    {
        Utils.MessageBoxWith2Buttons("event_herald_fortune_reset_title", "toast_rewards_reset_confirm", "id_uppercase_okay", "id_uppercase_cancel", () =>
        {
            FortuneHeraldManager.Instance.SendRequestRest(_layerInfo.internalId);
        }, null, MessageBoxWith2Buttons.Style.BlueRed);
    }

    public void OnClickHistory()
    {
        FortuneHeraldWishHistoryPopup.OpenParameter parameter = new FortuneHeraldWishHistoryPopup.OpenParameter();
        // Passes the data from the last refresh, so the history matches what the view shows.
        parameter.fortuneHeraldData = _fortuneHeraldData;
        UIManager.inst.OpenPopup("FortuneHerald/FortuneHeraldWishHistoryPopup", parameter);
    }

    public void OnClickWishOneBtn()
    {
        // One wish needs costItemValue items; with a cost of 5 and 4 in the bag, the insufficient
        // box opens, and its button opens the IAP dialog for this item.
        if (ItemBag.Instance.GetItemCount(_consumeItem.internalId) < _layerInfo.costItemValue)
        {
            Utils.MessageBoxWith1Buttons("id_uppercase_insufficient_items", "event_herald_fortune_item_not_enough", "id_uppercase_get_more", () =>
            {
                IAPSpecialMainDialog.OpenParameter parameter = new IAPSpecialMainDialog.OpenParameter();
                parameter.tittle = Utils.XLAT("event_herald_fortune_buy_crystal_title");
                parameter.itemInternalId = _consumeItem.internalId;
                parameter.type = new List<string>();
                parameter.type.Add("fortune_herald");

                UIManager.inst.OpenDlg("IAP/IAPSpecialMainDialog", parameter, true, true, true);
            });

            return;
        }

        FortuneHeraldManager.Instance.SendRequestWish(_layerInfo.internalId, 1);
        OperationTrace.TraceClick(ClickArea.FortuneHerald + "WishOnceClick", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
    }

    public void OnClickWishTenBtn()
    {
        long remainCount = _fortuneHeraldData.amount;
        // Capped at the remaining amount: amount 7 gives wishCount 7 and a required count of 7 ×
        // costItemValue; amount 15 gives 10.
        long wishCount = remainCount >= FortuneHeraldManager.WISH_TIMES ? FortuneHeraldManager.WISH_TIMES : remainCount;

        if (ItemBag.Instance.GetItemCount(_consumeItem.internalId) < _layerInfo.costItemValue * wishCount)
        {
            Utils.MessageBoxWith1Buttons("id_uppercase_insufficient_items", "event_herald_fortune_item_not_enough", "id_uppercase_get_more", () =>
             {
                 IAPSpecialMainDialog.OpenParameter parameter = new IAPSpecialMainDialog.OpenParameter();
                 parameter.tittle = Utils.XLAT("event_herald_fortune_buy_crystal_title");
                 parameter.itemInternalId = _consumeItem.internalId;
                 parameter.type = new List<string>();
                 parameter.type.Add("fortune_herald");

                 UIManager.inst.OpenDlg("IAP/IAPSpecialMainDialog", parameter, true, true, true);
             });

            return;
        }
        FortuneHeraldManager.Instance.SendRequestWish(_layerInfo.internalId, wishCount);
        OperationTrace.TraceClick(ClickArea.FortuneHerald + "WishTenTimesClick", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
    }
    #endregion
}
