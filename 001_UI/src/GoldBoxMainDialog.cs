/*
 * Main gold box dialog with two tabs. Tab 0 uses the black chest icon and tab 1 the gold chest
 * icon, and each is backed by one GoldenBoxMainInfo and a drop list loaded on first use. The open
 * buttons check the item count against the price and then send an open request, or show the
 * get-more popup. OnResponseOpenBox fills a reused result parameter, picks a dial slot and spins
 * it. OnRotationAnimationEnd then refreshes and shows the one-box or ten-box result, and notable
 * drops are posted to chat. Handlers added in OnOpen are removed in OnClose.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class GoldBoxMainDialog : Dialog
{
    public GoldBoxMainView mainView;

    private GoldBoxActivityData _activityData;
    private GoldBoxData _goldBoxData;
    private GoldenBoxMainInfo _mainInfo;
    private List<GoldenBoxMainInfo> _mainInfoList;
    /// <summary>
    /// Cached per tab for the dialog's life; set on first selection and never cleared, so each
    /// config lookup runs once.
    /// </summary>
    private List<GoldenBoxDropInfo> _boxDropInfoList0;
    private List<GoldenBoxDropInfo> _boxDropInfoList1;
    private int _curTabIndex;
    private bool _clickTab;
    /// <summary>
    /// Created once and refilled on every open response, so its onCloseHandler always belongs to
    /// the latest result.
    /// </summary>
    private GoldBoxResultPopup.OpenParameter _goldBoxResultParameter;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        mainView.tab.OnSelectedHandler += OnSelectedHandler;
        GoldBoxManager.Instance.OnResponseOpenBox += OnResponseOpenBox;
        GoldBoxManager.Instance.OnResponseGetScoreReward += OnResponseGetScoreReward;
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChange;
        _activityData = ActivityManager.Instance.goldBoxActivityData;
        _goldBoxData = DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
        _mainInfoList = ConfigManager.inst.DB_GoldenBoxMain.InfoList;
        NGUITools.SetActive(gameObject, true);
        RefreshView();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
        GoldBoxManager.Instance.OnResponseOpenBox -= OnResponseOpenBox;
        GoldBoxManager.Instance.OnResponseGetScoreReward -= OnResponseGetScoreReward;
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChange;
        mainView.Dispose();
        base.OnClose(orgParam);
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        mainView.animation.OnHide();
    }

    private void RefreshView()
    {
        mainView.SetData(_activityData, _goldBoxData, _mainInfoList, ConfigManager.inst.DB_GoldenBoxScoreReward.InfoList);
        // _clickTab is set to true before changing the index, so a resulting selection plays the
        // item effect. An unchanged index calls the handler directly with _clickTab false, so a
        // plain refresh replays no effect.
        if (mainView.tab.SelectedIndex != _curTabIndex)
        {
            _clickTab = true;
            mainView.tab.SelectedIndex = _curTabIndex;
        }
        else
        {
            _clickTab = false;
            OnSelectedHandler(_curTabIndex);
        }
    }

    private void OnSelectedHandler(int index)
    {
        _curTabIndex = index;
        // Both tabs index _mainInfoList, so with fewer than two entries selection does nothing and
        // _mainInfo stays unset.
        if (_mainInfoList.Count >= 2)
        {
            _mainInfo = _mainInfoList[index];
            string texIconPath = null;
            List<GoldenBoxDropInfo> boxDropInfoList = null;
            switch (index)
            {
                case 0:
                    if (_boxDropInfoList0 == null)
                    {
                        _boxDropInfoList0 = ConfigManager.inst.DB_GoldenBoxDrop.GetInfoListByRewardGroup(_mainInfo.rewardGroup);
                    }
                    boxDropInfoList = _boxDropInfoList0;
                    texIconPath = "Texture/ItemIcons/icon_chest_black";
                    break;
                case 1:
                    if (_boxDropInfoList1 == null)
                    {
                        _boxDropInfoList1 = ConfigManager.inst.DB_GoldenBoxDrop.GetInfoListByRewardGroup(_mainInfo.rewardGroup);
                    }
                    boxDropInfoList = _boxDropInfoList1;
                    texIconPath = "Texture/ItemIcons/icon_chest_gold";
                    break;
            }
            mainView.SetData(_mainInfo, boxDropInfoList, texIconPath);
            if (_clickTab)
            {
                mainView.animation.PlayItemEffect();
            }
            // After the first handling, later tab selections play the item effect.
            _clickTab = true;
        }
    }

    public void OnClickFreeBtn()
    {
        // Sends one open with no item check.
        GoldBoxManager.Instance.SendRequestOpenBox(_mainInfo, 1);
    }

    public void OnClickOneBtn()
    {
        var count = ItemBag.Instance.GetItemCount(_activityData.itemId);
        if (count >= _mainInfo.itemReqValue)
        {
            GoldBoxManager.Instance.SendRequestOpenBox(_mainInfo, 1);
        }
        else
        {
            OnClickGetMoreBtn();
        }
    }

    public void OnClickTenBtn()
    {
        var count = ItemBag.Instance.GetItemCount(_activityData.itemId);
        // The ten-open price is the single price times tenPriceRate, e.g. 1 × 9 needs 9 items; too
        // few opens the get-more popup.
        if (count >= _mainInfo.itemReqValue * _mainInfo.tenPriceRate)
        {
            GoldBoxManager.Instance.SendRequestOpenBox(_mainInfo, 10);
        }
        else
        {
            OnClickGetMoreBtn();
        }
    }

    public void OnClickGetMoreBtn()
    {
        UIManager.inst.OpenPopup("GoldBox/GoldBoxGetMorePopup", null);
    }

    public void OnClickIntroduceBtn()
    {
        UIManager.inst.OpenPopup("GoldBox/GoldBoxIntroducePopup", null);
    }

    public void OnClickRankBtn()
    {
        UIManager.inst.OpenDlg("GoldBox/GoldBoxScoreRankDialog", null, true, true, true);
    }

    public void OnClickRankRewardBtn()
    {
        UIManager.inst.OpenDlg("GoldBox/GoldBoxRankRewardsMainDialog", null, true, true, true);
    }

    public void OnClickRandomRewardItem()
    {
        var param = new GBRandomRewardPopup.Parameter();
        param.rewardGroup = _mainInfo.rewardGroup;
        UIManager.inst.OpenPopup("GoldBox/GBRandomRewardPopup", param);
    }

    private void OnResponseOpenBox(GoldenBoxMainInfo mainInfo, int times, long score, List<GoldBoxData.Record> recordList, List<long> resultInternalId, long ratio)
    {
        if (_goldBoxResultParameter == null)
            _goldBoxResultParameter = new GoldBoxResultPopup.OpenParameter();
        _goldBoxResultParameter.score = score;
        _goldBoxResultParameter.times = times;
        _goldBoxResultParameter.mainInfo = mainInfo;
        _goldBoxResultParameter.recordList = recordList;
        _goldBoxResultParameter.ratio = ratio;
        _goldBoxResultParameter.onCloseHandler = () =>
        {
            // Captures this response's times, so the ten-box animation plays only after a ten-open
            // result popup closes.
            if (times == 10)
            {
                mainView.animation.PlayTenAnimation();
            }
        };
        // An empty result list leaves the dialog as is: no spin, no refresh and no broadcast.
        if (resultInternalId.Count > 0)
        {
            List<GoldenBoxDropInfo> boxDropInfoList = null;
            switch (_curTabIndex)
            {
                case 0:
                    boxDropInfoList = _boxDropInfoList0;
                    break;
                case 1:
                    boxDropInfoList = _boxDropInfoList1;
                    break;
            }
            // Only the first result chooses the slot, looked up in the current tab's drop list.
            GoldenBoxDropInfo oneGbdrInfo = boxDropInfoList?.Find((x) => { return x.internalId == resultInternalId[0]; });
            if (oneGbdrInfo != null)
            {
                // showLocation runs 1 to 12 on the dial; the slot index passed on is one less.
                int index = (int)oneGbdrInfo.showLocation;
                if (index <= 0)
                {
                    // if any location animation, random a location that none has.
                    var emptyLocationList = new List<long>();
                    // Collects dial positions no drop claims. If drops use 1 to 10, the list is
                    // {11, 12} and one is chosen at random.
                    for (int i = 1; i <= 12; ++i)
                    {
                        oneGbdrInfo = boxDropInfoList.Find((x) => { return x.showLocation == i; });
                        if (oneGbdrInfo == null)
                        {
                            emptyLocationList.Add(i);
                        }
                    }
                    var randomIndex = UnityEngine.Random.Range(0, emptyLocationList.Count);
                    index = (int)emptyLocationList[randomIndex];
                }
                mainView.animation.PlayRotation(index - 1, OnRotationAnimationEnd);
            }
            else
            {
                // When the drop is not in the tab's list, there is no spin and the result shows at
                // once.
                OnRotationAnimationEnd();
            }
            // Broadcasting starts at once and does not wait for the spin to finish.
            BroadcastResult(resultInternalId);
        }
    }

    private void OnRotationAnimationEnd()
    {
        RefreshView();
        // One open plays the single-item animation with the first record; ten opens show the
        // result popup; the reward sound plays for either.
        if (_goldBoxResultParameter.times == 1)
        {
            mainView.animation.PlayOneAnimation(_goldBoxResultParameter.recordList[0], _goldBoxResultParameter.score, _goldBoxResultParameter.ratio);
        }
        else if (_goldBoxResultParameter.times == 10)
        {
            UIManager.inst.OpenPopup("GoldBox/GoldBoxResultPopup", _goldBoxResultParameter);
        }
        AudioManager.Instance.StopAndPlaySound("golden_chest_got_reward");
    }

    private void BroadcastResult(List<long> resultInternalId)
    {
        // Either hide flag suppresses all chat broadcasts.
        if (_goldBoxData.hideAllKingdomRank || _goldBoxData.hideSelfKingdomRank)
        {
            return;
        }
        string channelKey = null;
        switch (_curTabIndex)
        {
            case 0:
                channelKey = "chat_gold_chest_silver_drake_reward";
                break;
            case 1:
                channelKey = "chat_gold_chest_gold_drake_reward";
                break;
        }
        var max = resultInternalId.Count;
        for (int i = 0; i < max; ++i)
        {
            var id = resultInternalId[i];
            var data = ConfigManager.inst.DB_GoldenBoxDrop.GetData(id);
            // Only drops with showEffect of 1 or more are announced, one chat message each, with
            // the name under key 0 and the item name under key 1 (empty if the item is unknown).
            if (data != null && data.showEffect >= 1)
            {
                var nickName = PlayerData.inst.userData.userName_Alliance_Name;
                var itemInfo = ConfigManager.inst.DB_Items.GetItem(data.itemInternalId);
                var itemName = itemInfo != null ? itemInfo.LocName : string.Empty;
                var content = Utils.Hash(
                    0, nickName,
                    1, itemName
                    );
                ChatMessageManager.SendGoldBoxOpeBoxBigReward(channelKey, content);
            }
        }
    }

    private void OnResponseGetScoreReward(GoldenBoxScoreRewardInfo rewardInfo, List<GoldBoxData.Record> recordList)
    {
        RefreshView();
        ShowRewardAnimation(recordList);
    }

    private void ShowRewardAnimation(List<GoldBoxData.Record> recordList)
    {
        // Clears earlier entries so only this claim's items animate; records with no item config
        // are skipped.
        RewardsCollectionAnimator.Instance.Clear();
        for (int i = 0; i < recordList.Count; i++)
        {
            var itemInfo = ConfigManager.inst.DB_Items.GetItem(recordList[i].id);
            if (itemInfo == null)
                continue;
            var item = new ItemRewardInfo.Data();
            item.icon = itemInfo.ImagePath;
            item.count = recordList[i].num;
            RewardsCollectionAnimator.Instance.items.Add(item);
        }
        RewardsCollectionAnimator.Instance.CollectItems(false);
    }

    private void OnItemDataChange(long itemInternalId)
    {
        // Only changes to the activity's own item refresh the view. The object is briefly
        // activated so the refresh runs while it is active, then its previous active state is
        // restored.
        if (itemInternalId == _activityData.itemId)
        {
            var isActive = gameObject.activeSelf;
            NGUITools.SetActive(gameObject, true);
            RefreshView();
            NGUITools.SetActive(gameObject, isActive);
        }
    }
}
