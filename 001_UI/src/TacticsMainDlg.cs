/*
 * Drives the tactics screen: a row of army-type category tabs, a grid of skills for the selected
 * tab, the player's point totals, and a per-second timer for the running point-making job. All
 * figures come from TacticsPayload, and the dialog only reads them and redraws. OnOpen builds the
 * two list generators, subscribes to the reset response, skill data changes and the one-second
 * tick, then draws everything. OnClose unsubscribes and clears both lists, so those two steps must
 * stay paired. Clicking a tab reloads the grid, and the grid's scroll position is corrected in the
 * following LateUpdate.
 */
using UnityEngine;
using UI;
using DB;

public class TacticsMainDlg : Dialog
{
    [SerializeField] UIScrollView _topScrollView;
    [SerializeField] UITable _topTable;
    [SerializeField] GameObject _topItemPrefab;
    [SerializeField] UIScrollView _scrollView;
    [SerializeField] UIGrid _grid;
    [SerializeField] GameObject _itemPrefab;
    [SerializeField] UITexture _textureTacticsPoint;
    [SerializeField] UILabel _labelTacticsPoint;
    [SerializeField] UILabel _labelTacticsPointUsed;
    [SerializeField] UIButton _buttonReset;
    [SerializeField] UIButton _buttonGetMore;
    [SerializeField] GameObject _objTacticsBookRedPoint;
    [SerializeField] GameObject _objGetMore;
    [SerializeField] GameObject _objMakingTacticsPoint;
    [SerializeField] UISlider _slider;
    [SerializeField] UILabel _labelSlider;
    [SerializeField] UILabel _labelNeedGoldAmount;
    [SerializeField] UILabel _labelGetMoreTips;

    TemplateAutoGenerator _topAutoGenerator;
    TemplateAutoGenerator _autoGenerator;
    /// <summary>
    /// Set when the grid is refilled so the scroll view is repositioned once, in LateUpdate, after
    /// the new items have been laid out in the same frame.
    /// </summary>
    bool _dirtyReposition = false;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        _topAutoGenerator = new TemplateAutoGenerator(_topScrollView, _topTable, _topItemPrefab, null);
        _autoGenerator = new TemplateAutoGenerator(_scrollView, _grid, _itemPrefab, 12, 4, 640, 890);

