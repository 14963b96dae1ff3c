/*
 * A popup with no content logic of its own; it only closes itself through the UI manager.
 */
using UI;
using UnityEngine;

public class ExpeditionEnemyDetailPopup : Popup
{
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
