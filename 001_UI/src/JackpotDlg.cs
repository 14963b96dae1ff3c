/*
 * Runs a jackpot slot-machine dialog and holds the jackpot figures it shows. JackpotPayload is a
 * lazily created singleton. It decodes server hashtables into pool amounts and a winner list,
 * animates a label counting up or rolling down, and raises onJackpotDataUpdated at the end of each
 * decode. JackpotDlg listens to that event while shown and starts bets through CasinoFunHelper. On
 * a result it spins the slot textures, stops them one at a time, plays win and collection effects,
 * then rolls the reward off the jackpot label. A type 3 decode is cached, and UpdateDataByCache
 * re-decodes it as a normal update after the roll-down or when the dialog closes.
 */
using DB;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

#region CLASS: JackpotRankInfo
/// <summary>
/// One winner entry built by Decode from an element of the server's top1_list, read from the keys
/// name, acronym, portrait, icon, lord_title, uid, world_id, gold and jackpot_time.
/// </summary>
public class JackpotRankInfo
{
    public string winner;
    public string winnerAllianceAcronym;
    public string winnerPortrait;
    public string winnerImage;
    public long winnerLordTitleId;
    public long winnerUid;
    public long winTime;
    public long winnerKingdom;
    public long winGoldAmount;
}
#endregion

#region CLASS: JackpotPayload
/// <summary>
/// Shared jackpot state for the dialog: amounts, winner lists and the coroutine that animates the
/// jackpot label, all reached through Instance.
/// </summary>
public class JackpotPayload
{
    #region Properties
    /// <summary>
    /// Invoked at the end of Decode with the raw hashtable; JackpotDlg subscribes while it is
    /// shown.
    /// </summary>
    public System.Action<Hashtable> onJackpotDataUpdated;

    /// <summary>
    /// Divisor on the seconds between two decodes, so a count-up spreads the gap over one twentieth
    /// of that time.
    /// </summary>
    private float delayTimeFactor = 20f;
    private Coroutine coroutine;

    /// <summary>
    /// Total seconds a reward roll-down lasts; with the 0.1 second tick below this gives 45 steps.
    /// </summary>
    private float rollingDownUpdateTime = 4.5f;
    private float rollingDownUpdateRate = 0.1f;
    /// <summary>
    /// Single shared animation coroutine; each new count-up or roll-down stops the previous one
    /// before replacing it.
    /// </summary>
    private Coroutine jackpotCounterCoroutine;

    /// <summary>
    /// Last hashtable passed to Decode, kept so a type 3 result can be replayed as a normal update
    /// later.
    /// </summary>
    private Hashtable cacheJackpotData = new Hashtable();

    /// <summary>
    /// Used as the elapsed time on the first decode, when there is no earlier timestamp to
    /// subtract.
    /// </summary>
    private float intervalRequestTime = 600f;
    /// <summary>
    /// Value currently shown on the label; animations move it toward currentJackpot or down to
    /// zero.
    /// </summary>
    private long jackpotCounter = 0L;

    /// <summary>
    /// Server timestamp and jackpot amount recorded at the previous decode; zero means no decode
    /// has happened yet.
    /// </summary>
    private int updateTime = 0;
    private int intervalUpdateTime = 0;

    private long updateJackpot = 0L;
    private long intervalUpdateJackpot = 0L;

    private List<JackpotRankInfo> jackpotRankInfoList = new List<JackpotRankInfo>();
    private List<JackpotRankInfo> lastJackpotRankInfoList = new List<JackpotRankInfo>();

    public float IntervalRequestTime
    {
        get { return intervalRequestTime; }
    }

    public int IntervalUpdateTime
    {
        get { return intervalUpdateTime; }
    }

    public long IntervalUpdateJackpot
    {
        get { return intervalUpdateJackpot; }
    }

    private long currentJackpot = 0L;
    public long CurrentJackpot
    {
        get { return currentJackpot; }
        set { currentJackpot = value; }
    }

    private long baseJackpot = 0L;
    public long BaseJackpot
    {
        get { return baseJackpot; }
        set { baseJackpot = value; }
    }

    private long rewardJackpot = 0L;
    public long RewardJackpot
    {
        get { return rewardJackpot; }
        set { rewardJackpot = value; }
    }

    /// <summary>
    /// Sorts the stored list in place by winTime, newest first, on every read, so callers get and
    /// share the sorted list itself.
    /// </summary>
    public List<JackpotRankInfo> JackpotRankInfoList
    {
        get
        {
            jackpotRankInfoList.Sort(delegate (JackpotRankInfo a, JackpotRankInfo b)
            {
                return b.winTime.CompareTo(a.winTime);
            });
            return jackpotRankInfoList;
        }
    }

    public List<JackpotRankInfo> LastJackpotRankInfoList
    {
        get { return lastJackpotRankInfoList; }
        set { lastJackpotRankInfoList = value; }
    }

