/*
 * Dialog that shows a wish result and lets the player wish again. OnOpen reads the layer, reward
 * list and auto-reset flag from its OpenParameter. It subscribes to wish responses and item
 * changes, which OnClose undoes, then fills the view and starts the reveal animation. The wish
 * buttons check the bag against the layer's cost and either offer a purchase dialog or send a
 * request. The server reply arrives through OnResponseWish, which updates the state, refreshes the
 * view and replays the animation.
 */
using System.Collections.Generic;
using DB;
using UI;

public class FortuneHeraldWishSuccessMainDialog : Dialog
{
    public class OpenParameter : Dialog.DialogParameter
    {
        public long layerInternalId;
        public List<long> rewardInternalIdList;
        public bool isAutoReset;
    }

    public FortuneHeraldWishSuccessMainView mainView;

    private ItemStaticInfo _consumeItem;
    private long _layerInternalId;
    private List<long> _rewardInternalIdList;
    private bool _isAutoReset;
    private DB.FortuneHeraldData _fortuneHeraldData;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        // orgParam must be an OpenParameter; otherwise parameter is null and the next line throws.
        OpenParameter parameter = orgParam as OpenParameter;
        _layerInternalId = parameter.layerInternalId;
        _rewardInternalIdList = parameter.rewardInternalIdList;
        _isAutoReset = parameter.isAutoReset;

        FortuneHeraldGroupInfo groupInfo = DBManager.inst.DB_FortuneHerald.GroupInfo;
        // _consumeItem is set only when the group info exists, and the refresh and click handlers
        // read it.
        if (groupInfo != null)
        {
            _consumeItem = ConfigManager.inst.DB_Items.GetItem(groupInfo.costItem);
        }

        FortuneHeraldManager.Instance.OnResponseWish += OnResponseWish;
        DBManager.inst.DB_Item.onDataChanged += OnItemChanged;

        NGUITools.SetActive(gameObject, true);
        // The view is filled before the animation starts, so the cards it reveals already hold
        // their rewards.
        RefreshView();

        mainView.animation.PlayAnimation(_rewardInternalIdList);
        base.OnOpen(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        FortuneHeraldManager.Instance.OnResponseWish -= OnResponseWish;
        DBManager.inst.DB_Item.onDataChanged -= OnItemChanged;
        mainView.animation.Dispose();
        base.OnClose(orgParam);
    }

    void RefreshView()
    {
        _fortuneHeraldData = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(_layerInternalId);
        mainView.SetData(_consumeItem, _fortuneHeraldData, _rewardInternalIdList, _isAutoReset);
    }

    /// <summary>
    /// Reply to SendRequestWish. The animation component plays the Spine intro only on its first
    /// run, so repeated wishes go straight to the card reveal.
    /// </summary>
    void OnResponseWish(long layerInternalId, long times, List<long> rewardInternalidList, bool isAutoReset)
    {
         if (isAutoReset)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_reward_reset_complete"));
        }
        _rewardInternalIdList = rewardInternalidList;
        _isAutoReset = isAutoReset;
        RefreshView();
        mainView.animation.PlayAnimation(rewardInternalidList);
    }

    /// <summary>
    /// Only changes to the cost item refresh the view, which updates its count label and button
    /// state.
    /// </summary>
    void OnItemChanged(long itemInternalId)
    {
        if (itemInternalId == _consumeItem.internalId)
        {
            RefreshView();
        }
    }

    public void OnClickWishOneBtn()
    {
        // A single wish needs at least the layer's costItemValue of the cost item. If the player
        // is short, a message box offers the IAP dialog filtered to fortune_herald items.
        if(ItemBag.Instance.GetItemCount(_consumeItem.internalId) < _fortuneHeraldData.LayerInfo.costItemValue)
        {
            Utils.MessageBoxWith1Buttons("id_uppercase_insufficient_items", "event_herald_fortune_item_not_enough",
                "id_uppercase_get_more", delegate() {
                    IAPSpecialMainDialog.OpenParameter param = new IAPSpecialMainDialog.OpenParameter();
                    param.tittle = Utils.XLAT("event_herald_fortune_buy_crystal_title");
                    param.itemInternalId = _consumeItem.internalId;
                    param.type = new List<string>();
                    param.type.Add("fortune_herald");
                    UIManager.inst.OpenDlg("IAP/IAPSpecialMainDialog", param, true, true, true);
                }, null);
        }
        else
        {
            FortuneHeraldManager.Instance.SendRequestWish(_layerInternalId, 1);
        }
    }

    public void OnClickWishTenBtn()
    {
        long amount = _fortuneHeraldData.amount;
        // Draws are capped at the remaining amount. With amount 4 and a cost of 30, 4 draws are
        // requested and 120 items are needed.
        long tempTimes = amount >= 10 ? 10 : amount;
        if (ItemBag.Instance.GetItemCount(_consumeItem.internalId) < _fortuneHeraldData.LayerInfo.costItemValue * tempTimes)
        {
            Utils.MessageBoxWith1Buttons("id_uppercase_insufficient_items", "event_herald_fortune_item_not_enough",
                "id_uppercase_get_more", delegate ()
                {
                    IAPSpecialMainDialog.OpenParameter param = new IAPSpecialMainDialog.OpenParameter();
                    param.tittle = Utils.XLAT("event_herald_fortune_buy_crystal_title");
                    param.itemInternalId = _consumeItem.internalId;
                    param.type = new List<string>();
                    param.type.Add("fortune_herald");
                    UIManager.inst.OpenDlg("IAP/IAPSpecialMainDialog", param, true, true, true);
                }, null);

        }
        else
        {
            FortuneHeraldManager.Instance.SendRequestWish(_layerInternalId, tempTimes);
        }
    }

    public void OnClickNextBtn()
    {
        UIManager.inst.BackToPreDlg(2);
    }
}
