/*
 * Main dialog of the alliance 1v1 activity: it shows the title, the player's score and a reward
 * red point, and switches between four stage views. On open it hides every view, fills the header
 * from the cached activity data, subscribes to the payload's data-updated event and then asks the
 * payload to resync. Only when that reply arrives does UpdateUI pick a stage view. Closing hides
 * the views again and unsubscribes. The red point compares a reward count stored per user under
 * "oldlevel" with the count computed from the current score, and the reward click refreshes that
 * stored count.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;

public class Alliance1v1ActivityMainDlg : Dialog
{
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UILabel _labelPersonalScore;
    [SerializeField] private GameObject _objReward;
    [SerializeField] private GameObject _RedPoint;

    [SerializeField] private Alliance1v1ActivitySignupView _signupView;
    [SerializeField] private Alliance1v1ActivityWaitingView _waitingView;
    [SerializeField] private Alliance1v1ActivityFightingView _fightingView;
    [SerializeField] private Alliance1v1ActivityFinalView _finalView;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        // ClearData hides all four views, so until the sync reply arrives only the header is
        // visible.
        base.OnOpen(orgParam);
        ClearData();
        UpdateMainUI();
        CheckShowFirstTip();

        // The handler is attached before SyncActivityData is called because the stage view is
        // chosen only in OnActivityDataUpdated; a reply handled without it would leave every view
        // hidden.
        AddEventHandler();
        Alliance1v1ActivityPayload.Instance.SyncActivityData();

    }

    /// <summary>
    /// The payload is a shared singleton, so the handler must be removed here or it would keep
    /// driving this dialog's views after close.
    /// </summary>
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        ClearData();
        RemoveEventHandler();
    }

    /// <summary>
    /// Opens the reward popup and then stores how many reward tiers the score strictly exceeds as
    /// the last seen count, which UpdateMainUI compares against. For example, tiers at 100, 200 and
    /// 300 with a score of 250 store 2, and the red point stays hidden until the count changes.
    /// </summary>
    public void OnPersonalScoreRewardClick()
    {
        Alliance1v1ScoreRewardPopup.Parameter parameter = new Alliance1v1ScoreRewardPopup.Parameter();
        UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1ScoreRewardPopup", parameter);

        _RedPoint.SetActive(false);
        List<AllianceWarScoreRewardInfo> temp = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
        int total = 0;
        foreach (AllianceWarScoreRewardInfo info in temp)
        {
            if (ActivityManager.Instance.alliance1v1Data.Playerscore > info.ScoreReq)
            {
                total++;
            }
        }
        PlayerPrefsEx.SetIntByUid("oldlevel", total);
    }

    public void OnRewardInstructionClick()
    {
        AllianceVersusRewardInstructionPopup.Parameter parameter = new AllianceVersusRewardInstructionPopup.Parameter();
        parameter.AllRewardData = ConfigManager.inst.DB_Alliance1v1Rewards.GetDatas();
        UIManager.inst.OpenPopup("Alliance1v1/AllianceVersusRewardInstructionPopup", parameter);
    }

    public void OnHelpClick()
    {
        UIManager.inst.OpenPopup("Alliance1v1/AllianceVersusHelpPopup");
    }

    public void OnIntroduceClick()
    {
        Utils.OpenGeneralPlotPopup("event_alliance_fight_story_title", "event_alliance_fight_story_description", "Texture/GUI_Textures/alliance_1v1_banner_2");
    }

    #region Logic methods
    private void ClearData()
    {
        _signupView.Hide();
        _waitingView.Hide();
        _fightingView.Hide();
        _finalView.Hide();
    }

    private void AddEventHandler()
    {
        Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated += OnActivityDataUpdated;
    }

    private void RemoveEventHandler()
    {
        Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated -= OnActivityDataUpdated;
    }

    private void OnActivityDataUpdated()
    {
        UpdateMainUI();
        UpdateUI();
    }

    /// <summary>
    /// Shows the help popup once per user: the flag reads 0 until it is set to 1 right after the
    /// first display.
    /// </summary>
    private void CheckShowFirstTip()
    {
        int showFlag = PlayerPrefsEx.GetIntByUid(Alliance1v1ActivityPayload.AVA_HELP_FIRST_TIME_SHOW, 0);
        if (showFlag == 0)
        {
            UIManager.inst.OpenPopup("Alliance1v1/AllianceVersusHelpPopup");
            PlayerPrefsEx.SetIntByUid(Alliance1v1ActivityPayload.AVA_HELP_FIRST_TIME_SHOW, 1);
        }
    }
    #endregion

    #region Update UI methods
    private void UpdateMainUI()
    {
        _labelTitle.text = Utils.XLAT("event_alliance_fight_name");
        _labelPersonalScore.text = ActivityManager.Instance.alliance1v1Data.Playerscore.ToString();
        // The reward entry is visible only when the signup round state, read as an integer, is
        // zero or greater.
        NGUITools.SetActive(_objReward, (int)ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState >= 0);
        List<AllianceWarScoreRewardInfo> temp = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
        int total = 0;
        foreach (AllianceWarScoreRewardInfo info in temp)
        {
            if (ActivityManager.Instance.alliance1v1Data.Playerscore > info.ScoreReq)
            {
                total++;
            }
        }
        int oldlevel = PlayerPrefsEx.GetIntByUid("oldlevel", 0);
        // The red point shows when the player has some score and the tier count differs from the
        // stored one; a score of 0 hides it whatever the stored count is.
        if (ActivityManager.Instance.alliance1v1Data.Playerscore > 0 && oldlevel != total)
        {
            _RedPoint.SetActive(true);
        }
        else
        {
            _RedPoint.SetActive(false);
        }
    }

    /// <summary>
    /// Hides all views first so that at most one is shown. The checks run in priority order: not
    /// signed up, or a failed match with signup data available, shows signup; then a finished own
    /// fight shows the final view; only after that does the round state decide. If round data is
    /// not available, every view stays hidden.
    /// </summary>
    private void UpdateUI()
    {
        _signupView.Hide();
        _waitingView.Hide();
        _fightingView.Hide();
        _finalView.Hide();

        Alliance1v1ActivityData data = ActivityManager.Instance.alliance1v1Data;
        if (!data.IsSelfSignuped || (data.SignupData.IsDataAvailable && data.SignupData.IsMatchFailed))
        {
            _signupView.Show();
        }
        else if (data.IsSelfFightEnd)
        {
            _finalView.Show();
        }
        else if (data.SignupRoundData.IsDataAvailable)
        {
            switch (data.SignupRoundData.RoundState)
            {
                case Alliance1v1ActivityData.RoundState.ROUND_NOT_START:
                case Alliance1v1ActivityData.RoundState.ROUND_SIGN_UP:
                    _signupView.Show();
                    break;

                case Alliance1v1ActivityData.RoundState.ROUND_WAITING:
                    _waitingView.Show();
                    break;

                case Alliance1v1ActivityData.RoundState.ROUND_PREPARE:
                case Alliance1v1ActivityData.RoundState.ROUND_START:
                    _fightingView.Show();
                    break;

                case Alliance1v1ActivityData.RoundState.ROUND_END:
                    _finalView.Show();
                    break;
            }
        }
    }
    #endregion
}
