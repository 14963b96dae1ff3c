/*
 * Popup that, when confirmed, sends a City:replace request and, on the reply, closes itself and
 * restarts the game in Lite mode. The static IsRunning flag is true while the popup is open.
 */
using UI;
using UnityEngine;

public class ForceBackPopup : Popup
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
			GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
		}, true);
	}
}
