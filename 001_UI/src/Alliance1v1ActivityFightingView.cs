/*
 * Shows the fighting-stage panel of the alliance 1v1 activity and its enter button. Show activates
 * the object and subscribes to the per-second tick and to popup open and close events, and Hide
 * undoes both. Each tick refreshes the stage description and the enter button's text and enabled
 * state from ActivityManager's alliance1v1Data, and periodically asks the payload to resync
 * activity data. Clicking enter may first open a one-time help confirm popup. Enter then runs a
 * chain of eligibility checks, each of which stops with a toast, before it switches into the 1v1
 * map.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

/// <summary>
/// 战斗中 view 组件
/// </summary>
public class Alliance1v1ActivityFightingView : MonoBehaviour
{
    // Ediotr fileds
    [SerializeField] private UILabel _labelVsTips;
    [SerializeField] private UILabel _labelStageDescription;
    [SerializeField] private UILabel _labelEnterText;
    [SerializeField] private UIButton _buttonEnter;
    [SerializeField] private Alliance1v1AllianceVsView _vsView;

    // Runtime data.
    private int _timeCounter;

    // Public methods.

    public void Show()
    {
        NGUITools.SetActive(this.gameObject, true);
        AddEventHandler();
        // OnSecond is called directly so the labels and the button are correct before the first
        // tick arrives; this also advances _timeCounter by one.
        OnSecond(0);
        UpdateMainUI();
        UpdateUI();
    }

	public void Hide()
	{
		NGUITools.SetActive(this.gameObject, false);
        RemoveEventHandler();
		_vsView.Hide();
	}

    public void OnPersonalScoreRankClick()
    {
        Alliance1v1ActivityPayload.Instance.ShowPersonalScoreRankView();
    }

    public void OnEnterAvaKingdomClick()
    {
        string flagKey = "alliance_1v1_enter_map_flag" ;    //入口进入之后 以后不再显示勾选框
        // The key joins the season id and the round id, so each new round gets its own "already
        // shown" entry.
        string roundKey = "ava_help_first_time_round_show" + ActivityManager.Instance.alliance1v1Data.SignupData.SeasonId + ActivityManager.Instance.alliance1v1Data.RoundId;
        
        int flag = PlayerPrefsEx.GetIntByUid(flagKey, 0);
        int round = PlayerPrefsEx.GetIntByUid(roundKey, 0);

        // The popup is skipped if either the permanent flag or this round's entry is 1. flagKey is
        // passed to the popup as ignoreKey, and this method only reads it.
        if(flag == 1 || round == 1)
        {
            Enter();
        }
        else
        {
            Alliance1v1ConfirmPopup.Parameter param = new Alliance1v1ConfirmPopup.Parameter();
            param.title = Utils.XLAT("id_help");
            param.content = Utils.XLAT("event_alliance_fight_enter_hint");
            param.confirmText = Utils.XLAT("id_okay");
            param.ignoreKey = flagKey;
            param.imagePath = "Texture/AllianceVersus/tutorial_1v1_1";
            // Enter runs only if the player confirms the popup.
            param.onConfirmCallback = Enter;
            UIManager.inst.OpenPopup("Alliance1v1/AllianceVersusConfirmPopup", param);

            // The round entry is written as soon as the popup opens, not on confirm. A second
            // click in the same round therefore enters directly, even if the popup was dismissed.
            PlayerPrefsEx.SetIntByUid(roundKey, 1);
        }
    }
    
    void Enter()
    {
        // A player already in the 1v1 map skips every check below and only switches the game mode
        // and moves the view to their own city.
        if (PlayerData.inst.IsInAlliance1v1)
        {
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.Alliance1v1Mode;
            PVPSystem.Instance.Map.GotoLocation(PlayerData.inst.playerCityData.cityLocation); 
            return;
        }
        // The checks run in a fixed order: joined-alliance origin, stronghold level, joined after
        // the match, and joined too late. The first one that fails shows its toast and ends the
        // method.
        if(!ActivityManager.Instance.alliance1v1Data.TmpStashData.IsFromJoinedAlliance)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_you_can_not_join_fight_again"));
            return;
        }
        // If the config key is missing, the limit is 0, so any stronghold level passes.
        long levelLimiit = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_stronghold_level_need", 0);
        if (PlayerData.inst.CityData.mStronghold.mLevel < levelLimiit)
        {
            UIManager.inst.toast.Show(Utils.XLAT("event_alliance_fight_enter_level_hint", "0", levelLimiit));
            return;
        }

        if(ActivityManager.Instance.alliance1v1Data.SignupData.IsJoinAfterMatch)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_join_alliance_late"));
            return;
        }
        if (ActivityManager.Instance.alliance1v1Data.SignupData.IsJoinTooLate)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_enter_alliance_limit", 
                "0", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_new_member_attend_need_time", 0)));
            return;
        }

        //play表kid与玩家所在的王国id不一致时 无法进入
        if(PlayerData.inst.userData.world_id != PlayerData.inst.CityData.Location.K)
        {
            UIManager.inst.toast.Show(Utils.XLAT("exception_2300160"), null, 3f, false);
            return;
        }

        // Popups and the dialog are closed before the mode switch or the map entry.
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
        if (PlayerData.inst.IsInAlliance1v1)
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.Alliance1v1Mode;
            PVPSystem.Instance.Map.GotoLocation(PlayerData.inst.playerCityData.cityLocation); 
        }
        else
        {
            // A player who is not yet in the map enters through the map manager.
            Alliance1v1MapManager.Instance.Enter(true);
        }
    }

    // Local functions.

    void AddEventHandler()
    {
        // Removing each handler before adding it keeps a repeated Show from subscribing twice,
        // which would make OnSecond run twice per tick.
        Oscillator.Instance.secondEvent -= OnSecond;
        Oscillator.Instance.secondEvent += OnSecond;

        UIManager.inst.onPopupOpened -= OnOtherPopupOpened;
        UIManager.inst.onPopupClosed -= OnOtherPopupClosed;
        UIManager.inst.onPopupOpened += OnOtherPopupOpened;
        UIManager.inst.onPopupClosed += OnOtherPopupClosed;
    }

    void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;

        UIManager.inst.onPopupOpened -= OnOtherPopupOpened;
        UIManager.inst.onPopupClosed -= OnOtherPopupClosed;
    }

    void OnOtherPopupOpened()
    {
        // The vs view's particles stop while another popup is open. OnOtherPopupClosed restarts
        // them and shows the vs view again.
        Utils.StopParticles(this._vsView.gameObject, true);
    }

    void OnOtherPopupClosed()
    {
        Utils.PlayParticles(this._vsView.gameObject);

        UpdateUI();
    }

    void OnSecond(int time)
    {
        _labelStageDescription.text = ActivityManager.Instance.alliance1v1Data.GetActivityStageDescription();
        _labelStageDescription.color = ColorConstant.Green;
        var data = ActivityManager.Instance.alliance1v1Data.TmpStashData;
        // The button starts disabled during the enter cooldown, but the branch below forces it
        // enabled for a player who is already in the map.
        _buttonEnter.isEnabled = !data.IsEnterCooldown;
        if (PlayerData.inst.IsInAlliance1v1)
        {
            _labelEnterText.text = Utils.XLAT("id_uppercase_enter");
            _buttonEnter.isEnabled = true;
        }
        else if (data.IsEnterCooldown)
        {
            // During the cooldown, the remaining time is appended to the label in parentheses.
            _labelEnterText.text = Utils.XLAT("id_uppercase_enter") + string.Format("({0})", Utils.FormatTime(data.CooldownLeftTime, true, false, true));
        }
        else
        {
            _labelEnterText.text = Utils.XLAT("id_uppercase_enter");
        }
        _timeCounter++;
        // The counter reaches 61 on the 61st tick; it then resets and a sync is sent. After that a
        // sync follows every 61 ticks. The counter is not reset by Hide.
        if (_timeCounter > 60)
        {
            _timeCounter = 0;
            Alliance1v1ActivityPayload.Instance.SyncActivityData();
        }
    }

    private void UpdateMainUI()
    {
        long maxScore = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_score_max", 0);
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("0", maxScore.ToString());
        // The max score from config, or 0 if the key is missing, fills placeholder "0" of the
        // localized text.
        _labelVsTips.text = I2.Loc.ScriptLocalization.GetWithPara("event_alliance_fight_evaluation_description", param);
    }

    private void UpdateUI()
    {
        _vsView.Show();
    }
}
