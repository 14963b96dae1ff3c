/*
 * Popup of help entries that open the AIhelpService FAQ view, the ShowElva view or a mod help
 * popup. It also shows a new-message marker driven by the service's NewMessageFlag.
 */
using UnityEngine;
using UI;

public class GameHelpSettingPopup : Popup
{
	public GameObject m_rootNewMessageTip;
	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		// The marker is refreshed from the service flag on every show, before the base show runs.
		m_rootNewMessageTip.SetActive(AIhelpService.Instance.NewMessageFlag);
		base.OnShow(orgParam);
	}

	public void OnCloseBtnClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}

	void DoFAQ()
	{
        AIhelpService.Instance.ShowFAQs();
    }

    public void OnContactServiceBtnClicked()
	{
		// The flag is cleared and the marker refreshed both before and after ShowElva is called.
		AIhelpService.Instance.ClearNewMessageFlag();
		m_rootNewMessageTip.SetActive(AIhelpService.Instance.NewMessageFlag);

		AIhelpService.Instance.ShowElva();

        AIhelpService.Instance.ClearNewMessageFlag();
		m_rootNewMessageTip.SetActive(AIhelpService.Instance.NewMessageFlag);
    }

	public void OnContactModBtnClicked()
	{

		UIManager.inst.OpenPopup("Mod/ModHelpPopup",null);
	} 

    public void OnFAndQBtnClicked()
    {
        DoFAQ();
    }
}
