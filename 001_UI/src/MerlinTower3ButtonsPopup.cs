/*
 * Shows a popup whose text reports the level of the tower named by the payload's last data, and
 * whose three buttons each run a callback supplied by the opener. A button closes the popup only
 * when its callback is set. OnOpen must receive a non-null parameter before the text is filled.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class MerlinTower3ButtonsPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public Action viewBenefits;

		public Action reExplore;

		public Action continueExplore;
	}

	public UILabel content;

	private Parameter param;

	private static string TELE_DES = "tower_teleport_description";

	private long lastResetLayer
	{
		get
		{
			// The level of the config entry for the payload's last tower id, or 0 when no entry is
			// found, so the text then shows 0.
			int result = 0;
			MagicTowerMainInfo data = ConfigManager.inst.DB_MagicTowerMain.GetData(MerlinTowerPayload.Instance.LastData.towerId);
			if (data != null)
			{
				result = data.Level;
			}
			return result;
		}
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		if (!(orgParam == null))
		{
			param = (orgParam as Parameter);
			UpdateUI();
		}
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
	}

	private void UpdateUI()
	{
		UpdateContent();
	}

	private void UpdateContent()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// The level is passed under key "0" for substitution into the localized TELE_DES string.
		dictionary.Add("0", lastResetLayer.ToString());
		content.text = ScriptLocalization.GetWithPara(TELE_DES, dictionary, true);
	}

	public void OnViewBenefitBtnClicked()
	{
		// When the callback is null, nothing happens and the popup stays open.
		if (param.viewBenefits != null)
		{
			param.viewBenefits();
			UIManager.inst.ClosePopup(ID);
		}
	}

	public void OnReExploreBtnClicked()
	{
		if (param.reExplore != null)
		{
			param.reExplore();
			UIManager.inst.ClosePopup(ID);
		}
	}

	public void OnTeleportBtnClicked()
	{
		if (param.continueExplore != null)
		{
			param.continueExplore();
			UIManager.inst.ClosePopup(ID);
		}
	}

	public void OnCloseBtnClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