    /// <summary>
    /// True when the current list has at least one winner, matched by uid and winTime together,
    /// that the list from the previous decode lacks. It is false when the current list is empty,
    /// even if the previous one had entries.
    /// </summary>
    public bool NeedRefreshRankContent
    {
        get
        {
            if (HasJackpotRankInfo && lastJackpotRankInfoList != null)
            {
                for (int i = 0; i < jackpotRankInfoList.Count; i++)
                {
                    JackpotRankInfo isFind = lastJackpotRankInfoList.Find(delegate (JackpotRankInfo x)
                    {
                        return x.winnerUid == jackpotRankInfoList[i].winnerUid &&
                        x.winTime == jackpotRankInfoList[i].winTime;
                    });
                    if (isFind == null)
                        return true;
                }
            }
            return false;
        }
    }

    public bool HasJackpotRankInfo
    {
        get
        {
            if (jackpotRankInfoList != null && jackpotRankInfoList.Count > 0)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Reward item named by the jackpot_base_reward_id config entry, or null when that entry is
    /// missing.
    /// </summary>
    public ItemStaticInfo BaseRewardInfo
    {
        get
        {
            GameConfigInfo gc = ConfigManager.inst.DB_GameConfig.GetData("jackpot_base_reward_id");
            if (gc != null)
            {
                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(gc.ValueString);
                return item;
            }
            return null;
        }
    }

    public int BaseRewardCount
    {
        get
        {
            GameConfigInfo gc = ConfigManager.inst.DB_GameConfig.GetData("jackpot_base_reward_value");
            if (gc != null)
            {
                return gc.ValueInt;
            }
            return 0;
        }
    }
    #endregion

    #region Singleton
    private static JackpotPayload instance;
    /// <summary>
    /// Created on first access, with no locking, so it relies on main-thread use.
    /// </summary>
    public static JackpotPayload Instance
    {
        get
        {
            if (instance == null)
                instance = new JackpotPayload();
            return instance;
        }
    }
    #endregion

    #region Public methods

    #region jackpot logic
    /// <summary>
    /// after draw jackpot, cd back to reset
    /// </summary>
    public void Decode(Hashtable data)
    {
        if (data == null)
            return;

        // Cached before parsing so UpdateDataByCache can replay this exact payload.
        cacheJackpotData = data;
        if (data["base_gold"] != null)
        {
            DatabaseTools.UpdateData(data, "base_gold", ref baseJackpot);
        }

        if (data["jackpot_gold"] != null)
        {
            DatabaseTools.UpdateData(data, "jackpot_gold", ref currentJackpot);
        }

        // A missing reward_gold resets the reward to zero, which makes ShowJackpotRollDown finish
        // at once.
        if (data["reward_gold"] != null)
        {
            DatabaseTools.UpdateData(data, "reward_gold", ref rewardJackpot);
        }
        else
        {
            rewardJackpot = 0L;
        }

        long type = -1L;
        if (data["type"] != null)
        {
            DatabaseTools.UpdateData(data, "type", ref type);
            // A type 3 result shows the reward amount as the jackpot, and it also skips the winner
            // list below.
            if (type == 3L)
            {
                currentJackpot = rewardJackpot;
            }
        }

        // Snapshot of the previous winners, taken before the list is cleared.
        // NeedRefreshRankContent compares against it, and the dialog falls back to it when the new
        // list is empty.
        lastJackpotRankInfoList = new List<JackpotRankInfo>(jackpotRankInfoList.ToArray());
        jackpotRankInfoList.Clear();
        ArrayList top1List = new ArrayList();
        // For type 3 the list stays empty after the clear above, so the dialog shows the snapshot
        // until the cached data is replayed.
        if (data["top1_list"] != null && type != 3L)
        {
            DatabaseTools.CheckAndParseOrgData(data["top1_list"], out top1List);
            if (top1List != null && top1List.Count > 0)
            {
                for (int i = 0; i < top1List.Count; i++)
                {
                    Hashtable imsg = top1List[i] as Hashtable;
                    if (imsg != null)
                    {
                        string name = string.Empty;
                        string acronym = string.Empty;
                        // Defaults used when an entry lacks a key; portrait falls back to "0"
                        // rather than an empty string.
                        string portrait = "0";
                        string image = string.Empty;
                        long lord_title = 0L;
                        long uid = 0L;
                        long time = 0L;
                        long kingdom = 0L;
                        long gold = 0L;
                        DatabaseTools.UpdateData(imsg, "name", ref name);
                        DatabaseTools.UpdateData(imsg, "acronym", ref acronym);
                        DatabaseTools.UpdateData(imsg, "portrait", ref portrait);
                        DatabaseTools.UpdateData(imsg, "icon", ref image);
                        DatabaseTools.UpdateData(imsg, "lord_title", ref lord_title);
                        DatabaseTools.UpdateData(imsg, "uid", ref uid);
                        DatabaseTools.UpdateData(imsg, "world_id", ref kingdom);
                        DatabaseTools.UpdateData(imsg, "gold", ref gold);
                        DatabaseTools.UpdateData(imsg, "jackpot_time", ref time);

                        JackpotRankInfo info = new JackpotRankInfo();
                        info.winner = name;
                        info.winnerAllianceAcronym = acronym;
                        info.winnerPortrait = portrait;
                        info.winnerLordTitleId = lord_title;
                        info.winnerImage = image;
                        info.winnerUid = uid;
                        info.winnerKingdom = kingdom;
                        info.winGoldAmount = gold;
                        info.winTime = time;
                        jackpotRankInfoList.Add(info);
                    }
                }
            }
        }

        // Seconds since the previous decode. On the first decode updateTime is 0, so 600 is used;
        // a decode 300 seconds after the last gives 300.
        intervalUpdateTime = updateTime == 0 ? (int)intervalRequestTime : NetServerTime.inst.ServerTimestamp - updateTime;
        // Growth of the pool since the previous decode. The first decode gives 0; going from 10000
        // to 12000 gives 2000, and a drop such as after a draw is clamped to 0 below.
        intervalUpdateJackpot = updateJackpot == 0 ? updateJackpot : currentJackpot - updateJackpot;
        if (intervalUpdateJackpot < 0)
            intervalUpdateJackpot = 0L;

        // Recorded after the intervals are computed, so the next decode measures from this one.
        updateTime = NetServerTime.inst.ServerTimestamp;
        updateJackpot = currentJackpot;

        // Raised last, so listeners read fully updated amounts and winner lists.
        if (onJackpotDataUpdated != null)
        {
            onJackpotDataUpdated(data);
        }
    }

    public void Initialize()
    {
        // Passing no callback takes the SendLoader branch of RequestServerData.
        RequestServerData(null);
        StopCoroutine(coroutine);
    }

    public void Dispose()
    {
        StopCoroutine(coroutine);
        StopCoroutine(jackpotCounterCoroutine);
    }

    /// <summary>
    /// With a callback the request uses SendRequest and forwards the result. Without one it uses
    /// SendLoader. Decode runs in either case only when the request succeeds.
    /// </summary>
    public void RequestServerData(System.Action<bool, object> callback)
    {
        if (callback != null)
        {
            MessageHub.inst.GetPortByAction("jackpot:getJackpotInfo").SendRequest(null, delegate (bool ret, object data)
            {
                if (ret)
                {
                    Decode(data as Hashtable);
                }
                if (callback != null)
                {
                    callback(ret, data);
                }
            }, true);
        }
        else
        {
            MessageHub.inst.GetPortByAction("jackpot:getJackpotInfo").SendLoader(null, delegate (bool ret, object data)
            {
                if (ret)
                {
                    Decode(data as Hashtable);
                }
            }, false, false);
        }
    }

    /// <summary>
    /// Shows currentJackpot on the label, either at once or by counting up from jackpotCounter. It
    /// jumps straight there when slam is set, when the pool has not grown past the counter, or when
    /// no interval is known.
    /// </summary>
    public void ShowCurrentJackpot(UILabel jackpotText, bool slam = true, float rollupTime = 0)
    {
        float currentGap = currentJackpot - jackpotCounter;

        if (intervalUpdateTime <= 0 || currentGap <= 0 || slam)
        {
            jackpotCounter = currentJackpot;
            jackpotText.text = currentJackpot.ToString();
        }
        else if (intervalUpdateTime > 0)
        {
            // Without a rollupTime the label rises one unit per tick over interval/20 seconds. For
            // a 600 second interval and a gap of 300 that is 600/20/300 = 0.1 seconds per unit, so
            // the label catches up after 30 seconds.
            float deltaTime = intervalUpdateTime / delayTimeFactor / (float)currentGap;
            int deltaJackpot = 1;

            // With a rollupTime the tick is fixed at 0.1 seconds and the step grows instead. A 4.5
            // second rollup has 45 ticks, so a gap of 900 rises 20 per tick.
            if (rollupTime > 0)
            {
                deltaTime = rollingDownUpdateRate;
                deltaJackpot = (int)Mathf.Floor(currentGap / (rollupTime / deltaTime));
            }

            jackpotText.text = jackpotCounter.ToString();
            // Stops any running count-up or roll-down so only one animation writes to
            // jackpotCounter.
            StopCoroutine(jackpotCounterCoroutine);
            jackpotCounterCoroutine = Utils.ExecuteInIntervalTime(deltaTime, delegate ()
            {
                jackpotCounter += deltaJackpot;
                // Clamped because the last step can overshoot the target.
                if (jackpotCounter > currentJackpot)
                {
                    jackpotCounter = currentJackpot;
                }
                // The label may be destroyed while the animation still runs, so it is checked on
                // each tick.
                if (jackpotText != null)
                    jackpotText.text = jackpotCounter.ToString();
            });
        }
    }

    /// <summary>
    /// Counts the label down from rewardJackpot to zero in fixed 0.1 second steps, then calls
    /// onFinished. A reward of zero or less calls onFinished at once.
    /// </summary>
    public void ShowJackpotRollDown(UILabel jackpotText, System.Action onFinished)
    {
        if (rewardJackpot <= 0)
        {
            if (onFinished != null)
            {
                onFinished();
            }
            return;
        }

        jackpotCounter = rewardJackpot;
        jackpotText.text = jackpotCounter.ToString();

        float currentGap = rewardJackpot;
        // Step per tick is reward / (4.5 / 0.1); a reward of 9000 drops 200 per tick.
        int deltaJackpot = (int)(currentGap / (rollingDownUpdateTime / rollingDownUpdateRate));

        StopCoroutine(jackpotCounterCoroutine);
        jackpotCounterCoroutine = Utils.ExecuteInIntervalTime(rollingDownUpdateRate, delegate ()
        {
            jackpotCounter -= deltaJackpot;
            // At zero the animation ends and onFinished runs; the dialog uses this to replay
            // cached data and re-enable its bet buttons.
            if (jackpotCounter <= 0)
            {
                jackpotCounter = 0;
                StopCoroutine(jackpotCounterCoroutine);
                jackpotCounterCoroutine = null;
                if (onFinished != null)
                {
                    onFinished();
                }
                return;
            }
            if (jackpotText != null)
                jackpotText.text = jackpotCounter.ToString();
        });
    }

    /// <summary>
    /// server will send back normal data in a little while after receiving draw
    /// so if batch message has result, apply cache data here
    /// </summary>
    public void UpdateDataByCache()
    {
        long type = -1L;
        if (cacheJackpotData != null)
        {
            DatabaseTools.UpdateData(cacheJackpotData, "type", ref type);
            // Only a cached type 3 result is replayed. Its type is overwritten with -1 so Decode
            // keeps the reward figure out of currentJackpot and parses top1_list this time.
            if (type == 3L)
            {
                cacheJackpotData["type"] = -1;
                Decode(cacheJackpotData);
            }
        }
    }
    #endregion

    public void StopUpdateJackpotMeter()
    {
        StopCoroutine(jackpotCounterCoroutine);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Ignores null so callers can pass a coroutine field that was never started.
    /// </summary>
    private void StopCoroutine(Coroutine cor)
    {
        if (cor != null)
        {
            Utils.StopCoroutine(cor);
            cor = null;
        }
    }
    #endregion
}
#endregion

#region CLASS: JackpotDlg
public class JackpotDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        /// <summary>
        /// Parameter field not read by the code below.
        /// </summary>
        public bool activeOpened;
    }

    #region Inspector Settings
    public UILabel jackpot;
    public UILabel noWinHistory;
    public UILabel costGoldCount;

    public UIButton propsBetButton;
    public UIButton coinsBetButton;

    public UITexture[] itemSlot;
    public GameObject[] itemStopEffect;
    public GameObject[] itemSingleMultiEffect;
    public GameObject[] itemFiveMultiEffect;
    public GameObject crystalBallEffect;
    public GameObject bigWinCoinEffect;
    public GameObject bigWinFireworkEffect;

    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject itemPrefab;
    public GameObject itemRoot;
    #endregion

    #region Private
    /// <summary>
    /// Rank rows keyed by their position in the list, so ClearData can return each one to the pool.
    /// </summary>
    private Dictionary<int, JackpotRankSlotRenderer> itemDict = new Dictionary<int, JackpotRankSlotRenderer>();
    private GameObjectPool itemPool = new GameObjectPool();
    /// <summary>
    /// Index of the last slot told to stop. The value -1 means no slot is stopping yet and no stop
    /// sequence is running; UpdateJackpotContent waits on this.
    /// </summary>
    private int stopSlotIndex = -1;
    /// <summary>
    /// Seconds between one slot stopping and the next.
    /// </summary>
    private float stopTimeDuration = 1.05f;
    /// <summary>
    /// One flag per slot for up to five slots; 1 marks a slot that has shown its final item.
    /// </summary>
    private int[] stopSlotFlag = new int[5];

    /// <summary>
    /// False from the start of a spin until the collect effect plays, so OnClose can still play it
    /// if the dialog closes first.
    /// </summary>
    private bool rewardCollected = true;
    private long curWinType = 0;
    private long curWinRewardId = 0;

    private Color costGoldTextColor;
    #endregion

    #region virtual functions
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        itemPool.Initialize(itemPrefab, itemRoot);
        // Kept so CheckBetButtonStatus can restore the label color after showing it in red.
        costGoldTextColor = costGoldCount.color;
        AddEventHandler();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        RemoveEventHandler();
        ClearStatus();
        ClearData();
        ClearSlotData();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Plays any reward collection the player skipped by closing mid-spin or before closing the
        // reward popup.
        if (!rewardCollected)
        {
            ShowWinCollectEffect(curWinType, curWinRewardId);
        }
        // Replays any cached type 3 result so the payload leaves the draw state after the dialog
        // closes.
        JackpotPayload.Instance.UpdateDataByCache();
    }
    #endregion

