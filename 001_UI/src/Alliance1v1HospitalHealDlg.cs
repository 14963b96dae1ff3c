/*
 * Shows the wounded troops in the alliance 1v1 hospital and lets the player choose how many of
 * each unit to heal, then starts, speeds up or cancels that healing through server requests.
 * m_citydata, m_selectCounter and m_allHealItems are the shared state that the properties, the
 * list builders and the request senders all read. OnOpen must set m_citydata before the first
 * UpdateUI, because nearly every property reads it. A full UpdateUI rebuilds the list and resets
 * the selection. The per-second tick only refreshes labels, so that the player's choices survive
 * while the dialog is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

/// <summary>
/// 联盟hospital治疗弹窗
/// </summary>
public class Alliance1v1HospitalHealDlg : Dialog
{
    // -----------------------------------
    // ------------UI COMPONENTS----------
    [SerializeField]
    protected AllianceHealItem m_healItemTemplate;

    [SerializeField]
    protected UIScrollView m_healItemScrollView;

    [SerializeField]
    protected UIGrid m_healItemGrid;

    [SerializeField]
    protected UILabel m_capicityLabel;

    [SerializeField]
    protected GameObject m_rootEmptyTip;

    [SerializeField]
    protected UILabel m_selectedCountLabel;

    [SerializeField]
    protected GameObject m_rootNotUnderHealing;

    [SerializeField]
    protected UILabel m_instantHealCostLabel;

    [SerializeField]
    protected UILabel m_itemInstantHealCostLabel;

    [SerializeField]
    protected UILabel m_healTimeLabel;

    [SerializeField]
    protected UIButton m_healButton;

    [SerializeField]
    protected UIButton m_itemInstantHealButton;

    [SerializeField]
    protected UIButton m_instantHealButton;

    [SerializeField]
    protected UISlider m_healingSlider;

    [SerializeField]
    protected GameObject m_rootUnderHealing;

    [SerializeField]
    protected UILabel m_leftHealingTimeLabel;

    [SerializeField]
    protected UILabel m_instantFinishHealingCost;

    [SerializeField]
    protected UILabel m_itemInstantFinishHealingCost;

    [SerializeField]
    protected UILabel m_allianceHealHint;

    [SerializeField]
    protected UILabel m_healAllianceSoldier;

    [SerializeField]
    protected UILabel m_healWounded;

    // ---------------------------------

    // data
    protected List<AllianceHealItem> m_allHealItems = new List<AllianceHealItem>();
    protected DB.CityData m_citydata;
    /// <summary>
    /// Maps a unit id to the number of that unit the player has chosen to heal. It is reset and
    /// refilled from server data by UpdateHealList, and updated per row by OnValueChanged.
    /// </summary>
    protected Dictionary<string, long> m_selectCounter = new Dictionary<string, long>();

    /// <summary>
    /// Starts true. OnOpen sets it to false before toggling when no healing is running, so the
    /// first toggle selects every row. While healing is running it stays true, so the first
    /// quick-select click clears all rows instead.
    /// </summary>
    protected bool m_selectAll = true;

    protected bool UnderHealing
    {
        // Healing counts as running whenever the city reports any troops currently being healed,
        // whether or not a job handle exists.
        get { return m_citydata.avaTroops.healingTroopsCount > 0; }
    }

    protected int HealTimeCost
    {
        // Sums the benefit-adjusted heal time over the selection, then scales it by a config rate
        // and rounds up. For example, 10 units with Heal_Time 30 give a base of 300. If the
        // benefit calc returns 300 and the rate is 0.5, the result is 150 seconds.
        get
        {
            float time = 0.0f;
            foreach (KeyValuePair<string, long> pair in m_selectCounter)
            {
                Unit_StatisticsInfo unitInfo = ConfigManager.inst.DB_Unit_Statistics.GetData(pair.Key);

                // Unit ids with no statistics entry add no time, rather than failing.
                if (unitInfo == null)
                    continue;

                float calculatedHealTime = ConfigManager.inst.DB_BenefitCalc.GetFinalData((int)pair.Value * unitInfo.Heal_Time, unitInfo.HEAL_TIME_CAL_LEY, ConfigBenefitCalc.CalcOption.excludeTemple);
                time += calculatedHealTime;
            }
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("alliance_1v1_healing_speed_rate");
            // Without the rate config the summed time is used unscaled and is truncated by the int
            // cast instead of being rounded up.
            if(info != null)
            time = Mathf.CeilToInt((float)(time * info.Value));
            return (int)time;
        }
    }

    protected long SelectCount
    {
        // Total number of troops selected across all unit types, used for the count label and to
        // enable the heal buttons.
        get
        {
            long count = 0;
            foreach (KeyValuePair<string, long> counter in m_selectCounter)
            {
                count += counter.Value;
            }
            return count;
        }
    }

    protected int TroopsInKingdomHospital
    {
        // Adds up totalCount over every entry in the hospital, including units that the list later
        // skips.
        get
        {
            int count = 0;
            foreach (KeyValuePair<string, DB.CityHealingTroopInfo> unitInfo in AllHealingData)
            {
                count += (int)unitInfo.Value.totalCount;
            }
            return count;
        }
    }

    protected long LeftHealingTime
    {
        get
        {
            // A job id of 0 means no heal job is running. A job id the JobManager no longer knows
            // also yields 0.
            if (m_citydata.avaHospitalHealJob == 0)
                return 0;

            JobHandle jobHandle = JobManager.Instance.GetJob(m_citydata.avaHospitalHealJob);
            if (jobHandle != null)
            {
                return jobHandle.LeftTime();
            }

            return 0;
        }
    }

    protected float HealingProgress
    {
        get
        {
            if (m_citydata.avaHospitalHealJob == 0)
                return 0f;

            JobHandle jobHandle = JobManager.Instance.GetJob(m_citydata.avaHospitalHealJob);
            if (jobHandle != null)
            {
                // Fraction of the job already elapsed, kept within 0 to 1 for the slider. For
                // example, a 600-second job with 150 seconds left gives 1 - 150/600 = 0.75.
                return Mathf.Clamp(1f - (float)jobHandle.LeftTime() / jobHandle.Duration(), 0f, 1f);
            }

            return 0f;
        }
    }

    protected int InstantFinishHealingCost
    {
        get
        {
            // Prices the remaining time of the running job through ItemBag.CalculateCost. The
            // result changes every second as the time left shrinks.
            Hashtable condition = new Hashtable();
            condition.Add("alliance1v1_hospital_heal_time", (int)LeftHealingTime);
            int goldConsume = (int)ItemBag.CalculateCost(condition);
            return goldConsume;
        }
    }

    protected int ItemInstantFinishHealingCost
    {
        get
        {
            // Uses the same time key and value as InstantFinishHealingCost, so both labels show
            // the same number.
            Hashtable condition = new Hashtable();
            condition.Add("alliance1v1_hospital_heal_time", (int)LeftHealingTime);
            int goldConsume = (int)ItemBag.CalculateCost(condition);
            return goldConsume;
        }
    }

    protected int InstantHealCost
    {
        get
        {
            // Prices the heal time of the current selection, so this cost changes whenever the
            // selection changes.
            Hashtable condition = new Hashtable();
            condition.Add("alliance1v1_hospital_heal_time", (int)HealTimeCost);
            int goldConsume = (int)ItemBag.CalculateCost(condition);
            return goldConsume;
        }
    }

    protected int ItemInstantHealCost
    {
        get
        {
            Hashtable condition = new Hashtable();
            condition.Add("alliance1v1_hospital_heal_time", (int)HealTimeCost);
            int goldConsume = (int)ItemBag.CalculateCost(condition);
            return goldConsume;
        }
    }

    private Dictionary<string, DB.CityHealingTroopInfo> AllHealingData
    {
        get
        {
            // Hands back the live dictionary from the city data, or a new empty one when the city
            // has none. Callers can then iterate it without a null check.
            if (m_citydata.avaTroops.healingTroops != null)
            {
                return m_citydata.avaTroops.healingTroops;
            }

            Dictionary<string, DB.CityHealingTroopInfo> healingData = new Dictionary<string, DB.CityHealingTroopInfo>();
            return healingData;
        }
    }

    // -----------------------------------

    // events
    public void AddEventHandler()
    {
        // Registered in OnOpen and removed in OnClose. Each of these events refreshes the dialog
        // while it is open.
        Oscillator.Instance.secondEvent += SecondTick;
        MessageHub.inst.GetPortByAction("job_complete").AddEvent(OnJobCompleted);
        MessageHub.inst.GetPortByAction("city:dismissKingdomHospitalTroops").AddEvent(OnDismissTroops);

        DB.DBManager.inst.DB_City.onDataChanged += OnCityDataChanged;
    }

    public void RemoveEventHandler()
    {
        // Unsubscribes from the per-second event only when Oscillator reports itself available.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= SecondTick;
        }

        MessageHub.inst.GetPortByAction("job_complete").RemoveEvent(OnJobCompleted);
        MessageHub.inst.GetPortByAction("city:dismissKingdomHospitalTroops").RemoveEvent(OnDismissTroops);

        DB.DBManager.inst.DB_City.onDataChanged -= OnCityDataChanged;
    }

    private void OnCityDataChanged(long cityID)
    {
        // City data changes for other cities are ignored. A change to the player's own city
        // triggers a full rebuild, which resets the selection to the server's healing counts.
        if (cityID == PlayerData.inst.cityId)
            UpdateUI();
    }

    protected void OnDismissTroops(object data)
    {
        UpdateUI();
    }

    /// <summary>
    /// 治疗队列完成
    /// </summary>
    /// <param name="data"></param>
    protected void OnJobCompleted(object data)
    {
        UpdateUI();
    }

    protected void SecondTick(int delta)
    {
        // Passes false so the labels and the progress bar update every second without rebuilding
        // the list and wiping the player's selection.
        UpdateUI(false);
    }
    // ----------------------------------

    // -----------------------------------
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        AddEventHandler();
        // The template stays hidden so that only its instantiated copies appear in the grid.
        m_healItemTemplate.gameObject.SetActive(false);
        m_citydata = PlayerData.inst.playerCityData;
        UpdateUI();
        // The list is built first, so the quick select below has rows to fill when nothing is
        // healing yet.
        if (!UnderHealing)
        {
            m_selectAll = false;
            ToggleQuickSelect();
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
        RemoveEventHandler();
    }

    /// <summary>
    /// 快速选择切换
    /// </summary>
    protected void ToggleQuickSelect()
    {
        m_selectAll = !m_selectAll;

        // Moves every row between its maximum and zero. Any change to m_selectCounter comes only
        // through each row's OnValueChanged callback.
        if(m_selectAll)
        {
            foreach(AllianceHealItem item in m_allHealItems)
            {
                item.CurrenCount = item.MaxCount;
            }
        }
        else
        {
            foreach (AllianceHealItem item in m_allHealItems)
            {
                item.CurrenCount = 0;
            }
        }
    }

    /// <summary>
    /// 刷新所有ui
    /// </summary>
    /// <param name="rebuildList"></param>
    protected void UpdateUI(bool rebuildList = true)
    {
        // The dead total is read from PlayerData directly rather than from the cached m_citydata.
        m_capicityLabel.text = Utils.XLAT("id_wound_troops_num", "0", TroopsInKingdomHospital) + "     " + Utils.XLAT("id_dead_troops_num", "0", PlayerData.inst.playerCityData.avaHospitalDeadTotal);
        m_selectedCountLabel.text = SelectCount.ToString();

        m_rootUnderHealing.SetActive(UnderHealing);
        m_rootNotUnderHealing.SetActive(!UnderHealing);

        double petNewValue = 0.0;
        GameConfigInfo petinfo_new = ConfigManager.inst.DB_GameConfig.GetData("kingdom_hospital_healing_immediately_percent");
        if (petinfo_new != null)
            petNewValue = petinfo_new.Value;

        // Only one of the two panels is visible at a time. Each branch fills the labels of the
        // panel that matches the current healing state.
        if (!UnderHealing)
        {
            Utils.SetPriceToLabel(m_instantHealCostLabel, InstantHealCost);
            Utils.SetPriceToLabel(m_itemInstantHealCostLabel, ItemInstantHealCost);
            m_healTimeLabel.text = Utils.FormatTime(HealTimeCost, false, false, true);
            // All three start buttons stay disabled until at least one troop is selected.
            m_healButton.isEnabled = (SelectCount > 0);
            m_instantHealButton.isEnabled = (SelectCount > 0);
            m_itemInstantHealButton.isEnabled = (SelectCount > 0);
        }
        else
        {
            m_leftHealingTimeLabel.text = Utils.FormatTime(LeftHealingTime, false, false, true);
            m_healingSlider.value = HealingProgress;
            m_instantFinishHealingCost.text = InstantFinishHealingCost.ToString();
            m_itemInstantFinishHealingCost.text = ItemInstantFinishHealingCost.ToString();
        }

        if (rebuildList)
        {
            // With rebuildList true, the selection is also reset, because UpdateHealList clears
            // m_selectCounter.
            UpdateHealList();
        }
    }

    protected void SetSelectCounter(string unitId, long count)
    {
        if (m_selectCounter.ContainsKey(unitId))
        {
            m_selectCounter[unitId] = count;
        }
        else
        {
            m_selectCounter.Add(unitId, count);
        }
    }

    protected void ClearSelectCounter()
    {
        m_selectCounter.Clear();
    }

    /// <summary>
    /// 用当前数据刷新治疗列表ui
    /// </summary>
    protected void UpdateHealList()
    {
        // The selection is cleared before the rows are rebuilt, so units that are no longer in the
        // hospital drop out of it.
        ClearSelectCounter();
        RemoveAllHealItems();
        m_healItemScrollView.ResetPosition();
        m_healItemScrollView.currentMomentum = Vector3.zero;

        if (AllHealingData == null || AllHealingData.Count <= 0)
        {
            // The old rows are already destroyed at this point, so an empty hospital shows only
            // the tip.
            m_rootEmptyTip.SetActive(true);
            return;
        }
        m_rootEmptyTip.SetActive(false);

        foreach (KeyValuePair<string, DB.CityHealingTroopInfo> pair in AllHealingData)
        {
            // Units with no wounded troops get no row and no entry in the selection.
            if (pair.Value.totalCount <= 0)
                continue;

            AllianceHealItem healItem = CreateHealItem();
            healItem.SetData(pair.Key, (int)pair.Value.healingCount, (int)pair.Value.totalCount, UnderHealing);
            // Each row and the selection start from the count the server reports as healing, not
            // from zero.
            SetSelectCounter(pair.Key, (int)pair.Value.healingCount);

            healItem.OnValueChanged += OnValueChanged;
        }

        // Puts higher troop tiers first and orders ties by ascending Priority. Rows with missing
        // unit info compare as equal.
        m_allHealItems.Sort((a, b) =>
        {
            Unit_StatisticsInfo aInfo = a.UnitInfo;
            Unit_StatisticsInfo bInfo = b.UnitInfo;

            if (aInfo == null || bInfo == null)
                return 0;

            if (aInfo.Troop_Tier == bInfo.Troop_Tier)
            {
                return aInfo.Priority.CompareTo(bInfo.Priority);
            }
            return bInfo.Troop_Tier.CompareTo(aInfo.Troop_Tier);
        });
        // Rows are parented after sorting, so they are added to the grid in sorted order.
        AttachAllHealItems();

        // The scroll view is reset again once the grid has laid out the new rows, so it does not
        // keep the old offset or momentum.
        m_healItemGrid.onReposition = () =>
                                    {
                                        m_healItemScrollView.ResetPosition();
                                        m_healItemScrollView.currentMomentum = Vector3.zero;
                                    };

        m_healItemGrid.Reposition();
    }

    protected void OnValueChanged(AllianceHealItem healItem)
    {
        // Records the row's new count, then refreshes only the labels and buttons so the rows
        // themselves are kept.
        SetSelectCounter(healItem.GetUnitId(), healItem.CurrenCount);
        UpdateUI(false);
    }

    protected void RemoveAllHealItems()
    {
        foreach (AllianceHealItem healItem in m_allHealItems)
        {
            // Destroy takes effect later in the frame, so each row is detached first to keep it
            // out of the grid's next Reposition.
            healItem.transform.SetParent(null);
            GameObject.Destroy(healItem.gameObject);
        }
        m_allHealItems.Clear();
    }

    protected AllianceHealItem CreateHealItem()
    {
        // The copy is created without a parent. AttachAllHealItems places it in the grid after
        // sorting.
        GameObject go_new = GameObject.Instantiate(m_healItemTemplate.gameObject);
        AllianceHealItem healItem = go_new.GetComponent<AllianceHealItem>();
        m_allHealItems.Add(healItem);
        return healItem;
    }

    protected void AttachAllHealItems()
    {
        foreach (AllianceHealItem healItem in m_allHealItems)
        {
            GameObject goItem = healItem.gameObject;
            goItem.SetActive(true);
            goItem.transform.SetParent(m_healItemGrid.transform);
            // Scale is reset after reparenting so each row keeps its template size inside the
            // grid.
            goItem.transform.localScale = Vector3.one;
        }
    }

    public void OnQuickSelectClicked()
    {
        ToggleQuickSelect();
    }
    public void OnHealButtonClicked()
    {
        SendHealRequestMessage(0);
    }

    //花金币
    public void OnHealAllianceSoldierBtnClicked()
    {
        OperationTrace.TraceClick(ClickArea.KingdomHospitalHealByPurchase);
        // Opens a separate popup instead of sending a request from this dialog.
        UIManager.inst.OpenPopup("TreatAllianceWoundedPopup", null);
    }

    /// <summary>
    /// 发送治疗信息
    /// </summary>
    /// <param name="gold">传0则不用钱，免费治疗</param>
    public void SendHealRequestMessage(int gold)
    {
        Hashtable postData = new Hashtable();

        postData["city_id"] = CityManager.inst.GetCityID();
        Hashtable troopsArgs = new Hashtable();
        // Only units with a positive selected count are sent to the server.
        foreach (KeyValuePair<string, long> pair in m_selectCounter)
        {
            if (pair.Value > 0)
            {
                troopsArgs.Add(pair.Key, pair.Value);
            }
        }
        postData["troops"] = troopsArgs;
        postData["gold"] = gold;
        postData["instant"] = false;

        // The instant flag is false here, so the server starts a timed heal rather than finishing
        // it at once.
        MessageHub.inst.GetPortByAction("Ava:startCureTroop").SendRequest(postData, OnHealResultReceived, true);
    }

    public void OnHealResultReceived(bool result, object data)
    {
        if (result)
        {
            // On success the dialog closes. On failure it stays open with the selection unchanged.
            OnCloseButtonPress();
        }
    }

    public void OnInstantHealButtonClicked()
    {
        // The cost is computed at click time for the prompt text. OnConfirmedInstantHeal computes
        // it again from the selection at the moment of confirmation.
        string content = ScriptLocalization.GetWithPara("confirm_gold_spend_heal_instant_desc", new Dictionary<string, string>() { { "num", InstantHealCost.ToString() } }, true);
        UIManager.inst.OpenPopup("GoldConsumePopup", new GoldConsumePopup.Parameter()
        {
            confirmButtonClickEvent = () =>
            {
                OnConfirmedInstantHeal();
            },
            description = content,
            goldNum = InstantHealCost
        });
    }
    protected void OnConfirmedInstantHeal()
    {
        Hashtable postData = new Hashtable();

        postData["city_id"] = CityManager.inst.GetCityID();
        Hashtable troopsArgs = new Hashtable();
        foreach (KeyValuePair<string, long> pair in m_selectCounter)
        {
            if (pair.Value > 0)
            {
                troopsArgs.Add(pair.Key, pair.Value);
            }
        }
        postData["troops"] = troopsArgs;
        postData["instant"] = true;
        // Pays with gold_num. The item variant sends item_num to the same action instead.
        postData["gold_num"] = InstantHealCost;

        MessageHub.inst.GetPortByAction("Ava:immediatelyCureTroop").SendRequest(postData, OnInstantHealReceived, true);
    }

    protected void OnInstantHealReceived(bool result, object data)
    {
        if (result)
        {
            UIManager.inst.ShowBasicToast("toast_heal_timer_complete");
            OnCloseButtonPress();
        }
    }

    //使用照护币

    public void OnItemInstantHealButtonClicked()
    {
        // Mirrors the gold instant heal but opens the item consumption popup with the item cost.
        string content = ScriptLocalization.GetWithPara("toast_alliance_fight_heal_now", new Dictionary<string, string>() { { "0", ItemInstantHealCost.ToString() } }, true);
        UIManager.inst.OpenPopup("ItemConsumePopup", new ItemConsumePopup.Parameter()
        {
            confirmButtonClickEvent = () =>
            {
                OnItemConfirmedInstantHeal();
            },
            description = content,
            goldNum = ItemInstantHealCost
        });
    }
    protected void OnItemConfirmedInstantHeal()
    {
        Hashtable postData = new Hashtable();

        postData["city_id"] = CityManager.inst.GetCityID();
        Hashtable troopsArgs = new Hashtable();
        foreach (KeyValuePair<string, long> pair in m_selectCounter)
        {
            if (pair.Value > 0)
            {
                troopsArgs.Add(pair.Key, pair.Value);
            }
        }
        postData["troops"] = troopsArgs;
        postData["instant"] = true;
        postData["item_num"] = ItemInstantHealCost;

        // Shares OnInstantHealReceived with the gold path, so both show the same toast and close
        // the dialog on success.
        MessageHub.inst.GetPortByAction("Ava:immediatelyCureTroop").SendRequest(postData, OnInstantHealReceived, true);
    }

    // -----------------------------------
    public void OnCancelHealingButtonClicked()
    {
        MessageBoxWith2ButtonsPopup.Parameter parameter = new MessageBoxWith2ButtonsPopup.Parameter();
        parameter.titleString = Utils.XLAT("hospital_uppercase_heal"); ;
        parameter.contentString = ScriptLocalization.Get("hospital_heal_troop_cancel");
        parameter.leftLabelString = Utils.XLAT("id_uppercase_confirm");
        parameter.rightLabelString = Utils.XLAT("id_uppercase_cancel");
        // The left button is labelled confirm, so it is the one that sends the cancel request.
        parameter.onLeftBtnClick = () =>
                                   {
                                       OnCancelHealConfirmed();
                                   };
        UIManager.inst.OpenPopup("MessageBoxWith2ButtonsPopup", parameter);
    }

    public void OnCancelHealConfirmed()
    {
        Hashtable postData = new Hashtable();

        // The cancel request carries no parameters.
        MessageHub.inst.GetPortByAction("Ava:cancelCureTroop").SendRequest(postData, OnCancelHealReceived, true);
    }

    protected void OnCancelHealReceived(bool result, object data)
    {
        if (result)
        {
            // A full refresh follows success so the panels and list match the cancelled state.
            UpdateUI();
        }
    }

    public void OnInstantFinishHealingButtonClicked()
    {
        // Nothing happens unless a heal job id is present.
        if (m_citydata.avaHospitalHealJob == 0)
            return;

        int instantFinishCost = InstantFinishHealingCost;

        GoldConsumePopup.Parameter parameter = new GoldConsumePopup.Parameter();
        parameter.confirmButtonClickEvent = OnConfirmInstantFinishHealing;
        parameter.lefttime = LeftHealingTime;
        parameter.goldNum = instantFinishCost;
        parameter.freetime = 0;
        // The time-per-gold rate comes from config and falls back to 0 when the entry is missing.
        parameter.unitprice = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_time_per_gold_hospital", 0);
        string content = ScriptLocalization.GetWithPara("confirm_gold_spend_cooldown_instant_desc", new Dictionary<string, string>() { { "num", instantFinishCost.ToString() } }, true);
        parameter.description = content;

        UIManager.inst.OpenPopup("GoldConsumePopup", parameter);

    }

    protected void OnConfirmInstantFinishHealing()
    {
        if (m_citydata.avaHospitalHealJob == 0)
            return;

        // The cost is recomputed at confirmation time, because the remaining time has kept
        // shrinking since the popup opened.
        int instantFinishCost = InstantFinishHealingCost;

        // A zero or negative cost, such as when the job has just ended, sends no request.
        if (instantFinishCost <= 0)
            return;

        // The gold balance is checked on the client first. When it is short, a toast is shown for
        // three seconds and nothing is sent.
        if (instantFinishCost > PlayerData.inst.hostPlayer.Currency)
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("toast_insufficient_gold_tip"), null, 3.0f);
            return;
        }

        Hashtable postData = new Hashtable();
        postData.Add("gold", instantFinishCost);
        RequestManager.inst.SendRequest("Ava:speedUpCureTroop", postData, OnInstantFinishHealingReceived);
    }

    public void OnItemInstantFinishHealingButtonClicked()
    {
        if (m_citydata.avaHospitalHealJob == 0)
            return;

        int instantFinishCost = ItemInstantFinishHealingCost;

        ItemConsumePopup.Parameter parameter = new ItemConsumePopup.Parameter();
        parameter.confirmButtonClickEvent = OnConfirmItemInstantFinishHealing;
        parameter.lefttime = LeftHealingTime;
        parameter.goldNum = instantFinishCost;
        parameter.freetime = 0;
        parameter.unitprice = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_time_per_gold_hospital", 0);
        string content = ScriptLocalization.GetWithPara("toast_alliance_fight_heal_now", new Dictionary<string, string>() { { "0", instantFinishCost.ToString() } }, true);
        parameter.description = content;

        UIManager.inst.OpenPopup("ItemConsumePopup", parameter);
    }

    protected void OnConfirmItemInstantFinishHealing()
    {
        if (m_citydata.avaHospitalHealJob == 0)
            return;

        int instantFinishCost = ItemInstantFinishHealingCost;

        if (instantFinishCost <= 0)
            return;

        // The cost is compared against the combined stock of the two healing coin items.
        if (instantFinishCost > ItemBag.Instance.GetItemCount("item_alliance_1v1_healing_coin") + ItemBag.Instance.GetItemCount("item_alliance_1v1_healing_coin_permanent"))
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("toast_insufficient_item_tip"), null, 3.0f);
            return;
        }

        Hashtable postData = new Hashtable();
        postData.Add("item_num", instantFinishCost);
        // Sends the same speed-up action as the gold path, but pays with item_num instead of gold.
        RequestManager.inst.SendRequest("Ava:speedUpCureTroop", postData, OnInstantFinishHealingReceived);
    }

    protected void OnInstantFinishHealingReceived(bool result, object data)
    {
        if (result)
        {
            UIManager.inst.ShowBasicToast("toast_heal_timer_complete");
            // After a successful speed-up, a full refresh shows the finished state and rebuilds
            // the list.
            UpdateUI();
        }
    }
}
