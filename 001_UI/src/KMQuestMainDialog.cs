/*
 * Main dialog of the kingdom quest activity. OnShow hooks manager events, DB change events and the
 * Oscillator second and frame ticks, then requests quest data; OnHide removes the same hooks. The
 * event handlers only set dirty flags, and OnUpdate turns each set flag into one refresh per
 * frame: the own-quest panel, the stat labels, the release progress, and the quest grid for the
 * current star tab. OnSecond runs the countdowns, swaps to the final dialog once the activity
 * ends, and toggles the release effect and tip.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class KMQuestMainDialog : Dialog
{
    [SerializeField]
    private UILabel _labelTime;
    [SerializeField]
    private UILabel _labelRemainTimes;

    [SerializeField]
    private KMSelfQuestComponent _selfQuestComponent;

    [SerializeField]
    private UILabel _labelMyScore;
    [SerializeField]
    private UILabel _labelAllianceScore;
    [SerializeField]
    private UILabel _labelAllianceLevel;
    [SerializeField]
    private UILabel _labelAllianceRankBuff;
    [SerializeField]
    private UILabel _labelKingdomScore;
    [SerializeField]
    private UILabel _labelKingdomRank;

    [SerializeField]
    private UILabel _labelPublishTip;
    [SerializeField]
    private UILabel _labelPublishTimes;
    [SerializeField]
    private MultiLayerSlider _sliderPublishTimes;
    [SerializeField]
    private GameObject _goPublishEffect;

    [SerializeField]
    private UIButtonBar _tabBar;
    [SerializeField]
    private GameObject _goEmpty;
    [SerializeField]
    private KMQuestComponent _questComponent;
    [SerializeField]
    private UICustomContainer _customContainer;
    [SerializeField]
    private UIScrollView _scrollView;

    /// <summary>
    /// Index of the selected tab, passed as the star filter to DB_KingdomQuest.GetDataList and
    /// reused by OnUpdate to rebuild the same tab.
    /// </summary>
    private int _currentStar;

    /// <summary>
    /// Highlighted quest in the grid. It is reset to the first entry on each rebuild and compared
    /// by reference when cells refresh.
    /// </summary>
    private KingdomQuestData _currentQuestData;

    /// <summary>
    /// Assigned only in RefreshStat, so OnBuyTimes depends on a stat refresh having run first.
    /// </summary>
    private UserKingdomQuestData _userKMData;
    private List<KingdomQuestData> _questDataList;

    /// <summary>
    /// Set by the event handlers and cleared in OnUpdate, so several events in one frame cause a
    /// single refresh. Only _releaseDirty starts true.
    /// </summary>
    private bool _myQuestDirty = false;
    private bool _statDirty = false;
    private bool _allQuestsDirty = false;
    private bool _releaseDirty = true;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The bounds of template 0 must be set before any cells are added, because
        // OnSelectedHandler reads them back to lay out the grid.
        _customContainer.SetTemplateBounds(0, _questComponent.Size);
        _customContainer.OnRefreshCell += OnRefreshCell;
        _tabBar.OnSelectedHandler += OnSelectedHandler;
        KMQuestManager.Instance.OnRequestGetData += OnRequestGetData;
        KMQuestManager.Instance.OnRequestAccept += OnRequestAccept;
        KMQuestManager.Instance.OnRequestSubmit += OnRequestSubmit;
        KMQuestManager.Instance.OnRequestAbort += OnRequestAbort;
        KMQuestManager.Instance.OnPushCloseActivity += OnActivityClose;
        KMQuestManager.Instance.OnQuestReleaseSuccessed += OnQuestReleaseSuccessed;
        DBManager.inst.DB_KingdomQuest.onDataChanged += OnKingdomQuestChanged;
        DBManager.inst.DB_UserKingdomQuest.onDataChanged += OnUserKingdomQuestChanged;
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;

        // Without the Oscillator no ticks arrive: the dirty flags are never consumed, and the
        // labels change only through the direct calls at the end of OnShow.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
            Oscillator.Instance.updateEvent += OnUpdate;
        }

        _selfQuestComponent.Initialize();

        // The response arrives through OnRequestGetData, which marks every part dirty.
        KMQuestManager.Instance.RequestGetQuestData(PlayerData.inst.uid);

        // Fills the countdown labels right away instead of waiting for the first second tick.
        OnSecond(0);
        RefreshReleaseQuest();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        _currentQuestData = null;

        _customContainer.OnRefreshCell -= OnRefreshCell;
        _tabBar.OnSelectedHandler -= OnSelectedHandler;

        KMQuestManager.Instance.OnRequestGetData -= OnRequestGetData;
        KMQuestManager.Instance.OnRequestAccept -= OnRequestAccept;
        KMQuestManager.Instance.OnRequestSubmit -= OnRequestSubmit;
        KMQuestManager.Instance.OnRequestAbort -= OnRequestAbort;
        KMQuestManager.Instance.OnPushCloseActivity -= OnActivityClose;
        KMQuestManager.Instance.OnQuestReleaseSuccessed -= OnQuestReleaseSuccessed;
        DBManager.inst.DB_KingdomQuest.onDataChanged -= OnKingdomQuestChanged;
        DBManager.inst.DB_UserKingdomQuest.onDataChanged -= OnUserKingdomQuestChanged;
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
            Oscillator.Instance.updateEvent -= OnUpdate;
        }
    }

    private void OnSecond(int second)
    {
        // Seconds left until the activity end. When the value goes negative, this dialog is closed
        // and the final dialog opened.
        long time = ActivityManager.Instance.kingdomQuestData.QuestEndTime - NetServerTime.inst.ServerTimestamp;
        string time_str = Utils.FormatTime(time, true, false, true);
        _labelTime.text = Utils.XLAT("toast_event_time_remaining", "0", time_str);

        if (time < 0)
        {
            UIManager.inst.CloseDlg();
            UIManager.inst.OpenDlg("KingdomMobilization/KMActivityFinalDlg", null, true, true, true);
        }

        _selfQuestComponent.OnSecond();
        // Each live grid cell runs its own countdown.
        _customContainer.ForeachInstance((cell, userData) =>
        {
            cell.GetComponent<KMQuestComponent>().OnSecond();
        });

        long release_score = KMQuestManager.Instance.QuestReleaseScore;
        long refresh_score = ConfigManager.inst.DB_KDActivityRefreshRelease.GetMaxScoreByInternalId(KMQuestManager.Instance.QuestGroupId);
        long release_avaliable_time = KMQuestManager.Instance.QuestReleaseAvailableTimes;
        long release_total_count = KMQuestManager.Instance.QuestReleaseTotalCount;
        // time is reused here for the release cooldown remaining.
        time = KMQuestManager.Instance.QuestReleaseCooldownTime - NetServerTime.inst.ServerTimestamp;

        // The effect shows when the release score has reached the group's max score and the
        // cooldown has passed. The tip depends only on whether the available releases have reached
        // the total, e.g. 3 of 3 shows the increase text.
        bool score_flag = release_score >= refresh_score;
        bool layer_flag = release_avaliable_time >= release_total_count;
        bool time_flag = time > 0;
        Utils.SetActive(_goPublishEffect, score_flag && !time_flag);
        if (layer_flag)
        {
            _labelPublishTip.text = Utils.XLAT("event_random_quest_increase");
        }
        else
        {
            _labelPublishTip.text = Utils.XLAT("event_random_quest_energy");
        }
    }

    /// <summary>
    /// Rebuilds the grid for a star tab in two columns: x alternates between 0 and the cell width,
    /// and y drops one cell height every two items. For i = 3, x is the width and y is -(3/2)*h =
    /// -h.
    /// </summary>
    private void OnSelectedHandler(int index)
    {
        _currentStar = index;
        _questDataList = DBManager.inst.DB_KingdomQuest.GetDataList(_currentStar);
        _customContainer.ClearAll();

        if (_questDataList.Count > 0)
        {
            _customContainer.gameObject.SetActive(true);
            _goEmpty.SetActive(false);

            Bounds cell_bounds = _customContainer.GetTemplateBounds(0, true);
            for (int i = 0; i < _questDataList.Count; i++)
            {
                Vector3 position = new Vector3((i % 2 == 0) ? 0 : cell_bounds.size.x, -i / 2 * cell_bounds.size.y, 0);
                KingdomQuestData data = _questDataList[i];
                _customContainer.AddCell(0, position, data);
            }

            // The first quest is preselected before UpdateImmediately, so OnRefreshCell can
            // already highlight it.
            _currentQuestData = _questDataList[0];

            _scrollView.ResetPosition();
            _customContainer.UpdateImmediately();
        }
        else
        {
            _customContainer.gameObject.SetActive(false);
            _goEmpty.SetActive(true);
        }
    }

    /// <summary>
    /// userData is the KingdomQuestData given to AddCell; the cell is marked selected when it is
    /// the same object as _currentQuestData.
    /// </summary>
    private void OnRefreshCell(int index, GameObject cell, object userData)
    {
        KMQuestComponent component = cell.GetComponent<KMQuestComponent>();
        KingdomQuestData data = userData as KingdomQuestData;
        component.SetData(data, OnSelectQuest, data == _currentQuestData);
    }

    /// <summary>
    /// Callback from a grid cell: re-marks every live cell so that only the chosen quest is
    /// selected.
    /// </summary>
    private void OnSelectQuest(KingdomQuestData questData)
    {
        _currentQuestData = questData;
        _customContainer.ForeachInstance((cell, data) =>
        {
            cell.GetComponent<KMQuestComponent>().Select(data == _currentQuestData);
        });
    }

    public void OnPlotClick()
    {
        GeneralPlotInstructionPopup.Parameter parameter = new GeneralPlotInstructionPopup.Parameter();
        parameter.tile = Utils.XLAT("event_alliance_tourney_title");
        parameter.description = Utils.XLAT("event_alliance_tourney_description");
        parameter.bgPath = "Texture/GUI_Textures/kd_plot_banner";
        UIManager.inst.OpenPopup("General/GeneralPlotInstructionPopup", parameter);
    }

    /// <summary>
    /// A CanBuyTimes of 0 or less means no purchase is possible, and BuyTimes at or above
    /// CanBuyTimes means all purchases are used. Otherwise the remainder is offered: CanBuyTimes 5
    /// and BuyTimes 2 show 3. The request is sent only from the confirm callback.
    /// </summary>
    public void OnBuyTimes()
    {
        if (_userKMData.CanBuyTimes <= 0)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_no_purchase"));
            return;
        }
        if (_userKMData.BuyTimes >= _userKMData.CanBuyTimes)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_quest_purchase_empty"));
            return;
        }
        long num = _userKMData.CanBuyTimes - _userKMData.BuyTimes;
        long gold = KMQuestManager.Instance.GetBuyTimesGold();
        GoldConsumePopup.Parameter parameter = new GoldConsumePopup.Parameter();
        parameter.goldNum = gold;
        parameter.description = Utils.XLAT("toast_quest_purchase_description", "0", num.ToString(), "1", gold);
        parameter.confirmButtonClickEvent = ConfirmBuyTimes;
        UIManager.inst.OpenPopup("GoldConsumePopup", parameter);
    }

    private void ConfirmBuyTimes()
    {
        KMQuestManager.Instance.RequestBuyTimes();
    }

    public void OnButtonAllianceBonusInfoClicked()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMAllianceBonusPopup", null);
    }

    public void OnRankClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomPersonRankPopup", null);
    }

    public void OnScoreRewardsClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMPersonalRewardsPopup", null);
    }

    public void OnKingdomRankRewardsClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomRewardsPopup", null);
    }

    public void OnQuestLogClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomRecordPopup", null);
    }

    public void OnRandomTaskClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMReleaseMissionPopup", null);
    }

    /// <summary>
    /// Each flag is cleared before its refresh runs, so a flag set again during that refresh is
    /// handled on the next frame.
    /// </summary>
    private void OnUpdate(double dt)
    {
        if (_myQuestDirty)
        {
            _myQuestDirty = false;
            _selfQuestComponent.SetData();
        }
        if (_statDirty)
        {
            _statDirty = false;
            RefreshStat();
        }
        if (_releaseDirty)
        {
            _releaseDirty = false;
            RefreshReleaseQuest();
        }
        if (_allQuestsDirty)
        {
            _allQuestsDirty = false;
            OnSelectedHandler(_currentStar);
        }
    }

    /// <summary>
    /// Reloads my quest record and refreshes the own-quest panel with it. The daily cap comes from
    /// game config with a default of 0, and the bonus text is empty when no alliance level info is
    /// found.
    /// </summary>
    private void RefreshStat()
    {
        _userKMData = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();

        _selfQuestComponent.SetData();

        _labelMyScore.text = Utils.XLAT("event_my_points_variable", "0", _userKMData.UserKingdomScore.ToString());
        _labelAllianceScore.text = Utils.XLAT("event_alliance_points_variable", "0", _userKMData.AllianceScore.ToString());
        _labelAllianceLevel.text = Utils.XLAT("event_alliance_tourney_bonus_level", "0", KMQuestManager.Instance.ShowData.AllianceCurLevel.ToString());

        long remain_time = ConfigManager.inst.DB_GameConfig.GetLongValue("kg_activity_everyday_times", 0);
        _labelRemainTimes.text = Utils.XLAT("event_alliance_tourney_times_remaining", "0", _userKMData.DailyTimes.ToString(), "1", remain_time.ToString());

        _labelKingdomScore.text = Utils.XLAT("event_alliance_tourney_kingdom_point", "0", KMQuestManager.Instance.ShowData.KingdomScore.ToString());
        _labelKingdomRank.text = Utils.XLAT("event_alliance_tourney_kingdom_rank", "0", KMQuestManager.Instance.ShowData.KingdomRank.ToString());

        KDActivityAllianceLevelInfo info = KMQuestManager.Instance.GetCurrentAllianceLevelInfo();
        _labelAllianceRankBuff.text = Utils.XLAT("toast_level_bonus", "0", info != null ? info.BonusValue : string.Empty);
    }

    /// <summary>
    /// The slider layer is the available release count, and its fill is the score's remainder
    /// toward the next release. Score 250 with a max of 100 gives 250 % 100 / 100 = 0.5; the cast
    /// to float comes before %.
    /// </summary>
    private void RefreshReleaseQuest()
    {
        long release_score = KMQuestManager.Instance.QuestReleaseScore;
        long refresh_score = ConfigManager.inst.DB_KDActivityRefreshRelease.GetMaxScoreByInternalId(KMQuestManager.Instance.QuestGroupId);
        long release_avaliable_time = KMQuestManager.Instance.QuestReleaseAvailableTimes;
        long release_total_count = KMQuestManager.Instance.QuestReleaseTotalCount;

        float value = ((float)release_score) % refresh_score / refresh_score;
        _sliderPublishTimes.SetLayer((int)release_avaliable_time, value);
        _labelPublishTimes.text = Utils.XLAT("event_random_quest_release_times", "0", release_avaliable_time, "1", release_total_count);
    }

    /// <summary>
    /// Full refresh once quest data has arrived.
    /// </summary>
    private void OnRequestGetData(Hashtable ht)
    {
        _myQuestDirty = true;
        _statDirty = true;
        _releaseDirty = true;
        _allQuestsDirty = true;
    }

    /// <summary>
    /// Marks the release progress and the quest grid whatever err holds.
    /// </summary>
    private void OnQuestReleaseSuccessed(long err)
    {
        _releaseDirty = true;
        _allQuestsDirty = true;
    }

    /// <summary>
    /// Both flags are set even on failure; a failure also shows a toast.
    /// </summary>
    private void OnRequestAccept(bool success)
    {
        _myQuestDirty = true;
        _allQuestsDirty = true;
        if (!success)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_random_quest_taken"));
        }
    }

    private void OnRequestSubmit(Hashtable ht)
    {
        _myQuestDirty = true;
        _statDirty = true;
        _allQuestsDirty = true;
    }

    private void OnRequestAbort()
    {
        _myQuestDirty = true;
        _allQuestsDirty = true;
    }

    private void OnKingdomQuestChanged(KingdomQuestData data)
    {
        _allQuestsDirty = true;
    }

    private void OnUserKingdomQuestChanged(UserKingdomQuestData data)
    {
        _statDirty = true;
    }

    /// <summary>
    /// On any user data change, a player whose alliance id is not positive has all popups and this
    /// dialog closed.
    /// </summary>
    private void OnUserDataChanged(long uid)
    {
        if (PlayerData.inst.allianceId <= 0)
        {
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
        }
    }

    private void OnActivityClose()
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
    }
}
