using UnityEngine;

/// <summary>
/// One row of the account dialog: the sign-in service's name, the bound account (or the not-bound
/// text), an optional link mark and extra line.
/// </summary>
public class AccountBindInfoRenderer : MonoBehaviour
{
    public UILabel m_TypeLabel;
    public UILabel m_AccountLabel;
    public UILabel m_ExtraLabel;
    public GameObject m_LinkRoot;

    public void SetAccount(string type, string account, bool needShowLink)
    {
        m_TypeLabel.text = type;
        m_AccountLabel.text = account;
        NGUITools.SetActive(m_LinkRoot, needShowLink);
        NGUITools.SetActive(m_ExtraLabel.gameObject, false);
    }

    public void SetExtra(string extra)
    {
        m_ExtraLabel.text = extra;
        NGUITools.SetActive(m_ExtraLabel.gameObject, true);
    }
}
