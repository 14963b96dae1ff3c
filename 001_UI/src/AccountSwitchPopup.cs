/*
 * Offers one button per account type for logging in with another account, and routes each choice
 * to AccountManager.SwitchAccount. On open it shows only the buttons AccountManager allows: Google
 * Play on Android, and Game Center on every other platform. If the current account is not bound,
 * the switch first goes through two warnings. loginType carries the chosen type from SwitchAccount
 * to the AgainConfirm callback.
 */
using UnityEngine;
using I2.Loc;

public class AccountSwitchPopup : UI.Popup
{
    public UIButton fbButton;
    public UIButton gpButton;
    public UIButton gcButton;
    public UIButton vkButton;
    public UIButton wechatButton;
    public UIButton kgButton;

    /// <summary>
    /// Type picked before the warnings are shown and read when the second warning is confirmed. A
    /// later pick overwrites it.
    /// </summary>
    Ixnelix.IxnelixAccountType loginType;

    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        // On any platform other than Android, Game Center is shown with no CanShow check, and
        // Google Play is hidden.
        if (Application.platform != RuntimePlatform.Android)
        {
            gpButton.gameObject.SetActive(false);
            gcButton.gameObject.SetActive(true);
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            gcButton.gameObject.SetActive(false);
            gpButton.gameObject.SetActive(AccountManager.Instance.CanShowGoolgePlay());
        }
        NGUITools.SetActive(fbButton.gameObject, AccountManager.Instance.CanShowFacebook());
        NGUITools.SetActive(vkButton.gameObject, AccountManager.Instance.CanShowVK());
        NGUITools.SetActive(wechatButton.gameObject, AccountManager.Instance.CanShowWechat());
        NGUITools.SetActive(fbButton.gameObject, AccountManager.Instance.CanShowFacebook());

        if (kgButton != null)
        {
            NGUITools.SetActive(kgButton.gameObject, AccountManager.Instance.CanShowKG());
        }
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }

    public void OnCloseHandler()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    public void OnWechat()
    {
        // Bound players switch at once. Unbound players go through the warnings in SwitchAccount
        // first.
        if (!AccountManager.Instance.IsNotBindAccount)
        {
            AccountManager.Instance.SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeWechat);
        }
        else
        {
            SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeWechat);
        }
    }

    public void OnKG()
    {
        if (!AccountManager.Instance.IsNotBindAccount)
        {
            AccountManager.Instance.SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio);
        }
        else
        {
            SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio);
        }
    }

    public void OnGC()
    {
        if (!AccountManager.Instance.IsNotBindAccount)
        {
            AccountManager.Instance.SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeGameCenter);
        }
        else
        {
            SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeGameCenter);
        }
    }

    /// <summary>
    /// The second warning; its confirmation reads loginType, so it switches to the type stored by
    /// the last SwitchAccount call.
    /// </summary>
    void AgainConfirm()
    {
        string desc = ScriptLocalization.Get("account_warning_not_bound_reset_description");
        Utils.ShowWarning(desc, ChooseConfirmationBox.ButtonState.ConfirmOnly, () =>
        {
            AccountManager.Instance.SwitchAccount(loginType);
        });
    }

    public void OnFB()
    {
        if (!AccountManager.Instance.IsNotBindAccount)
        {
            AccountManager.Instance.SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeFacebook);
        }
        else
        {
            SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeFacebook);
        }
    }

    public void OnVK()
    {
        if (!AccountManager.Instance.IsNotBindAccount)
        {
            AccountManager.Instance.SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeVK);
        }
        else
        {
            SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeVK);
        }
    }

    public void OnEmail()
    {

    }

    /// <summary>
    /// Stores the type and shows the first warning. Confirming it opens AgainConfirm, and
    /// confirming that calls AccountManager.SwitchAccount with loginType.
    /// </summary>
    void SwitchAccount(Ixnelix.IxnelixAccountType type)
    {
        loginType = type;
        string desc = ScriptLocalization.Get("account_warning_not_bound_switch_description");
        Utils.ShowWarning(desc, ChooseConfirmationBox.ButtonState.ConfirmOnly, AgainConfirm);
    }

    public void OnGooglePlay()
    {
        if (!AccountManager.Instance.IsNotBindAccount)
        {
            AccountManager.Instance.SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeGooglePlus);
        }
        else
        {
            SwitchAccount(Ixnelix.IxnelixAccountType.FPAccountTypeGooglePlus);
        }
    }
}