    public void OnPropsBetBtnPressed()
    {
        GambleJackpot("other");
    }

    public void OnCoinsBetBtnPressed()
    {
        // Gold is checked here, not in CheckBetButtonStatus, so the coins button stays enabled and
        // opens the vault popup when gold is short.
        if (PlayerData.inst.userData.currency.gold < ConfigManager.inst.DB_CasinoJackpot.CostCoins2Play)
        {
            UIManager.inst.OpenPopup("Vault/VaultConfirmationPopup", new VaultConfirmationPopup.Parameter
            {
                confirmType = VaultConfirmationPopup.ConfirmType.TO_EARN,
            });
        }
        else
        {
            GambleJackpot("gold");
        }
    }

    private void GambleJackpot(string betType)
    {
        // CasinoFunHelper reports the win type and reward item id; they are stored so OnClose can
        // collect the reward if the dialog shuts mid-spin.
        System.Action<long, long> onWinTypeEventReceived = delegate (long winType, long winRewardId)
        {
            curWinType = winType;
            curWinRewardId = winRewardId;

            PlayJackpot(curWinType, curWinRewardId);
        };
        CasinoFunHelper.Instance.GambleJackpot(betType, onWinTypeEventReceived);
    }

    #region update ui
    private void ClearData()
    {
        // Each renderer is cleared, hidden and returned to the pool before the dictionary and pool
        // are emptied.
        using (var iter = itemDict.GetEnumerator())
        {
            while (iter.MoveNext())
            {
                iter.Current.Value.ClearData();
                GameObject go = iter.Current.Value.gameObject;
                go.SetActive(false);
                itemPool.Release(go);
            }
        }
        itemDict.Clear();
        itemPool.Clear();
    }

