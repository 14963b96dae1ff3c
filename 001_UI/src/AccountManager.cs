using System;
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

    /// <summary>The real-name certification the login asked for.</summary>
    public void ShowCertifying()
    {
        UI.UIManager.inst.OpenPopup("Account/CertifyingPopup", null);
    }

    /// <summary>The link (a LinkerHub command) the device opened the game with; the host hands it in.</summary>
    public string DeepLink;

    /// <summary>Runs the deep link once, if there is one.</summary>
    public bool CheckDeepLink()
    {
        if (string.IsNullOrEmpty(DeepLink))
        {
            return false;
        }
        string link = DeepLink;
        DeepLink = null;
        LinkerHub.Instance.Distribute(link);
        return true;
    }

    public event Action OnFecthAccountInfoCallback;
    public event Action OnGetFacebookDataSuccess;
    public event Action OnBindAccountSuccess;
    public event Action OnUnBindAccountSuccess;

    /// <summary>The bound accounts are those the login reply named; tells the account screen they are in.</summary>
    public void SyncAccountBindData()
    {
        if (OnFecthAccountInfoCallback != null)
        {
            OnFecthAccountInfoCallback();
        }
    }

    /// <summary>The login reply names an account type as the type's name without its prefix ("facebook", "vk"...).</summary>
    private static bool IsType(string type, Ixnelix.IxnelixAccountType accountType)
    {
        return string.Equals(type, accountType.ToString().Replace("FPAccountType", string.Empty), StringComparison.OrdinalIgnoreCase);
    }

    public bool IsBind(Ixnelix.IxnelixAccountType type)
    {
        return !string.IsNullOrEmpty(GetAccountName(type));
    }

    public string GetAccountName(Ixnelix.IxnelixAccountType type)
    {
        foreach (KeyValuePair<string, string> account in _accounts)
        {
            if (IsType(account.Value, type))
            {
                return account.Key;
            }
        }
        return string.Empty;
    }

    /// <summary>No sign-in service on this device gives more than the account's name.</summary>
    public string GetAccountExtraInfo(Ixnelix.IxnelixAccountType type)
    {
        return string.Empty;
    }

    public bool HadBindInfo()
    {
        return _accounts.Count > 0;
    }

    /// <summary>The sign-in services offered; each is offered, signing in goes through the SDK.</summary>
    public bool CanShowFacebook()
    {
        return true;
    }

    public bool CanShowGoolgePlay()
    {
        return true;
    }

    public bool CanShowVK()
    {
        return true;
    }

    public bool CanShowWechat()
    {
        return true;
    }

    /// <summary>Signs in with that service and plays its account; the SDK stand-in has no signed-in user, so the sign-in fails.</summary>
    public void SwitchAccount(Ixnelix.IxnelixAccountType type)
    {
        D.Warn("account: no signed-in {0} user on this device", type);
        UI.UIManager.inst.toast.Show(Utils.XLAT("account_login_failed"));
    }

    /// <summary>Starts a new game: this device gets a new account id and the game logs in again.</summary>
    public void Signup()
    {
        PlayerPrefs.DeleteKey(ACCOUNT_ID_KEY);
        PlayerPrefs.Save();
        _accounts.Clear();
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
    }

    public void ShowFASQs()
    {
        AIhelpService.Instance.ShowFAQs();
    }
}