        AddEventHandler();
        UpdateUI();
        // Runs the tick handler once by hand so the timer, gold cost and slider show values
        // immediately instead of after the first second.
        OnSecond(0);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Asks the server for fresh skill data at the end of the frame each time the dialog is
        // shown. The reply comes back through the skill data change event, which redraws the tab
        // texts and the main panel.
        Utils.ExecuteAtTheEndOfFrame(() =>
            {
                TacticsPayload.Instance.SyncTacticsSkillData();
            });
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        RemoveEventHandler();
        ClearData();
    }

    void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("Tactics:resetSkill").AddEvent(OnTacticsReset);
        DBManager.inst.DB_TacticsSkill.onDataChanged += OnTacticsSkillDataChanged;
        Oscillator.Instance.secondEvent += OnSecond;
    }

    void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("Tactics:resetSkill").RemoveEvent(OnTacticsReset);
        DBManager.inst.DB_TacticsSkill.onDataChanged -= OnTacticsSkillDataChanged;
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    void OnSecond(int time)
    {
        // The remaining job time is read again and priced in gold on every tick, so the speed-up
        // cost shown falls as the job runs.
        long time_total = GetTacticsPointMakingLeftTime();
        long goldCount = ItemBag.CalculateCost(time_total);

        _labelSlider.text = Utils.FormatTime(time_total, true, false, true);
        _labelNeedGoldAmount.text = Utils.FormatThousands(goldCount.ToString());
        _slider.value = GetTacticsPointMakingProgress();

        // Remaining time is 0 both when the job finishes and when no job exists. So the main panel
        // is redrawn on every tick while idle, and once when making ends, which swaps the get-more
        // and making panels.
        if (time_total <= 0)
        {
            UpdateMainUI();
        }
    }

    /// <summary>
    /// A reset response rebuilds the tabs as well, which re-selects the first tab and so reloads
    /// the grid.
    /// </summary>
    void OnTacticsReset(object data)
    {
        UpdateUI();
    }

    void OnTacticsSkillDataChanged(DB.TacticsSkillData data)
    {
        UpdateTopCategoryText();
        UpdateMainUI();
    }

    void ClearData()
    {
        if (_topAutoGenerator != null)
        {
            _topAutoGenerator.Clear();
        }
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }

    void UpdateUI()
    {
        UpdateTopCategory();
        UpdateMainUI();
    }

    void UpdateTopCategory()
    {
        // Each distinct army type yields one tab. The first slot is clicked in code so the grid
        // opens on that tab's skills.
        _topAutoGenerator.Set(TacticsPayload.Instance.GetTacticsCategoryList());
        _topAutoGenerator.AddEvent("OnCategoryClick", OnCategoryClick);

        TemplateBaseUI first = _topAutoGenerator.GetSlotByIndex(0);
        if (first)
        {
            first.OnClick();
            (first as CategoryEx).EnableCategory(true);
        }

        TemplateBaseUI last = _topAutoGenerator.GetSlotByIndex(_topAutoGenerator.GetSlotDict().Count - 1);
        if (last)
        {
            (last as CategoryEx).IsLastCategory = true;
            (last as CategoryEx).UpdateUI("");
        }

        UpdateTopCategoryText();
    }

    void UpdateTopCategoryText()
    {
        System.Collections.Generic.Dictionary<long, TemplateBaseUI> dict = _topAutoGenerator.GetSlotDict();
        if (dict != null)
        {
            foreach (var item in dict.Values)
            {
                // Each tab label reads as title(points), e.g. the localized infantry title
                // followed by (120) when infantry skills have consumed 120 points in total. Any
                // type without a known title gets an empty title.
                ArmySkillInfo data = item.Data as ArmySkillInfo;
                if (data != null)
                {
                    (item as CategoryEx).SetText(string.Format("{0}({1})",
                                                               TacticsPayload.Instance.GetTacticsCategoryTitle(data.armyType),
                                                               TacticsPayload.Instance.GetTacticsPointUsedByType(data.armyType)));
                }
            }
        }
    }

    void UpdateContent(string category)
    {
        System.Collections.Generic.List<ArmySkillInfo> lst = ConfigManager.inst.DB_ArmySkill.GetInfoListByTabType(category);
        // SortSkill puts unlocked skills first, then skills flagged IsForAll, then orders by id.
        lst.Sort(TacticsPayload.Instance.SortSkill);
        _autoGenerator.SetWC(lst);
        _dirtyReposition = true;
    }

    void LateUpdate()
    {
        if (_dirtyReposition)
        {
            _dirtyReposition = false;
            _autoGenerator.RepositionScroll();
        }
    }

    /// <summary>
    /// Reset is enabled only when some skill has a level above zero. The get-more panel and the
    /// making panel are mutually exclusive, keyed on whether a point-making job id is set.
    /// </summary>
    void UpdateMainUI()
    {
        _labelTacticsPoint.text = Utils.FormatThousands(TacticsPayload.Instance.GetTacticsPoint().ToString());
        _labelTacticsPointUsed.text = Utils.XLAT("event_war_kings_secret_in_all",
                                                 "0",
                                                 Utils.FormatThousands(TacticsPayload.Instance.GetTacticsPointTotalUsed().ToString()));
        _buttonReset.isEnabled = TacticsPayload.Instance.IsTacticsPointUsed();
        _labelGetMoreTips.text = Utils.XLAT("war_kings_secret_increase_power");

        NGUITools.SetActive(_objTacticsBookRedPoint, TacticsPayload.Instance.HasTacticsBook2Get());
        NGUITools.SetActive(_objGetMore, !TacticsPayload.Instance.IsTacticsPointMaking());
        NGUITools.SetActive(_objMakingTacticsPoint, TacticsPayload.Instance.IsTacticsPointMaking());
    }

    void OnCategoryClick(int index, object data)
    {
        if (data is ArmySkillInfo)
        {
            UpdateContent((data as ArmySkillInfo).armyType);
        }
    }

    /// <summary>
    /// Returns the job's remaining time, or 0 when the player has no tactics record or the job id
    /// has no live job.
    /// </summary>
    long GetTacticsPointMakingLeftTime()
    {
        DB.TacticsData tacticsData = DB.DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        if (tacticsData != null)
        {
            JobHandle job = JobManager.Instance.GetJob(tacticsData.book_job_id);
            long time_total = job == null ? 0 : job.LeftTime();
            return time_total;
        }
        return 0;
    }

    /// <summary>
    /// Progress is the elapsed share of the job: a duration of 3600 with 900 left gives (3600 -
    /// 900) / 3600 = 0.75.
    /// </summary>
    float GetTacticsPointMakingProgress()
    {
        DB.TacticsData tacticsData = DB.DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        if (tacticsData != null)
        {
            JobHandle job = JobManager.Instance.GetJob(tacticsData.book_job_id);
            long time_total = job == null ? 0 : job.LeftTime();
            long max_time_total = job == null ? 0 : job.Duration();
            return (float)(max_time_total - time_total) / max_time_total;
        }
        return 0f;
    }

    #region Click Handler
    /// <summary>
    /// Opens a gold confirmation priced from the remaining time at the moment of the click. The
    /// confirm callback sends that captured amount, cast to int, rather than a value recomputed
    /// when confirmed.
    /// </summary>
    public void OnTacticsPointInstantClick()
    {
        DB.TacticsData tacticsData = DB.DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        if (tacticsData != null)
        {
            long time_total = GetTacticsPointMakingLeftTime();
            long goldCount = ItemBag.CalculateCost(time_total);
            GoldConsumePopup.Parameter tmpData = new GoldConsumePopup.Parameter();
            tmpData.confirmButtonClickEvent = () =>
            {
                JobManager.Instance.SendRequestSpeedUpByGold(tacticsData.book_job_id, (int)goldCount);
            };
            tmpData.lefttime = time_total;
            tmpData.goldNum = goldCount;
            tmpData.freetime = 0;
            tmpData.jobId = tacticsData.book_job_id;
            System.Collections.Generic.Dictionary<string, string> para = new System.Collections.Generic.Dictionary<string, string>();
            para.Add("num",goldCount.ToString());
            tmpData.description = I2.Loc.ScriptLocalization.GetWithPara("confirm_gold_spend_upgrade_instant_desc",para,true);
            UIManager.inst.OpenPopup("GoldConsumePopup", tmpData);
        }
    }

    public void OnGetButtonClick()
    {
        UIManager.inst.OpenDlg("TacticsMakeBookDlg", new TacticsMakeBookDlg.Parameter(), true, true, true);
    }

    /// <summary>
    /// Checks the same condition that disables the reset button, and shows a toast instead of the
    /// popup when no skill has been levelled.
    /// </summary>
    public void OnResetButtonClick()
    {
        if (!TacticsPayload.Instance.IsTacticsPointUsed())
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_kings_secret_reset_forbidden"), null, 3f, true);
            return;
        }
        UIManager.inst.OpenPopup("Tactics/TacticsSkillResetPopup", null);
    }
    #endregion
}
