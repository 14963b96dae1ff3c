/*
 * Shows the season chest-opening view, which lets the player open a chest and see its rewards. On
 * open, the dialog works out a chest id from its parameter and passes it to the main view. It then
 * subscribes to the view's events, to global season ticket events, to the manager's
 * compose-and-use response, to purchase success and to a once-per-second tick. A wish click sends
 * a compose-and-use request, and the response is tallied for tracking and handed back to the view.
 * OnClose removes every handler that OnOpen adds, so the two lists must stay matched.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class SeasonTicketChestOpenDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public long ChestInternalId = 0;
        public long KeyInternalId = 0;
    }

    public SeasonTicketChestOpenMainView mainView;

    public override void OnOpen(UIControler.UIParameter orgParam=null)
    {
        base.OnOpen(orgParam);
        NGUITools.SetActive(gameObject,true);
        // Stays -1 when there is no parameter or when both ids are 0; 0 means "not set".
        long chestInternalId = -1;
        if (orgParam != null)
        {
            // Any non-null parameter must be a SeasonTicketChestOpenDlg.Parameter, because the
            // result of this as-cast is used without a null check.
            var temp = orgParam as SeasonTicketChestOpenDlg.Parameter;
            // A chest id takes priority over a key id when both are set; a key id is only mapped
            // to its chest when no chest id is given.
            if (temp.ChestInternalId != 0)
            {
                chestInternalId = temp.ChestInternalId;
            }
            else if (temp.KeyInternalId != 0)
            {
                chestInternalId = SeasonTicketManager.Instance.GetChestIdByKeyId(temp.KeyInternalId);
            }
        }
        mainView.SetData(chestInternalId);
        // Every handler added here has a matching removal in OnClose; adding one without the other
        // leaves handlers attached after the dialog closes.
        mainView.Tell_OnWishClicked += OnSendWishReq;
        mainView.Tell_BackDlg += OnDialogBack;
        mainView.Tell_GetMoreChest += OnShowShopIapStoreView;
        mainView.Tell_GetMoreKey += OnShowShopIapStoreView;
        SeasonTicketEvent.Tell_ShowRewardsInChest+=mainView.PlayShowRewardAnimaition;
        SeasonTicketEvent.Tell_ShowResultUiView+=mainView.ShowResultUiView;
        SeasonTicketManager.Instance.OnResponseGetSeasonTicketComposeAndUse+=OnResponseItemComposeAndUse;
        IAPStorePackagePayload.Instance.OnPurchaseSucceed+=OnChestOrKeyDirty;
        Oscillator.Instance.secondEvent+=OnSecondEvent;
    }

    /// <summary>
    /// Only sends the request; the result comes back later through OnResponseItemComposeAndUse.
    /// </summary>
    private void OnSendWishReq(long composeId_, long wishCount_)
    {
        SeasonTicketManager.Instance.SendRequestGetSeasonTicketComposeAndUse(composeId_, wishCount_);
    }

    private void OnResponseItemComposeAndUse(long chestId_, long amount_, SeasonTicketComposeAndUseInfo allDropGroupData)
    {
        if (allDropGroupData != null)
        {
            var itemInfos = new List<Dictionary<long, long>>();
            // Each entry is one draw's item list; duplicates within a draw are summed per internal
            // id, e.g. (5,2),(5,3),(7,1) becomes {5:5, 7:1}.
            foreach (var eachTimeItem in allDropGroupData.MAllDropGroupInfo)
            {
                var tempDic = new Dictionary<long,long>();
                foreach (var item in eachTimeItem)
                {
                    if (tempDic.ContainsKey(item.internalId_))
                    {
                        tempDic[item.internalId_] += item.amount_;
                    }
                    else
                    {
                        tempDic.Add(item.internalId_,item.amount_);
                    }
                }
                itemInfos.Add(tempDic);
            }
            SeasonTicketManager.Instance.BI.TraceChest(chestId_, amount_, itemInfos);
        }
        // Called even when the response data is null, so the view is refreshed either way.
        mainView.ResetData(allDropGroupData);
    }

    private void OnChestOrKeyDirty(object obj_)
    {
        // Any successful store purchase makes the view reload its chest and key counts.
        mainView.ResetChestAndKeyData();
    }

    private void OnDialogBack()
    {
        OnBackButtonPress();
    }

    /// <summary>
    /// Both "more chest" and "more key" requests come here; only key requests are traced.
    /// </summary>
    void OnShowShopIapStoreView(long itemInternalId_,bool isKey_)
    {
        if (isKey_)
        {
            SeasonTicketManager.Instance.BI.TraceClick("BuyKey","SeasonTicket/SeasonTicketChestOpenDlg","EquipmentLord/NotEnoughResourcePopUp");
        }
        var needItem = new List<ResourceVO>();
        var item = new ResourceVO(ResourceType.Item, itemInternalId_, 1);
        needItem.Add(item);
        List<ResourceVO> giftContentList = null;
        // Fills giftContentList by ref with the offers shown in the popup.
        var state = RequireResourceManager.Instance.GetResourceState(needItem, ref giftContentList);
        string title = string.Empty;
        string iapLableText = string.Empty;
        string materialLableText = string.Empty;

        // For any other state, the title and labels stay empty strings.
        switch (state)
        {
            case NeedResourceState.ExistIAPNotGold:
                title = ScriptLocalization.Get("construction_build_notenoughresource");
                iapLableText = ScriptLocalization.Get("event_season_pass_open_chest_material");
                materialLableText = ScriptLocalization.Get("war_kings_secret_get_one_button");
                break;
            case NeedResourceState.ExistNotIAPNotGold:
                title = Utils.XLAT("id_uppercase_not_enough_resources");
                iapLableText = Utils.XLAT("equipment_storage_no_package");
                materialLableText = ScriptLocalization.Get("war_kings_secret_get_one_button");
                break;
        }

        RequireResourceManager.Instance.OpenNotEnoughResourcePopUp(state, title,iapLableText, giftContentList, materialLableText);
    }

    public override void OnClose(UIControler.UIParameter orgParam=null)
    {
        base.OnClose(orgParam);
        mainView.Tell_OnWishClicked -= OnSendWishReq;
        mainView.Tell_BackDlg -= OnDialogBack;
        mainView.Tell_GetMoreChest -= OnShowShopIapStoreView;
        mainView.Tell_GetMoreKey -= OnShowShopIapStoreView;
        SeasonTicketEvent.Tell_ShowRewardsInChest-=mainView.PlayShowRewardAnimaition;
        SeasonTicketEvent.Tell_ShowResultUiView-=mainView.ShowResultUiView;
        SeasonTicketManager.Instance.OnResponseGetSeasonTicketComposeAndUse-=OnResponseItemComposeAndUse;
        IAPStorePackagePayload.Instance.OnPurchaseSucceed-=OnChestOrKeyDirty;
        Oscillator.Instance.secondEvent-=OnSecondEvent;
    }

    /// <summary>
    /// Forwards the per-second tick so the view can update time-based display.
    /// </summary>
    void OnSecondEvent(int ts)
    {
        mainView.OnSecondEvent(ts);
    }
}
