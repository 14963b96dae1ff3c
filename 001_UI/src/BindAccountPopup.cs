/*
 * Popup that prompts the player to bind an account and can open the management popup. OnClose
 * stores a close callback taken from a Paramer argument. OnCloseHandler closes the popup, then
 * runs the stored callback once and clears it.
 */
using System;

public class BindAccountPopup : UI.Popup
{
    private System.Action closeCallBack;

    public void OnCloseHandler()
    {
        UI.UIManager.inst.ClosePopup(ID);
        if (closeCallBack != null)
        {
            closeCallBack();
            closeCallBack = null;
        }
    }

    public void OnBindHandler()
    {
        // Closes this popup first, running any stored callback, and then opens
        // AccountManagementPopup.
        OnCloseHandler();
        UI.UIManager.inst.OpenPopup("Account/AccountManagementPopup", null);
    }

    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Paramer param = orgParam as Paramer;
        if (param != null)
        {
            closeCallBack = param.closeCallBack;
        }
    }

    /// <summary>
    /// Parameter type that carries the callback OnClose stores.
    /// </summary>
    public class Paramer : PopupParameter
    {
        public System.Action closeCallBack;
    }

}
