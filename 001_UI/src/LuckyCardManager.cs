/*
 * Lazily created singleton that holds the lucky card activity's config and wraps the server calls
 * of the card draw game. Initialize requests the config and subscribes to its reply and to open
 * and close pushes. An open push fetches the config again. A close push zeroes the end time and
 * shuts the lucky card dialog. Board state is read fresh from the IapLuckyCard database record on
 * every call, and helpers derive from it the current step, its cost, card lookups and the best
 * card. Start, Reset, Open and SyncServerData send uid-keyed requests without a callback;
 * ShareLucky handles its own reply.
 */
using System.Collections;
using System.Collections.Generic;

public class LuckyCardManager
{
    private static LuckyCardManager _instance;
    /// <summary>
    /// PlayerPrefs key, stored per uid, for the server timestamp of the last successful share.
    /// </summary>
    private const string LUCKY_CARD_SHARE_TIME = "lucky_card_share_time";

    /// <summary>
    /// Maps each IAP pay_id to its extra coin reward, rebuilt from every config reply.
    /// </summary>
    public Dictionary<string, long> _appendIapRewardByPayId = new Dictionary<string, long>();

    /// <summary>
    /// Both times stay 0 until a config reply arrives, which keeps IsActivityOpen false.
    /// </summary>
    private long _startTime;
    private long _endTime;
    private long _propId;

    public LuckyCardManager()
    {
    }

