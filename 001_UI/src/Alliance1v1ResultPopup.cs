/*
 * Dialog for the alliance 1v1 match, with a live mode while fighting and a result mode afterwards.
 * Live mode subscribes to payload data updates and to the Oscillator second tick, reloads both
 * alliances from ActivityManager on each update and redraws the header every second. Result mode
 * takes the alliances from a given MatchResult or from the stored activity data. Both modes
 * request a sync, draw the vs view through UpdateUI, and draw the header, win markers and personal
 * score through UpdateMainUI. Closing the result dialog leaves the map.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class Alliance1v1ResultPopup : Dialog
{
    public class Parameter : DialogParameter
    {
        public bool isFighting;
        public Wrpc.MatchResult matchResult;
    }

	[SerializeField]
	UILabel _labelTitle;
	[SerializeField]
	UILabel _labelStageDescription;
	[SerializeField]
	UILabel _labelVsTips;
	[SerializeField]
	UITable _tableButton;
	[SerializeField]
	UIButton _buttonLeave;
	[SerializeField]
	Alliance1v1AllianceVsView _vsView;
	[SerializeField]
	GameObject _objSelfWin;
	[SerializeField]
	GameObject _objSelfWinEffect;
	[SerializeField]
	GameObject _objSelfLostEffect;
	[SerializeField]
	GameObject _objOppWin;
	[SerializeField]
	GameObject _objOppWinEffect;
	[SerializeField]
	GameObject _objOppLostEffect;

	[SerializeField]
	UILabel _labelPersonalScore;
	[SerializeField]
	GameObject _objReward;
	[SerializeField]
    GameObject _RedPoint;

	/// <summary>
	/// Keeps its previous value when OnShow gets no Parameter; it chooses live (true) or result
	/// (false) behaviour in every handler.
	/// </summary>
	bool _isFighting;	


	Alliance1v1ActivityData.MatchAllianceData _selfData;
	Alliance1v1ActivityData.MatchAllianceData _oppData;
    Wrpc.MatchResult _matchResult;

	/// <summary>
	/// Reused for the "0" argument of localized texts and cleared before each use.
	/// </summary>
	Dictionary<string, string> _keyParam = new Dictionary<string, string>();

	/// <summary>
	/// Counts the ticks seen by OnSecond; a sync is requested once the counter exceeds 60, i.e. on
	/// the 61st tick, and the counter restarts from 0.
	/// </summary>
	const int UPDATE_SECONDS = 60;
	int _timeCounter = 0;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);

		var parameter = orgParam as Parameter;
		if(parameter != null)
		{
			_isFighting = parameter.isFighting;
            _matchResult = parameter.matchResult;
		}
		if (_isFighting)
		{
			AddEventHandler();
			OnActivityDataUpdated();
		}
		else
        {
			if(_matchResult != null)
			{
				_selfData = Alliance1v1ActivityPayload.Instance.GetMatchDataFromMatchResult(true, _matchResult);
				_oppData = Alliance1v1ActivityPayload.Instance.GetMatchDataFromMatchResult(false, _matchResult);
				// The result's status data is written into the shared activity data because the vs
				// rows read their counts and scores from ActivityManager, not from _selfData or
				// _oppData.
				ActivityManager.Instance.alliance1v1Data.SelfAllianceData.MatchStatusData = _selfData.MatchStatusData;
				ActivityManager.Instance.alliance1v1Data.OppAllianceData.MatchStatusData = _oppData.MatchStatusData;
			}
			else
            {
				_selfData = ActivityManager.Instance.alliance1v1Data.SelfAllianceData;
				_oppData = ActivityManager.Instance.alliance1v1Data.OppAllianceData;
            }
        }

        // Requested in both modes, but only live mode is subscribed to OnActivityDataUpdated.
        Alliance1v1ActivityPayload.Instance.SyncActivityData();
		// While another popup is open, the vs view's particles are stopped; when it closes they
		// restart and the view is redrawn.
		UIManager.inst.onPopupOpened += OnOtherPopupOpened;
		UIManager.inst.onPopupClosed += OnOtherPopupClosed;
		
		UpdateUI();
		UpdateMainUI();
		
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		UIManager.inst.onPopupOpened -= OnOtherPopupOpened;
		UIManager.inst.onPopupClosed -= OnOtherPopupClosed;

		// Runs in both modes; in result mode nothing was added, and removing an unsubscribed
		// handler from a C# event does nothing.
		RemoveEventHandler();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);

		if (!_isFighting) //战斗结束界面
		{
			Alliance1v1MapManager.Instance.RequestLeave(false); //主动离开地图
		}
    }

	public void OnCloseClick()
    {
        UIManager.inst.CloseDlg();
    }

	public void OnPersonalScoreRankClick()
	{
		UIManager.inst.CloseAllPopup();
		Alliance1v1ActivityPayload.Instance.ShowPersonalScoreRankView();
	}

	public void OnTempLeaveClick()
	{
		Alliance1v1MapManager.Instance.RequestLeave(false);
	}

	void AddEventHandler()
	{
		Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated += OnActivityDataUpdated;
        Oscillator.Instance.secondEvent += OnSecond;
    }

	void RemoveEventHandler()
	{
		Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated -= OnActivityDataUpdated;
		Oscillator.Instance.secondEvent -= OnSecond;
	}
		
	void OnActivityDataUpdated()
	{
		if (_isFighting)
		{
			_selfData = ActivityManager.Instance.alliance1v1Data.SelfAllianceData;
			_oppData = ActivityManager.Instance.alliance1v1Data.OppAllianceData;
			UpdateUI();
		}
	}

	void OnOtherPopupOpened()
	{
		Utils.StopParticles(_vsView.gameObject);
	}

	void OnOtherPopupClosed()
	{
		Utils.PlayParticles(_vsView.gameObject);
		UpdateUI();
	}

	/// <summary>
	/// Subscribed only in live mode: it updates the countdown every second and resyncs every 61
	/// ticks.
	/// </summary>
	void OnSecond(int time)
	{
		_timeCounter++;
		if (_timeCounter > UPDATE_SECONDS)
		{
			_timeCounter = 0;
			Alliance1v1ActivityPayload.Instance.SyncActivityData();
		}
		UpdateMainUI();
	}

	void UpdateUI()
	{
		_vsView.Show(_selfData, _oppData);
		_tableButton.Reposition();
	}

	void UpdateMainUI()
	{
		Alliance1v1ActivityData.MatchAllianceData left = null;
		Alliance1v1ActivityData.MatchAllianceData right = null;

		// Sides follow the map area, so the _objSelf* markers belong to the left alliance and the
		// _objOpp* markers to the right, whichever of them is the player's.
		if (ActivityManager.Instance.alliance1v1Data.SignupData.IsLeftArea)
		{
			left = _selfData;
			right = _oppData;
		} 
		else
		{
			left = _oppData;
			right = _selfData;
		}

		NGUITools.SetActive(_buttonLeave.gameObject, !_isFighting);
		NGUITools.SetActive(_objReward, ActivityManager.Instance.alliance1v1Data.IsSelfMatchSuccess);

		if (_isFighting)
		{
			_keyParam.Clear();
			// Remaining fight time is the round's EndTime minus server time.
			_keyParam.Add("0", Utils.FormatTime( ActivityManager.Instance.alliance1v1Data.SignupRoundData.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true) );
			_labelStageDescription.text = ScriptLocalization.GetWithPara("event_alliance_fight_information_title", _keyParam, true);
			_labelStageDescription.color = ColorConstant.Green;

			long maxScore = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_score_max", 0);
			_keyParam.Clear();
			_keyParam.Add("0", maxScore.ToString());
			_labelVsTips.text = ScriptLocalization.GetWithPara("event_alliance_fight_evaluation_description", _keyParam, true);

			NGUITools.SetActive(_objSelfWin, false);
			NGUITools.SetActive(_objSelfWinEffect, false);
			NGUITools.SetActive(_objSelfLostEffect, false);
			NGUITools.SetActive(_objOppWin, false);
			NGUITools.SetActive(_objOppWinEffect, false);
			NGUITools.SetActive(_objOppLostEffect, false);
		}
		else
        {
			_labelStageDescription.text = Utils.XLAT("alliance_fight_match_over_title");
           
			_labelStageDescription.color = ColorConstant.Yellow;
			_labelVsTips.text = string.Empty;

            var isLeftWin = false;
            var isRightWin = false;

            // With a match result, a side wins only when winnerId is positive and equals its
            // AllianceId, so winnerId 0 marks both as losers. Without a result, the IsWin flags of
            // the stored left and right match data decide.
            if (_matchResult != null && left != null && right != null)
			{
				isLeftWin = _matchResult.winnerId > 0 && (long)_matchResult.winnerId == left.AllianceId;
				isRightWin = _matchResult.winnerId > 0 && (long)_matchResult.winnerId == right.AllianceId;
			}
			else
            {
				isLeftWin = ActivityManager.Instance.alliance1v1Data.GetMatchData(true).MatchStatusData.IsWin;
				isRightWin = ActivityManager.Instance.alliance1v1Data.GetMatchData(false).MatchStatusData.IsWin;
            }

			NGUITools.SetActive(_objSelfWin, isLeftWin);
			NGUITools.SetActive(_objSelfWinEffect, isLeftWin);
			NGUITools.SetActive(_objSelfLostEffect, !isLeftWin);
			NGUITools.SetActive(_objOppWin, isRightWin);
			NGUITools.SetActive(_objOppWinEffect, isRightWin);
			NGUITools.SetActive(_objOppLostEffect, !isRightWin);

			if (!isLeftWin && !isRightWin)
			{
				// 双方未获胜
				_labelVsTips.text = Utils.XLAT("event_alliance_fight_both_lose");
			}
			// A left win takes precedence over a right win; with neither, the both-lose text
			// stays.
			if (isLeftWin)
			{
				//您的联盟(蓝方)获胜
				_labelVsTips.text = Utils.XLAT("event_alliance_fight_blue_win");
			}
			else if (isRightWin)
			{
				//敌方联盟(红方)获胜
				_labelVsTips.text = Utils.XLAT("event_alliance_fight_red_win");
			}
			else if (!isLeftWin && !isRightWin)
			{
				// 双方未获胜
				_labelVsTips.text = Utils.XLAT("event_alliance_fight_both_lose");
			}
		}

		_labelTitle.text = Utils.XLAT("event_alliance_fight_name");
		long personalScore = ActivityManager.Instance.alliance1v1Data.Playerscore;
		_labelPersonalScore.text = personalScore.ToString();
        List<AllianceWarScoreRewardInfo> scoreList = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
        // The reward level counts the tiers whose ScoreReq is strictly below the player's score:
        // requirements 100, 200 and 300 with a score of 200 give level 1.
        int currentlevle = 0;
		for (int i = 0; i < scoreList.Count; i++)
        {
			if (ActivityManager.Instance.alliance1v1Data.Playerscore > scoreList[i].ScoreReq)
            {
				currentlevle++;
            }
        }
        // The red point flags a level the reward popup has not been opened for. It is shown when
        // the score is positive and the level differs from the "oldlevel" value stored by
        // OnPersonalScoreRewardClick.
        int oldlevel = PlayerPrefsEx.GetInt("oldlevel", 0);
        if (personalScore > 0 && oldlevel != currentlevle)
        {
            _RedPoint.SetActive(true);
        }
        else
        {
            _RedPoint.SetActive(false);
        }
		_tableButton.Reposition();
	}

	public void OnPersonalScoreRewardClick()
	{
		Alliance1v1ScoreRewardPopup.Parameter parameter = new Alliance1v1ScoreRewardPopup.Parameter();
        UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1ScoreRewardPopup", parameter);

        _RedPoint.SetActive(false);
		List<AllianceWarScoreRewardInfo> scoreList = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
		int currentlevel = 0;
		for (int i = 0; i < scoreList.Count; i++)
		{
			if (ActivityManager.Instance.alliance1v1Data.Playerscore > scoreList[i].ScoreReq)
			{
				currentlevel++;
			}
		}
        // Storing the level with the same counting rule as UpdateMainUI keeps the red point off
        // until the level changes again.
        PlayerPrefsEx.SetInt("oldlevel", currentlevel);
    }
}
