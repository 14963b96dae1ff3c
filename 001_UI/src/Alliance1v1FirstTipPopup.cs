/*
 * Popup with a first-time tip: closing dismisses it, and the detail button closes it and then
 * opens the alliance versus help popup.
 */
using UI;
using UnityEngine;


public class Alliance1v1FirstTipPopup : Popup
{
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
	}

	public void OnCloseClick()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public void OnDetailClick()
	{
		OnCloseClick();
		UIManager.inst.OpenPopup("Alliance1v1/AllianceVersusHelpPopup", null);
	}
		
	void UpdateUI()
	{
	}
}
