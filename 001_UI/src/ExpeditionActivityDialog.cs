/*
 * Runs the expedition event dialog: static texts from ExpeditionManager.GroupInfo, the best
 * cleared level, a progress count, the phase reward list and two countdowns. OnShow fills the
 * static texts, sets up the list, subscribes to three manager events and the per-second tick,
 * requests activity data and starts the video; OnHide removes those subscriptions and disposes the
 * list. Data arrives asynchronously: the activity reply runs UpdateUI, and a claim reply refreshes
 * only the rewards. The list binds rows through SetReward, which reads _levelInfoList, so that
 * list must be filled before each SetData(count).
 */
using System.Collections.Generic;
using DB;
using static Reward;
using UI;
using UnityEngine;

public class ExpeditionActivityDialog : Dialog
{
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UILabel _labelPlot;
    [SerializeField] private UILabel _labelRule;
    [SerializeField] private UILabel _labelRemainTime;
    [SerializeField] private UILabel _labelMaxLevel;
    [SerializeField] private UILabel _labelResetTime;
    [SerializeField] private UILabel _labelGoTo;
    [SerializeField] private UILabel _labelDesc;
    [SerializeField] private UILabel _labelExpedition;
    [SerializeField] private UniWebviewAutoPlay _webView;
    [SerializeField] private UIComponentList _componentList;
    [SerializeField] private GameObject _goButtonNotify;

    /// <summary>
    /// SetReward indexes into this, so its count must match the count given to the list.
    /// </summary>
    private List<ExpeditionMainInfo> _levelInfoList;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _labelTitle.text = Utils.XLAT(ExpeditionManager.Instance.GroupInfo.Title);
        _labelPlot.text = Utils.XLAT(ExpeditionManager.Instance.GroupInfo.PlotDescription);
        _labelRule.text = Utils.XLAT(ExpeditionManager.Instance.GroupInfo.RuleDescription);
        _labelGoTo.text = Utils.XLAT(ExpeditionManager.Instance.GroupInfo.LinkButtonLoc);
        _labelDesc.text = Utils.XLAT(ExpeditionManager.Instance.GroupInfo.BriefDesc);
        _componentList.Initialize(SetReward, InitReward, DisposeReward);

        ExpeditionManager.Instance.OnActivityClose += ActivityCloseHandler;
        ExpeditionManager.Instance.OnRequestGetActivity += RequestGetActivityHandler;
        ExpeditionManager.Instance.OnRequestClaimPhaseReward += RequestClaimStepRewardHandler;

        // Without the oscillator the countdowns refresh only when UpdateUI calls OnSecond.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }

        // The reply raises OnRequestGetActivity, which fills everything beyond the static texts.
        ExpeditionManager.Instance.RequestGetActivity();

