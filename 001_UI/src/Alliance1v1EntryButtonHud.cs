/*
 * Drives the HUD entry button for the alliance 1v1 activity. Init sets the title and subscribes to
 * "ava_cmd" pushes and the per-second tick, and Dispose removes both handlers, so every Init needs
 * a matching Dispose. On each tick the countdown label is refreshed, then the button is shown or
 * hidden. Pushes whose action is in the payload's update list start a data resync. A click either
 * opens the main activity dialog or shows a "not open" toast.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using UI;

public class Alliance1v1EntryButtonHud : MonoBehaviour, SimpleContainer.IElement
{
	/// <summary>
	/// Serialized references to the title label, the countdown label and the button object that
	/// UpdateState toggles.
	/// </summary>
	[SerializeField] private Panel panel = null;

	public GameObject Go
	{
		get { return gameObject; }
	}

	public void Init()
	{
		panel.activityName.text = Utils.XLAT ("alliance_fight_title");
		MessageHub.inst.GetPortByAction("ava_cmd").AddEvent(OnActivityDataPush);
		Oscillator.Instance.secondEvent += OnSecondTick;
	}

	public void Dispose ()
	{
		MessageHub.inst.GetPortByAction ("ava_cmd").RemoveEvent (OnActivityDataPush);
		Oscillator.Instance.secondEvent -= OnSecondTick;
	}

	/// <summary>
	/// Uses activeInHierarchy, so this is also false when a parent object is inactive.
	/// </summary>
	public bool Visible { get { return panel.btn.activeInHierarchy; } }

	private void OnActivityDataPush (object data)
	{
		Hashtable hash = data as Hashtable;
		// Pushes that are not a Hashtable, or that have no "action" key, are ignored.
		if (hash != null && hash.ContainsKey("action")) {
			string action = hash ["action"].ToString ();
			if (Alliance1v1ActivityPayload.AVA_1V1_ACTIVITY_UPDATE_ACTION.Contains (action)) {
				Alliance1v1ActivityPayload.Instance.SyncActivityData(null);
			}
		}
	}

	public void OnButtonClicked () {
		// Both the activity config's IsOpen flag and the "is_ava" switch must be true before the
		// dialog can open.
		if (ActivityManager.Instance.alliance1v1Data.ConfigData.IsOpen == false || SwitchManager.Instance.GetSwitch ("is_ava") == false) {
			UIManager.inst.toast.Show ("event_not_open_yet_name", null, 3f, true);
			return;
		}
		UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1ActivityMainDlg", null, true, true, true);
	}

	private void OnSecondTick (int delta)
	{
		UpdateUI ();
		UpdateState ();
	}

	public void UpdateState ()
	{
		long leftTime = ActivityManager.Instance.alliance1v1Data.GetActivityStageLeftTime ();
		// The button shows only when the signup round is preparing or started, the player is not
		// already in the 1v1 game mode, has an alliance id above 0, and the stage has time left.
		// For example, ROUND_START with leftTime 0 hides it.
		if (	(ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_PREPARE ||
			  		ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_START) &&
			  	(GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.Alliance1v1Mode && PlayerData.inst.allianceId > 0 && leftTime > 0))
		{
			panel.btn.SetActive (true);
		} else {
			panel.btn.SetActive (false);
		}
	}

	public void UpdateUI ()
	{
		panel.marchLeftTime.text = Utils.FormatTime (ActivityManager.Instance.alliance1v1Data.GetActivityStageLeftTime (), true, false, true);
		// The countdown is green while the round has started and uses the fixed hex colour in
		// every other state.
		if (ActivityManager.Instance.alliance1v1Data.SignupRoundData.RoundState == Alliance1v1ActivityData.RoundState.ROUND_START)
		{
			panel.marchLeftTime.color = Color.green;
		}
		else
		{
			panel.marchLeftTime.color = Utils.GetColorFromHex(0xFD8900u);
		}
	}

	[Serializable]
	protected class Panel
	{
		public UILabel activityName;
		public UILabel marchLeftTime;
		public GameObject btn;
	}
}