    public static LuckyCardManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new LuckyCardManager();
            }

            return _instance;
        }
    }

    public long StartTime
    {
        get
        {
            return this._startTime;
        }
    }

    public long EndTime
    {
        get
        {
            return this._endTime;
        }
    }

    public bool IsActivityOpen
    {
        get
        {
            // The start time counts as open and the end time does not; with start 1000 and end
            // 2000, 1000 is open and 2000 is closed.
            return NetServerTime.inst.ServerTimestamp >= this.StartTime && NetServerTime.inst.ServerTimestamp < this.EndTime;
        }
    }

    public void Initialize()
    {
        SyncActivityConfigData();

        MessageHub.inst.GetPortByAction("IapLuckyCard:getActivityConf").AddEvent(OnActivityDataCallback);
        MessageHub.inst.GetPortByAction("iap_lucky_card_open_activity").AddEvent(OnActivityOpen);
        MessageHub.inst.GetPortByAction("iap_lucky_card_close_activity").AddEvent(OnActivityClose);
    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("IapLuckyCard:getActivityConf").RemoveEvent(OnActivityDataCallback);
        MessageHub.inst.GetPortByAction("iap_lucky_card_open_activity").RemoveEvent(OnActivityOpen);
        MessageHub.inst.GetPortByAction("iap_lucky_card_close_activity").RemoveEvent(OnActivityClose);
    }

    void OnActivityOpen(object data)
    {
        SyncActivityConfigData();
    }

    void OnActivityClose(object data)
    {
        // A zero end time makes IsActivityOpen false at once, without waiting for a new config.
        this._endTime = 0;

        if (UI.UIManager.inst.IsDlgExist("LuckyCard/LuckyCardDlg"))
        {
            UI.UIManager.inst.CloseDlg();
            UI.UIManager.inst.CloseAllPopup();
        }
    }

    void OnActivityDataCallback(object data)
    {
        Hashtable ht = data as Hashtable;

        if (null != ht)
        {
            DB.DatabaseTools.UpdateData(ht, "start_time", ref this._startTime);
            DB.DatabaseTools.UpdateData(ht, "end_time", ref this._endTime);
            DB.DatabaseTools.UpdateData(ht, "coin_item_id", ref this._propId);

            // Cleared before the rebuild, even when the reply has no rebate data, so pay ids from
            // an earlier config cannot survive.
            _appendIapRewardByPayId.Clear();

            if (ht.ContainsKey("coin_rebate_data"))
            {
                Hashtable dataHt = ht["coin_rebate_data"] as Hashtable;
                if (null != dataHt)
                {
                    // Each key is a pay level and its value a coin count. The level goes through
                    // DB_LuckyCardPayReward to an IAP payment level and then to its pay_id; for
                    // example, key "3" with value "500" maps that level's pay_id to 500.
                    IEnumerator itemsEnum = dataHt.Keys.GetEnumerator();
                    while (itemsEnum.MoveNext())
                    {
                        long payLevel = 0;
                        long iapCoin = 0;

                        // A key that fails to parse leaves payLevel at 0.
                        long.TryParse(itemsEnum.Current.ToString(), out payLevel);
                        long.TryParse(dataHt[payLevel.ToString()].ToString(), out iapCoin);

                        LuckyCardPayRewardInfo info = ConfigManager.inst.DB_LuckyCardPayReward.GetData(payLevel);

                        if (null != info)
                        {
                            IAPPaymentLevelInfoNew payInfo = ConfigManager.inst.DB_IAPPaymentLevel_New.Get(info.payLevel);

                            if (!string.IsNullOrEmpty(payInfo.pay_id))
                            {
                                // When two pay levels resolve to the same pay_id, the first one
                                // seen is kept and later ones are ignored.
                                if (!_appendIapRewardByPayId.ContainsKey(payInfo.pay_id))
                                {
                                    _appendIapRewardByPayId.Add(payInfo.pay_id, iapCoin);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public Dictionary<string, long> AppendIapRewardByPayId
    {
        get
        {
            return this._appendIapRewardByPayId;
        }
    }

    public long GetIapRewardCountByPayId(string payId)
    {
        // Returns 0 for a null or empty id and for any pay id without a rebate.
        if (!string.IsNullOrEmpty(payId))
        {
            if (_appendIapRewardByPayId.ContainsKey(payId))
            {
                return _appendIapRewardByPayId[payId];
            }
        }

        return 0;
    }

    public void SyncActivityConfigData()
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        // Uses SendLoader, unlike the other requests; the reply comes through the port event
        // registered in Initialize.
        MessageHub.inst.GetPortByAction("IapLuckyCard:getActivityConf").SendLoader(postData);
    }

    public void SyncServerData()
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("IapLuckyCard:getUserData").SendRequest(postData, null);
    }

    public void Start()
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("IapLuckyCard:start").SendRequest(postData, null);
    }

    public void Reset()
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("IapLuckyCard:reset").SendRequest(postData, null);
    }

    public void Open(int index)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        // The slot's SlotPosition index is sent as "pos".
        postData.Add("pos", index);
        MessageHub.inst.GetPortByAction("IapLuckyCard:draw").SendRequest(postData, null);
    }

    public long PropId
    {
        get
        {
            return this._propId;
        }
    }

    public long PropCount
    {
        get
        {
            // Read from the item bag on every access, so it is never stale.
            return ItemBag.Instance.GetItemCount(PropId);
        }
    }

    public ItemStaticInfo PropItemInfo
    {
        get
        {
            return ConfigManager.inst.DB_Items.GetItem(this.PropId);
        }
    }

    /// <summary>
    /// 免费重置次数
    /// </summary>
    private long FreeResetTimes
    {
        get
        {
            // Defaults to 0 when the config is missing, which means a reset is never free.
            return ConfigManager.inst.DB_GameConfig.GetLongValue("lucky_card_reset_free_times", 0);
        }
    }

    /// <summary>
    /// 重置需要的道具数量
    /// </summary>
    public long ResetPropCountNeed
    {
        get
        {
            return ConfigManager.inst.DB_GameConfig.GetLongValue("lucky_card_reset_req_value", 0);
        }
    }

    /// <summary>
    /// 是否免费重置
    /// </summary>
    public bool IsResetFree
    {
        get
        {
            // A missing record means a reset is not free.
            DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
            if (null != iapLuckyCardData)
            {
                if (iapLuckyCardData.ResetTimes < this.FreeResetTimes)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// 剩余免费重置次数
    /// </summary>
    public long LeftFreeResetTimes
    {
        get
        {
            DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
            if (null != iapLuckyCardData)
            {
                // For example, 3 free resets with 1 used leaves 2; with 5 used the difference is
                // clamped to 0.
                return UnityEngine.Mathf.Max(0, (int)(FreeResetTimes - iapLuckyCardData.ResetTimes));
            }

            return 0;
        }
    }

    /// <summary>
    /// 当前步数
    /// </summary>
    public long CurStep
    {
        get
        {
            // The highest Step among the cards, plus one. An empty list, or one where every step
            // is 0 or less, gives 1; steps 0, 2 and 1 give 3.
            long ret = 0;
            DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
            if (null != iapLuckyCardData)
            {
                List<DB.IapLuckyCardData.PoolCardData> cardDataList = iapLuckyCardData.TmpPoolData.CardDataList;
                for (int i = 0; i < cardDataList.Count; ++i)
                {
                    if (ret < cardDataList[i].Step)
                    {
                        ret = cardDataList[i].Step;
                    }
                }
            }

            return ret + 1;
        }
    }

    /// <summary>
    /// 获取步数上对应需要的道具数量
    /// </summary>
    public long GetPropCountByStep(long step)
    {
        // The cost table is keyed by the step as a string. A missing row gives 0, which the slot
        // shows as free.
        LuckyCardReqInfo luckyCardReqInfo = ConfigManager.inst.DB_LuckyCardReq.GetData(step.ToString());
        if (null != luckyCardReqInfo)
        {
            return luckyCardReqInfo.reqValue;
        }

        return 0;
    }

    /// <summary>
    /// 通过位置获取卡片数据
    /// </summary>
    public DB.IapLuckyCardData.PoolCardData GetCardDataByIndex(long index)
    {
        DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
        if (null != iapLuckyCardData)
        {
            // The index is zero-based into the card list; anything out of range gives null.
            if (index >= 0 && index < iapLuckyCardData.TmpPoolData.CardDataList.Count)
            {
                return iapLuckyCardData.TmpPoolData.CardDataList[(int)index];
            }
        }

        return null;
    }

    /// <summary>
    /// 通过位置值获取卡片数据
    /// </summary>
    public DB.IapLuckyCardData.PoolCardData GetCardDataByPos(long pos)
    {
        DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
        if (null != iapLuckyCardData)
        {
            // Matches on each card's Pos value, not its place in the list, and returns the first
            // match.
            List<DB.IapLuckyCardData.PoolCardData> cardDataList = iapLuckyCardData.TmpPoolData.CardDataList;
            int cnt = cardDataList.Count;
            for (int i = 0; i < cnt; ++i)
            {
                if (cardDataList[i].Pos == pos)
                {
                    return cardDataList[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 是否是最佳道具
    /// </summary>
    public bool IsBestItem(long pos)
    {
        DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
        if (null != iapLuckyCardData)
        {
            // Best is compared with the argument as given; LuckyCardSlot passes either a Pos2Index
            // result or its slot index.
            if (iapLuckyCardData.TmpPoolData.Best == pos)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// pos转换为Slot索引
    /// </summary>
    public long Pos2Index(long pos)
    {
        DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
        if (null != iapLuckyCardData)
        {
            List<DB.IapLuckyCardData.PoolCardData> cardDataList = iapLuckyCardData.TmpPoolData.CardDataList;
            int cnt = cardDataList.Count;
            for (int i = 0; i < cnt; ++i)
            {
                // Returns a one-based list position, so Pos 7 stored at list index 2 gives 3. A
                // pos of 0 or less, or no match, gives -1.
                if (pos > 0 && cardDataList[i].Pos == pos)
                {
                    return i + 1;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// 卡片是否发生作用
    /// </summary>
    public bool IsCardActived(DB.IapLuckyCardData.PoolCardData poolCardData)
    {
        // Finds the first card whose Step is one more than this card's. A plain item card there
        // means this card took effect; a multiplier card passes the question on down the chain.
        // For example, with multipliers at steps 2 and 3 and an item at step 4, the step-2 card
        // counts as active. With no next step, the result is false.
        if (null != poolCardData)
        {
            long srcStep = poolCardData.Step;

            DB.IapLuckyCardData iapLuckyCardData = DB.DBManager.inst.DB_IapLuckyCard.Get();
            if (null != iapLuckyCardData)
            {
                List<DB.IapLuckyCardData.PoolCardData> cardDataList = iapLuckyCardData.TmpPoolData.CardDataList;
                int cnt = cardDataList.Count;
                for (int i = 0; i < cnt; ++i)
                {
                    if (cardDataList[i].Step == srcStep + 1)
                    {
                        if (false == cardDataList[i].IsMultiplier)
                        {
                            return true;
                        }
                        else
                        {
                            return this.IsCardActived(cardDataList[i]);
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 弹出购买提示
    /// </summary>
    public void ConfirmGetMore()
    {
        MessageBoxWith1Button.Parameter data = new MessageBoxWith1Button.Parameter();
        data.Title = Utils.XLAT("fate_casino_items_not_enough_title");
        data.Content = Utils.XLAT("fate_casino_items_not_enough_description");
        data.Okay = Utils.XLAT("fate_casino_get_more_button");
        // Confirming the popup opens the IAP store.
        data.OkayCallback = delegate ()
        {
            Utils.ShowIAPStore();
        };

        UI.UIManager.inst.OpenPopup("MessageBoxWith1Button", data);
    }

    public void ShowHistory(bool isFromShare, DB.IapLuckyCardData.PoolData poolData)
    {
        UI.UIManager.inst.OpenPopup("LuckyCard/LuckyCardHistoryPopup", new LuckyCardHistoryPopup.Parameter()
        {
            isFromShare = isFromShare,
            poolData = poolData,
        });
    }

    public void ShareLucky(bool isKingdomChannel = false)
    {
        int lastShareTime = PlayerPrefsEx.GetIntByUid(LUCKY_CARD_SHARE_TIME);
        // Shares closer than 300 apart on the server timestamp are refused with a toast, and no
        // request is sent.
        if (NetServerTime.inst.ServerTimestamp - lastShareTime < 300)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_share_cooldown_notice"));
            return;
        }

        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("IapLuckyCard:share").SendRequest(postData, (ret, data) =>
        {
            if (ret)
            {
                Hashtable ht = data as Hashtable;
                // shareId stays -1 unless the reply carries one, and -1 skips posting to chat.
                long shareId = -1;

                if (null != ht)
                {
                    if (ht["share_id"] != null)
                    {
                        DB.DatabaseTools.UpdateData(ht, "share_id", ref shareId);

                        if (shareId != -1)
                        {
                            // The share time is recorded only when the chat post succeeds, so a
                            // failed share does not start the cooldown.
                            if (ChatMessageManager.SendLuckyCardView(NetServerTime.inst.ServerTimestamp, PlayerData.inst.uid, shareId, isKingdomChannel))
                            {
                                PlayerPrefsEx.SetIntByUid(LUCKY_CARD_SHARE_TIME, NetServerTime.inst.ServerTimestamp);
                            }
                        }
                    }
                }
            }
        });
    }
}
