/*
 * Popup that sends City:replace when confirmed and, on the reply, closes itself. It restarts the
 * game in Lite mode only when AllianceWarPayload reports the player as currently joined. IsRunning
 * marks it as open.
 */
using UI;
using UnityEngine;

public class RebuildPopup : Popup
{
	public static bool IsRunning = false;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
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
			if (AllianceWarPayload.Instance.IsPlayerCurrentJoined(0L))
			{
				GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
			}
		}, true);
	}
}
