using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's account on this device: the id the login sends, the kingdom, and the bound
/// accounts and account options that the login reply brings.
/// </summary>
public class AccountManager
{
    private static AccountManager _instance;

    public static AccountManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AccountManager();
            }
            return _instance;
        }
    }

    private const string ACCOUNT_ID_KEY = "account_id";
    private const string KINGDOM_ID_KEY = "kingdom_id";

    private readonly List<KeyValuePair<string, string>> _accounts = new List<KeyValuePair<string, string>>();

    public string IxnelixID = string.Empty;
    public string SessionKey = string.Empty;
    public string Gaid = string.Empty;
    public bool HasRewards;
    public bool NeedPathCheck;
    public bool CanReplaceAccount = true;
    public string GMContact;
    private bool _showKG;
    private bool _certifyingRequired;

    /// <summary>This device's account id, made once and kept.</summary>
    public string AccountId
    {
        get
        {
            string id = PlayerPrefs.GetString(ACCOUNT_ID_KEY, string.Empty);
            if (string.IsNullOrEmpty(id))
            {
                id = System.Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(ACCOUNT_ID_KEY, id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }

    public long KingdomID
    {
        get
        {
            long id;
            long.TryParse(PlayerPrefs.GetString(KINGDOM_ID_KEY, "0"), out id);
            return id;
        }
        set
        {
            PlayerPrefs.SetString(KINGDOM_ID_KEY, value.ToString());
            PlayerPrefs.Save();
        }
    }

    public void AddAccount(string info, string type)
    {
        _accounts.Add(new KeyValuePair<string, string>(info, type));
    }

    /// <summary>A guest until the login reply names an account bound to this player.</summary>
    public bool IsNotBindAccount { get; private set; }

    /// <summary>While set (a store is open), the bind prompt waits; the store shows it on closing.</summary>
    public bool DelayShowBind { get; set; }

    /// <summary>Asks a guest player to bind an account.</summary>
    public void ShowBindPop()
    {
        if (IsNotBindAccount && !DelayShowBind)
        {
            UI.UIManager.inst.OpenPopup("Account/BindAccountPopup", null);
        }
    }

    public void CheckAccountType()
    {
        IsNotBindAccount = _accounts.Count == 0;
    }

    public void LockReplaceAccount()
    {
        CanReplaceAccount = false;
    }

    public void SetShowKG(bool show)
    {
        _showKG = show;
    }

    public bool CanShowKG()
    {
        return _showKG;
    }

    public void SetGMContact(string contact)
    {
        GMContact = contact;
    }

    public void SetCertifyingRequired(string required)
    {
        _certifyingRequired = required == "1" || required.ToLower() == "true";
    }

    public bool NeedToShowCertifying()
    {
        return _certifyingRequired;
    }
}
