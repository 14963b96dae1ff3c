/*
 * Shows one King's Road chest row: the score item's icon and frame, the chest rewards, the score
 * held against the score needed, the exchanges left, and the exchange button. The labels and the
 * button are refreshed every second from KingsRoadMgr. Pressing the button sends a
 * questExchangeReward request and plays a collection animation from the chest's configured
 * rewards. The second tick is subscribed in Init and removed in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class KingsRoadExchangeViewItem : ComponentRenderBase
{
    public UILabel _Need_Score_Label;
    public UILabel _Has_Exchange_Label;
    public UILabel _LeftCnt_Label;
    public UITexture _Icon;
    public UITexture _Bg;
    public UIButton _ExchangeBtn;
    public KingsRoadExchangeRewardView _RewardView;

    public override void Init()
    {
        // Subscribed before any early return, so even a row that stops below is still ticked each
        // second until Dispose.
        Oscillator.Instance.secondEvent += OnSecond;
        KingsRoadExchangeViewItemData data = this.data as KingsRoadExchangeViewItemData;
        var item = data.element;
        var itemId = KingsRoadMgr.Instance.GetScoreItemId();
        // With no score item id, the icon and frame are left as they are, but rewards and labels
        // are still filled.
        if (itemId > 0)
        {
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
            if (itemStaticInfo == null)
            {
                D.Error("没有找到,物品:{0}", itemId);
                // A missing config entry is logged and stops Init, so the rewards and labels are
                // not filled here.
                return;
            }

            if (_Icon != null)
            {
                BuilderFactory.Instance.Build(_Icon, itemStaticInfo.ImagePath);
            }

            if (_Bg != null)
            {
                BuilderFactory.Instance.Build(_Bg, itemStaticInfo.QualityImagePath);
            }
        }

        _RewardView.SetData(item);
        RefreshTimeLabel();
    }

    public override void Dispose()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    protected void OnSecond(int serverTime)
    {
        try
        {
            // Every exception from the refresh is swallowed, so one bad row cannot stop the second
            // tick.
            RefreshTimeLabel();
        }
        catch (Exception)
        {
        }
    }

    private void RefreshTimeLabel()
    {
        KingsRoadExchangeViewItemData data = this.data as KingsRoadExchangeViewItemData;
        var item = data.element;
        var scoreItemCnt = KingsRoadMgr.Instance.GetScoreItemCnt();
        // When the score is enough, the whole ratio is colored; when short, only the held count is
        // colored.
        if (scoreItemCnt >= item.mainData.activity_point_req)
        {
            _Need_Score_Label.text = String.Format("[00ff00]{0}/{1}[-]", scoreItemCnt, item.mainData.activity_point_req);
        }
        else
        {
            _Need_Score_Label.text = String.Format("[e71200]{0}[-]/{1}", scoreItemCnt, item.mainData.activity_point_req);
        }
        // Exchanges left: with 3 allowed and 1 used, leftCnt is 2 and "2/3" is shown.
        var leftCnt = item.mainData.chest_exchange_number - item.exchangeCnt;
        if (leftCnt > 0)
        {
            _LeftCnt_Label.text = String.Format("{0}{1}/{2}", Utils.XLAT("event_king_road_claim_times_remaining"), leftCnt, item.mainData.chest_exchange_number);
        }
        else
        {
            _LeftCnt_Label.text = String.Format("{0}[00ff00]{1}[-]/{2}", Utils.XLAT("event_king_road_claim_times_remaining"), leftCnt, item.mainData.chest_exchange_number);
        }

        // Fully used chests show the exchanged label instead of the button.
        if (item.exchangeCnt >= item.mainData.chest_exchange_number)
        {
            NGUITools.SetActive(_Has_Exchange_Label.gameObject, true);
            NGUITools.SetActive(_ExchangeBtn.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(_Has_Exchange_Label.gameObject, false);
            NGUITools.SetActive(_ExchangeBtn.gameObject, true);
            // The button is enabled only when the score is enough and the server time has reached
            // the mission end time; before then, exchanges stay disabled.
            if (scoreItemCnt >= item.mainData.activity_point_req)
            {
                int missionEndTime = KingsRoadMgr.Instance.GetMissionEndTime();
                if (NetServerTime.inst.ServerTimestamp < missionEndTime)
                {
                    _ExchangeBtn.isEnabled = false;
                }
                else
                {
                    _ExchangeBtn.isEnabled = true;
                }
            }
            else
            {
                _ExchangeBtn.isEnabled = false;
            }
        }
    }

    // 点击积分物品获得更多
    public void OnScoreItemBtnClick()
    {
        UI.UIManager.inst.OpenPopup("KingsRoad/KingsRoadGetMorePopup", null);
    }

    public void OnExhangeBtnClick()
    {
        KingsRoadExchangeViewItemData data = this.data as KingsRoadExchangeViewItemData;
        var item = data.element;
        // Checks the same limits as the button state again before sending the request.
        if (item.exchangeCnt < item.mainData.chest_exchange_number)
        {
            var scoreItemCnt = KingsRoadMgr.Instance.GetScoreItemCnt();
            if (scoreItemCnt >= item.mainData.activity_point_req)
            {
                Hashtable postData = Utils.Hash("chest_id", item.mainData.internalId);
                RequestManager.inst.SendRequest("kingsRoad:questExchangeReward", postData, null, true);

                // The animation starts right after the request is sent, without waiting for its
                // reply.
                PlayItemAnim();
            }
        }
    }

    protected void PlayItemAnim()
    {
        KingsRoadExchangeViewItemData data = this.data as KingsRoadExchangeViewItemData;
        var item = data.element;
        List<Reward.RewardsValuePair> rewards = item.mainData.Rewards.GetRewards();
        var enumber = rewards.GetEnumerator();

        // Clears the animator, adds one entry per reward whose item config exists, then starts the
        // collection. Rewards without config are skipped.
        RewardsCollectionAnimator.Instance.Clear();
        while (enumber.MoveNext())
        {
            try
            {
                long item_id = enumber.Current.internalID;
                int count = enumber.Current.value;

                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(item_id);
                if (itemInfo != null)
                {
                    ItemRewardInfo.Data animData = new ItemRewardInfo.Data();
                    animData.count = count;
                    animData.icon = itemInfo.ImagePath;
                    RewardsCollectionAnimator.Instance.items.Add(animData);
                }
            }
            catch (FormatException e)
            {
                D.Error(e.Message + ": item_id = " + enumber.Current.internalID + ", count = " + enumber.Current.value);
            }
        }
        RewardsCollectionAnimator.Instance.CollectItems(true);
    }
}
