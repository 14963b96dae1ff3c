/*
 * Popup that shares a battle report to alliance or kingdom chat. Each target has its own cooldown,
 * stored in PlayerPrefsEx as a server timestamp when it ends. DoShare checks and sets that
 * timestamp and shows a toast, and only on success passes the target and chat channel id to the
 * callback given in the open parameter. Each share button closes the popup after DoShare, whether
 * or not the share went through.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ShareReportPopup : UI.Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public ShareReportPopup.ShareTarget shareTarget;

		public Action<ShareReportPopup.ShareTarget, long> callback;
	}

	public enum ShareTarget
	{
		Alliance = 1,
		AllianceAvA = 3,
		Kingdom = 2
	}

	/// <summary>
	/// Cooldown lengths in seconds, added to the server timestamp when a share succeeds.
	/// </summary>
	[SerializeField]
	private int _shareToAllianceCd = 60;

	[SerializeField]
	private int _shareToKingdomCd = 60;

	private ShareReportPopup.Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		// The "as" cast leaves _parameter null if another parameter type is passed, and DoShare
		// reads its callback.
		this._parameter = (orgParam as ShareReportPopup.Parameter);
	}

	public void OnButtonCloseClicked()
	{
		UIManager.inst.ClosePopup(this.ID, null);
	}

	public void OnButtonShareToAllianceClicked()
	{
		this.DoShare(ShareReportPopup.ShareTarget.Alliance);
		UIManager.inst.ClosePopup(this.ID, null);
	}

	public void OnButtonShareToKingdomClicked()
	{
		this.DoShare(ShareReportPopup.ShareTarget.Kingdom);
		UIManager.inst.ClosePopup(this.ID, null);
	}

	private void DoShare(ShareReportPopup.ShareTarget target)
	{
		string cdPrefKey = string.Empty;
		long id = 0L;
		string waitToastKey = string.Empty;
		int cd = 0;
		switch (target)
		{
		case ShareReportPopup.ShareTarget.Alliance:
			// Sharing to an alliance needs membership; without it a toast is shown and nothing is
			// stored or sent.
			if (PlayerData.inst.allianceId == 0L)
			{
				UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_battle_report_share_no_alliance", true), null, 3f, false);
				return;
			}
			cdPrefKey = "share_report_to_alliance_cd";
			waitToastKey = "toast_battle_report_share_wait";
			id = GameEngine.Instance.ChatManager.allianceChannelId;
			cd = this._shareToAllianceCd;
			break;
		case ShareReportPopup.ShareTarget.Kingdom:
			cdPrefKey = "share_report_to_kingdom_cd";
			waitToastKey = "toast_battle_report_kingdom_share_wait";
			id = GameEngine.Instance.ChatManager.kingdomChannelId;
			cd = this._shareToKingdomCd;
			break;
		}
		int cdEnd = PlayerPrefsEx.GetInt(cdPrefKey, 0);
		int serverTimestamp = NetServerTime.inst.ServerTimestamp;
		// A stored 0 means no share yet; either that or a past end time allows the share and
		// starts a new cooldown at now plus cd.
		if (cdEnd == 0 || cdEnd <= serverTimestamp)
		{
			UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_battle_report_share_success", true), null, 3f, false);
			PlayerPrefsEx.SetInt(cdPrefKey, serverTimestamp + cd);
		}
		else
		{
			int secondsLeft = cdEnd - serverTimestamp;
			Dictionary<string, string> para = new Dictionary<string, string>();
			// Remaining minutes shown as whole minutes plus one, e.g. 90 seconds left gives 2 and
			// 120 gives 3.
			para.Add("0", (secondsLeft / 60 + 1).ToString());
			string message = I2.Loc.ScriptLocalization.GetWithPara(waitToastKey, para, true);
			UIManager.inst.toast.Show(message, null, 3f, false);
			return;
		}
		// Reached only after a successful share.
		if (this._parameter.callback != null)
		{
			this._parameter.callback(target, id);
		}
	}
}