    private void ClearSlotData()
    {
        for (int i = 0; i < itemSlot.Length; i++)
        {
            BuilderFactory.Instance.Release(itemSlot[i]);
        }
    }

    private void Reposition()
    {
        grid.repositionNow = true;
        grid.Reposition();
        scrollView.ResetPosition();

        // The scroll view is deactivated and reactivated right after the grid is laid out again.
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }

    private JackpotRankSlotRenderer CreateItemRenderer(JackpotRankInfo jri, bool showDividingLine)
    {
        GameObject itemGo = itemPool.AddChild(grid.gameObject);
        itemGo.SetActive(true);
        JackpotRankSlotRenderer itemRenderer = itemGo.GetComponent<JackpotRankSlotRenderer>();
        itemRenderer.SetData(jri, showDividingLine);

        return itemRenderer;
    }

    private void UpdateUI()
    {
        // Old rows are removed first because ShowRankingContent adds to itemDict with index keys,
        // and Add would fail on a key already present.
        ClearData();
        UpdataNPC();
        CheckBetButtonStatus();
        ShowCurrentJackpot(true);
        ShowRankingContent();
        ShowJackpotDefaultContent();
    }

    private void UpdataNPC()
    {
        Transform npc = transform.Find("Content/TableZone/npc");
        if (npc != null)
        {
            UITexture texture = npc.GetComponent<UITexture>();
            if (texture != null)
            {
                Utils.SetPortrait(texture, "Texture/STATIC_TEXTURE/tutorial_npc_03");
            }
        }
    }