        bool autoPlay = ExpeditionManager.Instance.CheckPrefAutoPlay();
        _webView.Check2Play(ExpeditionManager.Instance.GroupInfo.VideoName, true, autoPlay);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }

        ExpeditionManager.Instance.OnRequestClaimPhaseReward -= RequestClaimStepRewardHandler;
        ExpeditionManager.Instance.OnRequestGetActivity -= RequestGetActivityHandler;
        ExpeditionManager.Instance.OnActivityClose -= ActivityCloseHandler;

        _componentList.Dispose();
    }

    /// <summary>
    /// Runs when the event ends while open: all popups close, then this dialog.
    /// </summary>
    public void ActivityCloseHandler()
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
    }


    private void RequestGetActivityHandler()
    {
        UpdateUI();
    }

    private void RequestClaimStepRewardHandler()
    {
        UpdateRewards();
    }

    private void UpdateUI()
    {
        ExpeditionMainInfo info = ExpeditionManager.Instance.LastPassedLevel;
        if (info != null)
        {
            // Fills placeholder "0" with the level text, or "--" when nothing has been cleared.
            _labelMaxLevel.text = Utils.XLAT("event_hero_crucible_best_clear", "0", info.LevelStr);
        }
        else
        {
            _labelMaxLevel.text = Utils.XLAT("event_hero_crucible_best_clear", "0", "--");
        }

        long number = ExpeditionManager.Instance.LastPassedLevelNum;
        List<ExpeditionMainInfo> levelList = ExpeditionManager.Instance.GetLevelListMyGroup();
        // Example: 3 cleared of 10 levels appends "(3/10)" to the button text.
        string state = string.Format("({0}/{1})", number.ToString(), levelList.Count.ToString());
        _labelExpedition.text = Utils.XLAT("event_hero_crucible_crusade_button") + state;

        // The notify dot shows while at least one reward is unclaimed.
        bool notify = ExpeditionManager.Instance.GetUnclaimedRewardsCount() > 0;
        _goButtonNotify.SetActive(notify);

        UpdateRewards();
        // Refreshes both timers at once instead of waiting a tick; the argument is not read.
        OnSecond(0);
    }

    private void UpdateRewards()
    {
        _levelInfoList = ExpeditionManager.Instance.GetPhaseLevelList();
        // Assigned before SetData because row binding reads it.
        _componentList.SetData(_levelInfoList.Count);

        // Scrolls to the first claimable reward; if none exists index stays -1 and the focus is
        // unchanged.
        int index = -1;
        for (int i = 0; i < _levelInfoList.Count; i++)
        {
            ExpeditionMainInfo info = _levelInfoList[i];
            ExpeditionData.RewardState state = ExpeditionManager.Instance.GetRewardState(info.internalId);
            if (state == ExpeditionData.RewardState.NotClaim)
            {
                index = i;
                break;
            }
        }

        if (index >= 0)
        {
            _componentList.FocusChild(index);
        }
    }

    private void OnSecond(int second)
    {
        string timer = null;

        long seconds = ActivityManager.Instance.heroExpeditionData.RemainTime;
        timer = Utils.FormatTime(seconds, true, false, true);
        _labelRemainTime.text = Utils.XLAT("event_hero_crucible_remaining_time", "0", timer);
        // Red below 1800 seconds left, green otherwise.
        _labelRemainTime.color = seconds < 1800 ? ColorConstant.Red : ColorConstant.Green;

        // Seconds left in the current UTC day by server time, shown as the daily reset countdown.
        seconds = NetServerTime.inst.TodayLeftTimeUTC();
        timer = Utils.FormatTime(seconds, false, false, true);
        _labelResetTime.text = Utils.XLAT("event_hero_crucible_reset", "0", timer);
        if (seconds <= 0)
        {
            // At zero the activity is requested again, and its reply refreshes the dialog through
            // UpdateUI.
            ExpeditionManager.Instance.RequestGetActivity();
        }
    }

    public void OnStartExpeditionClick()
    {
        // Read before the cloud cover; the callback uses this captured level.
        ExpeditionMainInfo info = ExpeditionManager.Instance.CurrentLevel;
        // The cloud covers the screen first; its callback opens the main dialog at the level's
        // layer and ID.
        UIManager.inst.Cloud.CoverCloud(() =>
        {
            UIManager.inst.Cloud.PokeCloud();
            ExpeditionMainDialog.Parameter param = new ExpeditionMainDialog.Parameter { LayerID = info.LayerID, LevelID = info.internalId };
            UIManager.inst.OpenDlg("Expedition/ExpeditionMainDialog", param, true, true, true);

        });
    }

    public void OnGoToClick()
    {
        ExpeditionManager.Instance.GoTo();
    }

    public void OnBenefitClick()
    {
        UIManager.inst.OpenPopup("Expedition/ExpeditionBenefitPopup");
    }

    /// <summary>
    /// Each row component is set up once when the list creates it and torn down in DisposeReward.
    /// </summary>
    private void InitReward(int index, GameObject go)
    {
        ExpeditionActivityRewardComponent component = go.GetComponent<ExpeditionActivityRewardComponent>();
        component.Initialize();
    }

    private void DisposeReward(int index, GameObject go)
    {
        ExpeditionActivityRewardComponent component = go.GetComponent<ExpeditionActivityRewardComponent>();
        component.Dispose();
    }

    /// <summary>
    /// The claim state is read per bind, so a rebind after a claim shows the new state.
    /// </summary>
    private void SetReward(int index, GameObject go)
    {
        ExpeditionMainInfo levelInfo = _levelInfoList[index];
        ExpeditionData.RewardState state = ExpeditionManager.Instance.GetRewardState(levelInfo.internalId);
        ExpeditionActivityRewardComponent component = go.GetComponent<ExpeditionActivityRewardComponent>();
        component.SetData(levelInfo, state);
    }
}
