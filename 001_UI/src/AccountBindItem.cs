using UnityEngine;
using I2.Loc;

/// <summary>
/// One sign-in service of the account management popup: its icon and the account bound to it,
/// or the not-bound text.
/// </summary>
public class AccountBindItem : MonoBehaviour
{
    public UISprite m_Icon;
    public UILabel m_AccountLabel;

    Ixnelix.IxnelixAccountType _type;

    public void SetData(Ixnelix.IxnelixAccountType type)
    {
        _type = type;
        m_Icon.spriteName = "icon_" + type.ToString().Replace("FPAccountType", string.Empty).ToLower();
        m_AccountLabel.text = AccountManager.Instance.IsBind(type)
            ? AccountManager.Instance.GetAccountName(type)
            : ScriptLocalization.Get("account_not_bound_status");
    }

    /// <summary>Binding goes through the service's sign-in, as switching does.</summary>
    public void OnBindClick()
    {
        if (!AccountManager.Instance.IsBind(_type))
        {
            AccountManager.Instance.SwitchAccount(_type);
        }
    }

    public void Clear()
    {
        NGUITools.Destroy(gameObject);
    }
}