    /// <summary>
    /// Builds one row per winner, newest first. A divider appears under every row except the last.
    /// </summary>
    private void ShowRankingContent()
    {
        List<JackpotRankInfo> showList = JackpotPayload.Instance.JackpotRankInfoList;
        // An empty current list, as after a type 3 decode, falls back to the previous winners so
        // the panel does not go blank during a draw.
        if (showList != null && showList.Count == 0)
        {
            showList = JackpotPayload.Instance.LastJackpotRankInfoList;
        }

        if (showList != null)
        {
            for (int i = 0; i < showList.Count; i++)
            {
                JackpotRankSlotRenderer item = CreateItemRenderer(showList[i], (i != showList.Count - 1));
                itemDict.Add(i, item);
            }
        }

        // The no-history label shows only when neither list has any entries.
        NGUITools.SetActive(noWinHistory.gameObject, showList == null || (showList != null && showList.Count <= 0) ? true : false);

        Reposition();
    }

    private void ShowCurrentJackpot(bool slam = true, float rollupTime = 0f)
    {
        JackpotPayload.Instance.ShowCurrentJackpot(jackpot, slam, rollupTime);
    }
    #endregion

    #region server msg callback
    /// <summary>
    /// Animates the label toward the new pool without slamming. The value -1 is what type holds
    /// when no type is read, and that case uses a fixed 4.5 second rollup. Any read type counts up
    /// at the interval-based pace instead.
    /// </summary>
    private void OnJackpotDataUpdated(Hashtable data)
    {
        if (data == null)
            return;

        long type = -1L;
        DatabaseTools.UpdateData(data, "type", ref type);
        ShowCurrentJackpot(false, type != -1L ? 0f : 4.5f);

        // The rank panel is rebuilt only for non-draw updates whose winners differ from the
        // previous decode.
        if (data["top1_list"] != null && type != 3L)
        {
            if (JackpotPayload.Instance.NeedRefreshRankContent)
            {
                StartCoroutine(UpdateJackpotContent());
            }
        }
    }
    #endregion

