/*
 * Shows a HUD with both sides' scores, a share bar and the activity stage text for the alliance
 * 1v1 event. While shown, it redraws on every second tick from Oscillator and listens on the
 * "ava_cmd" message port. A pushed action found in the payload's update list triggers a resync,
 * and a sync is also requested on show. Scores come from the activity data, are replaced by live
 * alliance scores from the map's match entity when present, and become the configured admission
 * score while the round is waiting or preparing.
 */
using System;
using System.Collections;
using System.Linq;
using UI;
using UnityEngine;

public class Alliance1v1MarchStatesHud : Hud
{
    [SerializeField]
    private UILabel marchLeftTime;

    [SerializeField]
    private UILabel leftMarchScore;

    [SerializeField]
    private UILabel rightMarchScore;

    [SerializeField]
    private UILabel labelVsTips;

    [SerializeField]
    private UIProgressBar leftBar;

    public class Parameter : HUDPrarameter
    {
    }

    private Parameter param;
    public override void OnShow(UIControler.UIParameter parameter)
    {
        base.OnShow(parameter);
        param = parameter as Parameter;
        Oscillator.Instance.secondEvent += OnSecondTick;
        MessageHub.inst.GetPortByAction("ava_cmd").AddEvent(OnActivityDataPush);
        Alliance1v1ActivityPayload.Instance.SyncActivityData(null);
    }

    public override void OnHide(UIControler.UIParameter parameter)
    {
        base.OnHide(parameter);
        Oscillator.Instance.secondEvent -= OnSecondTick;
        MessageHub.inst.GetPortByAction("ava_cmd").RemoveEvent(OnActivityDataPush);
    }

    /// <summary>
    /// Pushes whose action appears in AVA_1V1_ACTIVITY_UPDATE_ACTION request a full activity data
    /// sync; other actions are ignored.
    /// </summary>
    private void OnActivityDataPush(object data)
    {
        Hashtable ht = data as Hashtable;

        if (data != null && ht.ContainsKey("action"))
        {
            var action = ht["action"].ToString();
            if (Alliance1v1ActivityPayload.AVA_1V1_ACTIVITY_UPDATE_ACTION.Contains(action))
            {
                Alliance1v1ActivityPayload.Instance.SyncActivityData(null);
            }

        }
    }
    /// <summary>
    /// Runs after the plain numbers are written. It appends the own-alliance label to the score on
    /// the side SignupData.IsLeftArea assigns to the player.
    /// </summary>
    void UpdateScoreText(long blueScore, long redScore)
    {
        if (ActivityManager.Instance.alliance1v1Data.SignupData.IsLeftArea)
        {
            leftMarchScore.text = $"{blueScore}({Utils.XLAT("event_alliance_fight_score_self_alliance")})";
        }
        else if (!ActivityManager.Instance.alliance1v1Data.SignupData.IsLeftArea)
        {
            rightMarchScore.text = $"{redScore}({Utils.XLAT("event_alliance_fight_score_self_alliance")})";
        }
    }
    public void UpdateUI()
    {
        var blueData = ActivityManager.Instance.alliance1v1Data.GetMatchData(true);
        var redData = ActivityManager.Instance.alliance1v1Data.GetMatchData(false);

        long blueScore = blueData.Score;
        long redScore = redData.Score;

        if (Alliance1v1MapManager.Instance.MatchEntity != null)
        {
            Lanroren.ComponentsDictionary<ulong, data.AllianceComponent> allianceData = Alliance1v1MapManager.Instance.MatchEntity.Match.Alliances;
            if (allianceData.ContainsKey((ulong)blueData.AllianceId))
            {
                blueScore = allianceData[(ulong)blueData.AllianceId].Score;
            }

            if (allianceData.ContainsKey((ulong)redData.AllianceId))
            {
                redScore = allianceData[(ulong)redData.AllianceId].Score;
            }
        }

        // Before fighting, both sides show the configured admission score, 0 if the setting is
        // absent.
        if (ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_WAITING ||
        ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_PREPARE)
        {
            long initScore = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_admission_score", 0L);
            blueScore = redScore = initScore;
        }

        leftMarchScore.text = blueScore.ToString();
        rightMarchScore.text = redScore.ToString();

        UpdateScoreText(blueScore, redScore);
        if (leftBar)
        {
            // The bar shows blue's share: 300 against 100 gives 0.75, and 0 against 0 shows an
            // even 0.5 instead of dividing by zero.
            if (blueScore == 0 && redScore == 0)
            {
                leftBar.value = .5f;
            }
            else
            {
                leftBar.value = (float)blueScore / (blueScore + redScore);
            }
        }
        marchLeftTime.text = ActivityManager.Instance.alliance1v1Data.GetActivityStageDescription();
        // The stage text turns green while the player's alliance is fighting.
        if (ActivityManager.Instance.alliance1v1Data.IsSelfFighting)
        {
            marchLeftTime.color = Color.green;
        }
        // Formats the tip with "0" and the configured maximum score.
        labelVsTips.text = Utils.XLAT("event_alliance_fight_evaluation_description", "0", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_score_max", 0L).ToString());
    }

    public void OnInfoClick()
    {
        UIManager.inst.OpenDlg("Alliance1v1/AllianceVersusResultlDlg", new Alliance1v1ResultPopup.Parameter { isFighting = true }, true, true, false);

    }
    /// <summary>
    /// Redraws the whole HUD on every Oscillator second tick.
    /// </summary>
    private void OnSecondTick(int delta)
    {
        UpdateUI();
    }
}
