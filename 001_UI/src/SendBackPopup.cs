/*
 * Popup whose description uses the throne invasion text by default and the warfare text when
 * AllianceWarPayload reports the player as joined. Confirming sends City:replace, then closes the
 * popup and restarts in Lite mode. IsRunning is true while it is open.
 */
using UI;
using UnityEngine;

public class SendBackPopup : Popup
{
	[SerializeField]
	private UILabel _labelDescription;

	public static bool IsRunning = false;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		// The label is optional, so if it is not assigned the text is simply left unset.
		if ((bool)_labelDescription)
		{
			_labelDescription.text = Utils.XLAT("throne_invasion_defeat_teleport_home_description");
			if (AllianceWarPayload.Instance.IsPlayerCurrentJoined(0L))
			{
				_labelDescription.text = Utils.XLAT("warfare_defeat_teleport_home_description");
			}
		}
		IsRunning = true;
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		IsRunning = false;
	}

	public void OnOkayPressed()
	{
		MessageHub.inst.GetPortByAction("City:replace").SendRequest(null, delegate
		{
			UIManager.inst.ClosePopup(ID);
			GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
		}, true);
	}
}