    #region update content
    /// <summary>
    /// Waits one frame, then until no spin is stopping, so rows are not rebuilt while the slots are
    /// still animating.
    /// </summary>
    private IEnumerator UpdateJackpotContent()
    {
        yield return null;
        while (stopSlotIndex != -1)
        {
            yield return null;
        }
        ClearData();
        ShowRankingContent();
    }
    #endregion

    #region jackpot effects
    private void PlayJackpot(long winType = 0, long winRewardId = 0)
    {
        StartCoroutine(Play2WinJackpot(winType, winRewardId));
    }

    /// <summary>
    /// Spins and stops the slots, then shows the win. Bet buttons stay disabled until the jackpot
    /// roll-down at the end finishes.
    /// </summary>
    private IEnumerator Play2WinJackpot(long winType, long winRewardId)
    {
        CheckBetButtonStatus(false);
        ClearStatus();
        ShowCrystalEffect();
        rewardCollected = false;

        yield return null;
        AudioManager.Instance.StopAndPlaySound("sfx_city_jackpot_start");

        yield return null;
        int itemEachSlotCount = ConfigManager.inst.DB_CasinoJackpot.ItemEachSlotCount;
        int jackpotSlotCount = ConfigManager.inst.DB_CasinoJackpot.JackpotSlotCount;
        // Each pair holds a slot index and the item ids that slot cycles through; its last id is
        // the final result.
        List<KeyValuePair<int, List<long>>> jackpotData = ConfigManager.inst.DB_CasinoJackpot.GetJackpotData(winType, winRewardId);

        if (jackpotData != null)
        {
            int itemIndex = 0;
            float delayChangeTime = 0.25f;
            float delayChangeOffset = 0.015f;

            bool stopJackpot = false;
            // Each pass draws every slot once and then waits delayChangeTime. Slots not yet
            // stopped show itemIndex, and stopped slots show their final item.
            while (!stopJackpot)
            {
                yield return null;
                for (int i = 0; i < jackpotSlotCount; i++)
                {
                    KeyValuePair<int, List<long>> item = jackpotData.Find(delegate (KeyValuePair<int, List<long>> x)
                    {
                        return x.Key == i;
                    });

                    // The loop ends after the pass in which the last slot has been told to stop,
                    // so that slot draws its final item first.
                    if (stopSlotIndex == (jackpotSlotCount - 1))
                    {
                        stopJackpot = true;
                    }

                    if (i <= stopSlotIndex)
                    {
                        ShowItemInfo(item, i, item.Value.Count - 1);
                    }
                    else
                    {
                        ShowItemInfo(item, i, itemIndex);
                    }
                }

                itemIndex++;
                // After one pass through the strip, itemIndex restarts and PrepareStopJackpot
                // begins stopping slots. The stopSlotIndex test keeps that from starting twice.
                if (itemIndex > itemEachSlotCount && stopSlotIndex == -1)
                {
                    itemIndex = 0;
                    StartCoroutine(PrepareStopJackpot());
                }

                // Spins speed up for the first two thirds of the strip and slow down after. With
                // 10 items per slot, indices 1 to 6 cut the delay by 0.015 each, from 0.25 to
                // 0.16. From index 7 on it grows by 0.0375 per pass.
                if ((float)itemIndex / itemEachSlotCount < 0.6666667f)
                {
                    delayChangeTime -= delayChangeOffset;
                }
                else
                {
                    delayChangeTime += delayChangeOffset * 2.5f;
                }
                yield return new WaitForSeconds(delayChangeTime);
            }
        }
        yield return null;
        ShowCrystalEffect(false);
        ShowItemWinEffect(winType, winRewardId, jackpotData);

        // Non-draw wins show a reward popup and collect when it closes. A type 3 draw collects at
        // once.
        if (winType != 3)
        {
            UIManager.inst.OpenPopup("Jackpot/JackpotRewardPopup", new JackpotRewardPopup.Parameter
            {
                winType = winType,
                extraItemId = winRewardId,
                onPopupClosed = delegate ()
                {
                    ShowWinCollectEffect(winType, winRewardId);
                }
            });
        }
        else
        {
            ShowWinCollectEffect(winType, winRewardId);
        }

        yield return null;
        // Resetting stopSlotIndex releases a waiting UpdateJackpotContent.
        stopSlotIndex = -1;
        curWinType = 0;
        yield return null;
        // When the reward has rolled off the label, cached draw data is replayed and the bet
        // buttons come back.
        JackpotPayload.Instance.ShowJackpotRollDown(jackpot, delegate
        {
            CheckJackpotRankStatus();
            CheckBetButtonStatus(true);
        });
    }

