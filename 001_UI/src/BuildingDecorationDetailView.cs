/*
 * Shows one castle decoration group in a detail panel: its name, description, stronghold level
 * requirement, remaining time and which action buttons are visible. SetData is the entry point.
 * With a null group it shows the default appearance. Otherwise it reads the decoration's state
 * from DecorationPayload and hooks OnSecond to Oscillator's per-second event so the countdown
 * refreshes. ClearData must be called to drop that subscription. The click handlers activate the
 * decoration, open the buy dialog or ask the server to restore the default look.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UI;

public class BuildingDecorationDetailView : MonoBehaviour {
	[SerializeField]
	private UILabel _labelItemName;
	[SerializeField]
	private UILabel _labelItemDescription;
	[SerializeField]
	private UILabel _labelValidTime;
	[SerializeField]
	private UILabel _labelLevel;
	[SerializeField]
	private UIButton _buttonActive;
	[SerializeField]
	private UIButton _buttonUse;
	[SerializeField]
	private UIButton _buttonAdd;
	[SerializeField]
	private UIButton _buttonDefault;
	[SerializeField]
	private UIButton _buttonActivating;
	[SerializeField]
	private GameObject _objBackground;
	
	/// <summary>
	/// Null means the default appearance is being shown.
	/// </summary>
	private CastleDisplayGroupInfo _groupInfo;
	private long _leftTime;

	public void SetData(CastleDisplayGroupInfo groupInfo) {
		_groupInfo = groupInfo;
		// The activating button only marks the current state, so it is shown but never clickable.
		_buttonActivating.isEnabled = false;

		if(_groupInfo == null) {
			_labelItemName.text = Utils.XLAT("stronghold_default_appearance_title");
			_labelItemDescription.text = Utils.XLAT("stronghold_default_appearance_description");
			_labelValidTime.text = string.Empty;
			// Restore is offered only while the city has a decoration set; with none, the default
			// is current and shows as activating instead.
			NGUITools.SetActive(_buttonDefault.gameObject, !string.IsNullOrEmpty(PlayerData.inst.playerCityData.decoration));
			NGUITools.SetActive(_buttonActive.gameObject, false);
			NGUITools.SetActive(_buttonUse.gameObject, false);
			NGUITools.SetActive(_buttonAdd.gameObject, false);
			NGUITools.SetActive(_buttonActivating.gameObject, string.IsNullOrEmpty(PlayerData.inst.playerCityData.decoration));
		} else {
			_leftTime = DecorationPayload.Instance.GetDecorationFinishTime(_groupInfo.id) - NetServerTime.inst.ServerTimestamp;	

			// Removing before adding keeps repeated SetData calls from registering OnSecond more
			// than once.
			Oscillator.Instance.secondEvent -= OnSecond;
			Oscillator.Instance.secondEvent += OnSecond;
			
			UpdateUI();
			UpdateButtonStatus();
			// Fills the time label at once instead of waiting for the first tick.
			OnSecond(0);
		}
	}

	public void ClearData() {
		Oscillator.Instance.secondEvent -= OnSecond;
	}

	private void UpdateButtonStatus() {
		NGUITools.SetActive(_buttonDefault.gameObject, false);
		// A job means the decoration is owned: Activate is shown while it is inactive, Add
		// (extend) only if it is not permanent. With no job, only Use is shown.
		var job = DecorationPayload.Instance.GetDecorationJob(_groupInfo.id);
		if(job != null) {
			NGUITools.SetActive(_buttonActive.gameObject, !DecorationPayload.Instance.IsDecorationActive(_groupInfo.id));
			NGUITools.SetActive(_buttonUse.gameObject, false);
			NGUITools.SetActive(_buttonAdd.gameObject, !DecorationPayload.Instance.IsPermanentDecoration(_groupInfo.id));
			NGUITools.SetActive(_buttonActivating.gameObject, DecorationPayload.Instance.IsDecorationActive(_groupInfo.id));
		} else {
			NGUITools.SetActive(_buttonActive.gameObject, false);
			NGUITools.SetActive(_buttonUse.gameObject, true);
			NGUITools.SetActive(_buttonAdd.gameObject, false);
			NGUITools.SetActive(_buttonActivating.gameObject, false);
		}
	}

	private void UpdateLevelRequirement() {
		// Only the first entry's item decides the required level.
		var mainInfos = ConfigManager.inst.DB_CastleDisplayMain.GetInfoListByGroupId(_groupInfo.internalId);
		if(mainInfos != null && mainInfos.Count > 0) {
			var item = ConfigManager.inst.DB_Items.GetItem(mainInfos[0].itemId);
			if(item != null) {
				if(!DecorationPayload.Instance.IsDecorationUsed(_groupInfo.id)) {
					// For example, a stronghold at level 10 against RequireLev 15 shows the label
					// with "15" passed as parameter "0".
					if(PlayerData.inst.CityData.mStronghold.mLevel >= item.RequireLev) {
						_labelLevel.gameObject.SetActive(false);
					} else {
						_labelLevel.gameObject.SetActive(true);
						var dict = new Dictionary<string, string>();
						dict.Add("0", item.RequireLev.ToString());
						_labelLevel.text = ScriptLocalization.GetWithPara("stronghold_appearance_level_requirement_description", dict, true);
					}
				}
			}
		}
	}

	private void UpdateUI() {
		if(_groupInfo == null) { return; }
		_labelItemName.text = _groupInfo.LocName;
		_labelItemDescription.text = _groupInfo.LocDescription;
		UpdateLevelRequirement();
	}
	
	private void OnSecond(int time) {
		if(_groupInfo == null) { return; }
		_leftTime = DecorationPayload.Instance.GetDecorationFinishTime(_groupInfo.id) - NetServerTime.inst.ServerTimestamp;
		// A countdown is shown only for timed decorations that have time left; otherwise the label
		// is blanked.
		if(_leftTime > 0 && !DecorationPayload.Instance.IsPermanentDecoration(_groupInfo.id)) {
			_labelValidTime.text = Utils.FormatTime(_leftTime, true, false, true);
		} else {
			_labelValidTime.text = string.Empty;
		}
	}

	public void OnActiveButtonClick() {
		if(_groupInfo != null) {
			DecorationPayload.Instance.ActiveCityDecoration(_groupInfo.id, null);
		}
	}

	public void OnUseButtonClick() {
		// Use opens the same buy dialog as Add.
		OnAddButtonClick();
	}

	public void OnAddButtonClick() {
		UIManager.inst.OpenDlg("CastleDecorationItemBuyDlg", new BuildingDecorationItemBuyDlg.Parameter() {
			groupInfo = _groupInfo,
		}, true, true, true);
	}

	public void OnDefaultButtonClick() {
		var postData = Utils.Hash("uid", PlayerData.inst.uid);
		MessageHub.inst.GetPortByAction("city:restoreDecoration").SendRequest(postData, null, true);
	}
}
