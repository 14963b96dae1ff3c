/*
 * Shows the ended-stage panel of the alliance 1v1 activity. Show activates the object, subscribes
 * to the second tick and to popup close, and fills the win and lose markers and the result text.
 * GetMatchData(true) is the player's own side and GetMatchData(false) is the opponent. The stage
 * description refreshes every tick, and the vs view is shown again each time a popup closes. Hide
 * unsubscribes and hides the vs view.
 */
using UnityEngine;
using UI;

/// <summary>
/// 对决结束 view 组件
/// </summary>
public class Alliance1v1ActivityFinalView : MonoBehaviour
{
    // Editor fields.
	[SerializeField] private UILabel _labelStageDescription;
	[SerializeField] private Alliance1v1AllianceVsView _vsView;
	[SerializeField] private GameObject _objSelfWin;
	[SerializeField] private GameObject _objSelfWinEffect;
	[SerializeField] private GameObject _objSelfLostEffect;
	[SerializeField] private GameObject _objOppWin;
	[SerializeField] private GameObject _objOppWinEffect;
	[SerializeField] private GameObject _objOppLostEffect;
	[SerializeField] private UILabel _labelResult;

	// Public methods.

	public void Show()
	{
		NGUITools.SetActive(this.gameObject, true);
		AddEventHandler();
		OnSecond(0);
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

    public void OnAllianceRewardAssignClick()
    {
        var param = new Alliance1v1RewardDistributionPopup.Parameter();
        // The reward distribution popup is opened with isWarRuning false from this ended-stage
        // panel.
        param.isWarRuning = false;
        UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1RewardDistributionPopup", param);
    }

	// Local functions.

	void AddEventHandler()
	{
		// Unsubscribing before subscribing keeps a repeated Show from registering the handlers
		// twice.
		Oscillator.Instance.secondEvent -= OnSecond;
		Oscillator.Instance.secondEvent += OnSecond;
        UIManager.inst.onPopupClosed -= OnPopupClosed;
        UIManager.inst.onPopupClosed += OnPopupClosed;
    }

	void RemoveEventHandler()
	{
		Oscillator.Instance.secondEvent -= OnSecond;
        UIManager.inst.onPopupClosed -= OnPopupClosed;
    }

	void OnSecond(int time)
	{
		_labelStageDescription.text = ActivityManager.Instance.alliance1v1Data.GetActivityStageDescription();
	}

	void OnPopupClosed()
	{
		_vsView.Show();
	}

	void UpdateUI()
	{
		_vsView.Show();

		// The win object and the win effect both follow IsWin, and the lost effect follows its
		// inverse, so each side shows exactly one of its two effects.
		NGUITools.SetActive(_objSelfWin, ActivityManager.Instance.alliance1v1Data.GetMatchData(true).MatchStatusData.IsWin);
		NGUITools.SetActive(_objSelfWinEffect, ActivityManager.Instance.alliance1v1Data.GetMatchData(true).MatchStatusData.IsWin);
		NGUITools.SetActive(_objSelfLostEffect, !ActivityManager.Instance.alliance1v1Data.GetMatchData(true).MatchStatusData.IsWin);

		NGUITools.SetActive(_objOppWin, ActivityManager.Instance.alliance1v1Data.GetMatchData(false).MatchStatusData.IsWin);
		NGUITools.SetActive(_objOppWinEffect, ActivityManager.Instance.alliance1v1Data.GetMatchData(false).MatchStatusData.IsWin);
		NGUITools.SetActive(_objOppLostEffect, !ActivityManager.Instance.alliance1v1Data.GetMatchData(false).MatchStatusData.IsWin);

		// Own victory is checked first, so if both sides report IsWin, the own-side win text is
		// shown. If neither side won, the both-lose text is used.
		if(ActivityManager.Instance.alliance1v1Data.GetMatchData(true).MatchStatusData.IsWin)
		{
			_labelResult.text = Utils.XLAT("event_alliance_fight_blue_win");
		}
		else if(ActivityManager.Instance.alliance1v1Data.GetMatchData(false).MatchStatusData.IsWin)
		{
			_labelResult.text = Utils.XLAT("event_alliance_fight_red_win");
		}
		else if(!ActivityManager.Instance.alliance1v1Data.GetMatchData(true).MatchStatusData.IsWin
			&& !ActivityManager.Instance.alliance1v1Data.GetMatchData(false).MatchStatusData.IsWin)
		{
			_labelResult.text = Utils.XLAT("event_alliance_fight_both_lose");
		}
		else
		{
			_labelResult.text = string.Empty;
		}
	}
}