    /// <summary>
    /// Draws one item of a slot's strip into its texture. An index past the strip draws nothing,
    /// which happens when itemIndex reaches ItemEachSlotCount.
    /// </summary>
    private void ShowItemInfo(KeyValuePair<int, List<long>> pair, int slot, int itemIndex)
    {
        if (itemIndex < pair.Value.Count)
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(pair.Value[itemIndex]);
            string image = "icon_jackpot_gold";
            string itemImagePath = (itemSlot[slot].mainTexture != null) ? itemSlot[slot].mainTexture.name : string.Empty;
            bool isLast = (itemIndex == pair.Value.Count - 1);

            // Once stopped, a slot still gets its last item on every pass. Returning while the
            // texture already shows that image, or the gold icon, keeps the stop effect and sounds
            // from repeating.
            if (stopSlotFlag[slot] == 1)
            {
                if ((item != null && item.Image == itemImagePath) ||
                    image == itemImagePath)
                {
                    return;
                }
            }

            string path = string.Empty;
            if (item != null)
                path = item.ImagePath;
            else if (pair.Value[itemIndex] == -1)
                path = "Texture/ItemIcons/" + image;

            if (!string.IsNullOrEmpty(path))
            {
                bool isArt = System.IO.File.Exists("Assets/__RawArtData/Resources/" + path + ".png");
                BuilderFactory.Instance.Release(itemSlot[slot]);
                BuilderFactory.Instance.HandyBuild(itemSlot[slot], path, null, !isArt);
            }

            // Reaching the final item marks the slot stopped and swaps the spin sound for a stop
            // sound, which is a special one for the gold icon.
            if (isLast)
            {
                stopSlotFlag[slot] = 1;
                ShowItemStopEffect(slot);
                AudioManager.Instance.StopSound("sfx_city_jackpot_start");
                if (pair.Value[itemIndex] != -1)
                {
                    AudioManager.Instance.StopAndPlaySound("sfx_city_jackpot_item");
                }
                else
                {
                    AudioManager.Instance.StopAndPlaySound("sfx_city_jackpot_item_special");
                }
            }
        }
    }

    /// <summary>
    /// Fills the collection animator with the base reward, if configured, and then the win item.
    /// Type 0 collects only the base reward. Type 1 adds the win item once and type 2 five times.
    /// Any other type returns before collecting, and so does a win id with no item entry.
    /// </summary>
    private void ShowWinCollectEffect(long winType, long winRewardId)
    {
        rewardCollected = true;

        RewardsCollectionAnimator.Instance.Clear();
        ItemRewardInfo.Data item = new ItemRewardInfo.Data();

        ItemStaticInfo info = JackpotPayload.Instance.BaseRewardInfo;
        if (info != null)
        {
            item.icon = info.ImagePath;
            item.count = JackpotPayload.Instance.BaseRewardCount;
            RewardsCollectionAnimator.Instance.items.Add(item);
        }

        if (winType == 0)
        {
            RewardsCollectionAnimator.Instance.CollectItems(false);
            return;
        }

        int playCount = 0;
        switch (winType)
        {
            case 1: playCount = 1; break;
            case 2: playCount = 5; break;
            default: return;
        }

        ItemRewardInfo.Data winItem = new ItemRewardInfo.Data();
        ResRewardsInfo.Data resItem = new ResRewardsInfo.Data();
        winItem.count = resItem.count = 1;

        ItemStaticInfo winInfo = ConfigManager.inst.DB_Items.GetItem(winRewardId);
        if (winInfo != null)
        {
            winItem.icon = winInfo.ImagePath;

            for (int i = 0; i < playCount; i++)
            {
                RewardsCollectionAnimator.Instance.items.Add(winItem);
            }
            RewardsCollectionAnimator.Instance.CollectItems(false);
        }
    }

    private void ClearStatus()
    {
        // ClearStatus indexes all three per-slot effect arrays by itemStopEffect's length, so they
        // must be at least that long.
        for (int i = 0; i < stopSlotFlag.Length; i++)
        {
            stopSlotFlag[i] = 0;
        }

        for (int effectIndex = 0; effectIndex < itemStopEffect.Length; effectIndex++)
        {
            NGUITools.SetActive(itemStopEffect[effectIndex], false);
            NGUITools.SetActive(itemSingleMultiEffect[effectIndex], false);
            NGUITools.SetActive(itemFiveMultiEffect[effectIndex], false);
        }

        NGUITools.SetActive(crystalBallEffect, false);
        NGUITools.SetActive(bigWinCoinEffect, false);
        NGUITools.SetActive(bigWinFireworkEffect, false);
    }

    private void ShowItemStopEffect(int slot, bool show = true)
    {
        NGUITools.SetActive(itemStopEffect[slot], show);
    }

    /// <summary>
    /// Lights the win effect on each slot whose final item is the won item. The type 3 branch also
    /// rebuilds the rank panel, once per matching slot.
    /// </summary>
    private void ShowItemWinEffect(long winType, long winRewardId, List<KeyValuePair<int, List<long>>> jackpotData)
    {
        int jackpotSlotCount = ConfigManager.inst.DB_CasinoJackpot.JackpotSlotCount;
        for (int i = 0; i < jackpotSlotCount; i++)
        {
            KeyValuePair<int, List<long>> isFind = jackpotData.Find(delegate (KeyValuePair<int, List<long>> x)
            {
                return x.Key == i;
            });

            if (isFind.Value[isFind.Value.Count - 1] == winRewardId)
            {
                switch (winType)
                {
                    case 1:
                        NGUITools.SetActive(itemSingleMultiEffect[isFind.Key], true);
                        break;

                    case 2:
                        NGUITools.SetActive(itemFiveMultiEffect[isFind.Key], true);
                        break;

                    case 3:
                        NGUITools.SetActive(bigWinCoinEffect, true);
                        NGUITools.SetActive(bigWinFireworkEffect, true);
                        ClearData();
                        ShowRankingContent();
                        break;
                }
            }
        }

        switch(winType)
        {
            case 1:
            case 2:
                AudioManager.Instance.StopAndPlaySound("sfx_city_jackpot_win");
                break;
            case 3:
                AudioManager.Instance.StopAndPlaySound("sfx_city_jackpot_win_special");
                break;
        }
    }

    private void ShowCrystalEffect(bool show = true)
    {
        NGUITools.SetActive(crystalBallEffect, show);
    }

    /// <summary>
    /// Stops slots one at a time. Slot 0 is marked right after the first frame, and each later slot
    /// follows 1.05 seconds after the one before. With five slots the last is marked about 4.2
    /// seconds in.
    /// </summary>
    private IEnumerator PrepareStopJackpot()
    {
        yield return null;
        int jackpotSlotCount = ConfigManager.inst.DB_CasinoJackpot.JackpotSlotCount;
        stopSlotIndex = -1;
        for (int i = 0; i < jackpotSlotCount; i++)
        {
            stopSlotIndex++;
            yield return new WaitForSeconds(stopTimeDuration);
        }
    }
    #endregion

    #region show default content
    /// <summary>
    /// Before any spin, each slot shows the final item of the data saved by CasinoFunHelper, using
    /// the gold icon for id -1.
    /// </summary>
    private void ShowJackpotDefaultContent()
    {
        List<KeyValuePair<int, List<long>>> defaultData = CasinoFunHelper.Instance.JackpotFakeSavedData;

        int jackpotSlotCount = ConfigManager.inst.DB_CasinoJackpot.JackpotSlotCount;
        int itemSlotCount = ConfigManager.inst.DB_CasinoJackpot.ItemEachSlotCount;
        for (int slot = 0; slot < jackpotSlotCount; slot++)
        {
            KeyValuePair<int, List<long>> item = defaultData.Find(delegate (KeyValuePair<int, List<long>> x)
            {
                return x.Key == slot;
            });
            int index = item.Value.Count - 1;
            ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(item.Value[index]);
            if (itemInfo != null)
            {
                BuilderFactory.Instance.Release(itemSlot[slot]);
                BuilderFactory.Instance.HandyBuild(itemSlot[slot], itemInfo.ImagePath, null, true);
            } 
            else if (item.Value[index] == -1)
            {
                BuilderFactory.Instance.Release(itemSlot[slot]);
                BuilderFactory.Instance.HandyBuild(itemSlot[slot], "Texture/ItemIcons/icon_jackpot_gold", null, true);
            }
        }
    }
    #endregion

    /// <summary>
    /// Props betting is enabled only when enable is set and the player holds enough jackpot coins.
    /// If that coin item is missing from config the button keeps its state. The coins button
    /// follows enable alone, and its cost label turns red when gold is short.
    /// </summary>
    private void CheckBetButtonStatus(bool enable = true)
    {
        if (propsBetButton == null || coinsBetButton == null)
            return;

        ItemStaticInfo jackpotItem = ConfigManager.inst.DB_Items.GetItem("item_jackpot_coin");
        if (jackpotItem != null)
        {
            ConsumableItemData item = DBManager.inst.DB_Item.Get(jackpotItem.internalId);
            if (item != null && item.quantity >= ConfigManager.inst.DB_CasinoJackpot.CostProps2Play && enable)
            {
                propsBetButton.isEnabled = true;
            }
            else
            {
                propsBetButton.isEnabled = false;
            }
        }

        coinsBetButton.isEnabled = enable;

        costGoldCount.text = Utils.FormatThousands(ConfigManager.inst.DB_CasinoJackpot.CostCoins2Play.ToString());
        if (PlayerData.inst.userData.currency.gold < ConfigManager.inst.DB_CasinoJackpot.CostCoins2Play)
        {
            costGoldCount.color = Color.red;
        }
        else
        {
            costGoldCount.color = costGoldTextColor;
        }
    }

    private void CheckJackpotRankStatus()
    {
        JackpotPayload.Instance.UpdateDataByCache();
    }

    private void AddEventHandler()
    {
        // Removing before adding leaves exactly one subscription even if OnShow runs twice.
        JackpotPayload.Instance.onJackpotDataUpdated -= OnJackpotDataUpdated;
        JackpotPayload.Instance.onJackpotDataUpdated += OnJackpotDataUpdated;
    }

    private void RemoveEventHandler()
    {
        JackpotPayload.Instance.onJackpotDataUpdated -= OnJackpotDataUpdated;
    }
}
#endregion
