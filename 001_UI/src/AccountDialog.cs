/*
 * Shows the player's profile summary and the external accounts bound to it, and leads on to
 * account management, switching or a new game. On open it sends a player:syncAccounts loader
 * request, blocks the screen and subscribes FetchData to AccountManager's fetch callback. When
 * that callback fires, UpdateUI fills the header, rebuilds the account rows and subscribes to the
 * bind, unbind and Facebook-data events, so later changes rebuild the rows through UpdateAccount.
 * OnClose removes these subscriptions and the screen block. The isDestroy flag makes callbacks
 * that arrive after destruction return without touching the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class AccountDialog : UI.Dialog
{
    public UITexture m_PlayerIcon;
    public UILabel m_PlayerName;
    public UILabel m_KingdomName;
    public UILabel m_CityLevel;
    public GameObject m_BindingPrefab;
    public UIGrid m_BindingGrid;
    /// <summary>
    /// Fixed row for the TalsaVio account that sits outside m_BindingGrid and is updated in place
    /// on every refresh, unlike the grid rows that AddItem instantiates.
    /// </summary>
    public AccountBindInfoRenderer m_TalsavioItem;

    /// <summary>
    /// Set only in OnDestroy and checked by the AccountManager callbacks. Those events belong to a
    /// singleton, so they can still reach this handler after the dialog object is gone.
    /// </summary>
    bool isDestroy = false;

    /// <summary>
    /// Rows instantiated by AddItem for the current refresh. ClearAccount detaches and hides them
    /// and empties this list before each rebuild.
    /// </summary>
    private List<AccountBindInfoRenderer> m_ItemList = new List<AccountBindInfoRenderer>();

    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Two requests go out here: a loader call for player:syncAccounts with no callbacks, and
        // SyncAccountBindData, whose completion arrives through OnFecthAccountInfoCallback.
        RequestManager.inst.SendLoader("player:syncAccounts", null, null);
        // Subscribed before SyncAccountBindData is called, so a completion raised during that call
        // still reaches FetchData.
        AccountManager.Instance.OnFecthAccountInfoCallback += FetchData;
        // The full-screen block stays up until FetchData or OnClose hides it.
        RequestManager.inst.ShowFullScreenBlock();
        AccountManager.Instance.SyncAccountBindData();
    }

    /// <summary>
    /// Handler for the account sync result. It removes the screen block and redraws the whole
    /// dialog, unless the dialog has already been destroyed.
    /// </summary>
    private void FetchData()
    {
        if (isDestroy)
        {
            return;
        }
        RequestManager.inst.HideFullScreenBlock();
        UpdateUI();
    }

    void OnDestroy()
    {
        isDestroy = true;
    }

    /// <summary>
    /// Fills the header from PlayerData and then rebuilds the account rows. Because AddEventHandler
    /// runs at the end, the bind and unbind subscriptions exist only after the first sync result
    /// has arrived.
    /// </summary>
    void UpdateUI()
    {
        var userData = PlayerData.inst.userData;
        var cityData = PlayerData.inst.playerCityData;
        var allianceData = PlayerData.inst.allianceData;
        // set city icon(avatar)
        CustomIconLoader.Instance.requestCustomIcon(m_PlayerIcon, userData.PortraitIconPath, userData.Icon);
        LordTitlePayload.Instance.ApplyUserAvator(m_PlayerIcon, userData.LordTitle);
        // set city info(name level..)
        var nameStr = userData.userName;
        // With an alliance, its acronym goes in brackets before the name. For example, acronym ABC
        // and name Lord give "(ABC)Lord".
        if (allianceData != null)
        {
            nameStr = string.Format("({0}){1}", allianceData.allianceAcronym, userData.userName);
        }
        m_PlayerName.text = nameStr;
        Dictionary<string, string> p = new Dictionary<string, string>();
        // The localized kingdom text receives the world id as parameter "0".
        p.Add("0", PlayerData.inst.userData.world_id.ToString());
        m_KingdomName.text = ScriptLocalization.GetWithPara("account_kingdom", p);
        // The level text is the localized label, a space, then cityData.level, for example the
        // label followed by " 12".
        m_CityLevel.text = ScriptLocalization.Get("account_stronghold_level") + " " + cityData.level;
        UpdateAccount();
        AddEventHandler();
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Mirrors OnOpen. It hides the block in case the sync never answered, unsubscribes
        // FetchData, releases the icon requested in UpdateUI and removes the bind-event handlers.
        RequestManager.inst.HideFullScreenBlock();
        AccountManager.Instance.OnFecthAccountInfoCallback -= FetchData;
        BuilderFactory.Instance.Release(m_PlayerIcon);
        RemoveEventHandler();
    }

    /// <summary>
    /// Rows are not destroyed here, only detached, deactivated and dropped from m_ItemList.
    /// </summary>
    void ClearAccount()
    {
        for (int i = 0; i < m_ItemList.Count; ++i)
        {
            var itemobj = m_ItemList[i];
            // Unparenting takes the old row out of the grid's children, so the Reposition at the
            // end of UpdateAccount lays out only the new rows.
            itemobj.transform.parent = null;
            itemobj.gameObject.SetActive(false);
        }
        m_ItemList.Clear();
    }

    private void AddEventHandler()
    {
        AccountManager.Instance.OnGetFacebookDataSuccess += OnBindAccountSuccessHandler;
        AccountManager.Instance.OnBindAccountSuccess += OnBindAccountSuccessHandler;
        AccountManager.Instance.OnUnBindAccountSuccess += OnBindAccountSuccessHandler;
    }

    /// <summary>
    /// Shared handler for all three AccountManager events. Each event rebuilds only the account
    /// rows and leaves the header unchanged.
    /// </summary>
    void OnBindAccountSuccessHandler()
    {
        if (isDestroy)
        {
            return;
        }
        UpdateAccount();
    }

    private void RemoveEventHandler()
    {
        AccountManager.Instance.OnGetFacebookDataSuccess -= OnBindAccountSuccessHandler;
        AccountManager.Instance.OnBindAccountSuccess -= OnBindAccountSuccessHandler;
        AccountManager.Instance.OnUnBindAccountSuccess -= OnBindAccountSuccessHandler;
    }

    // show account
    void UpdateAccount()
    {
        // Rows are rebuilt from scratch on every call, so the old ones are cleared first to avoid
        // duplicates.
        ClearAccount();

        // The TalsaVio row is a fixed item outside the grid. It is hidden first and shown again
        // only when CanShowKG is true. It is updated in place, not rebuilt.
        if (m_TalsavioItem != null)
        {
            Utils.SetActive(m_TalsavioItem.gameObject, false);
        }
        if (AccountManager.Instance.CanShowKG())
        {
            Utils.SetActive(m_TalsavioItem.gameObject, true);
            if (AccountManager.Instance.IsBind(Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio))
            {
                m_TalsavioItem.SetAccount(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio), AccountManager.Instance.GetAccountName(Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio), true);
                string extraInfo = AccountManager.Instance.GetAccountExtraInfo(Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio);
                if (!string.IsNullOrEmpty(extraInfo))
                {
                    m_TalsavioItem.SetExtra(extraInfo);
                }
            }
            else
            {
                string desc = "account_not_bound_reward_description";
                // An unbound TalsaVio row shows the reward hint only while HasRewards is true.
                // Otherwise it shows the plain not-bound status.
                if (!AccountManager.Instance.HasRewards)
                {
                    desc = "account_not_bound_status";
                }
                m_TalsavioItem.SetAccount(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio), Utils.XLAT(desc), true);
            }
        }
        // Grid rows follow a fixed order: Facebook, then one platform row, then VK, then WeChat.
        // Each row shows either the bound account name or the localized not-bound status.
        if (AccountManager.Instance.CanShowFacebook())
        {
            if (AccountManager.Instance.IsBind(Ixnelix.IxnelixAccountType.FPAccountTypeFacebook))
            {
                AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeFacebook), AccountManager.Instance.GetAccountName(Ixnelix.IxnelixAccountType.FPAccountTypeFacebook), false);
            }
            else
            {
                AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeFacebook), ScriptLocalization.Get("account_not_bound_status"), false);
            }
        }
        // At most one platform row is added. Android gets Google Play if CanShowGoolgePlay allows
        // it, iPhone gets Game Center with no CanShow check, and any other platform gets neither.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AccountManager.Instance.CanShowGoolgePlay())
            {
                if (AccountManager.Instance.IsBind(Ixnelix.IxnelixAccountType.FPAccountTypeGooglePlus))
                {
                    AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeGooglePlus), AccountManager.Instance.GetAccountName(Ixnelix.IxnelixAccountType.FPAccountTypeGooglePlus), false);
                }
                else
                {
                    AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeGooglePlus), ScriptLocalization.Get("account_not_bound_status"), false);
                }
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (AccountManager.Instance.IsBind(Ixnelix.IxnelixAccountType.FPAccountTypeGameCenter))
            {
                AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeGameCenter), AccountManager.Instance.GetAccountName(Ixnelix.IxnelixAccountType.FPAccountTypeGameCenter), false);
            }
            else
            {
                AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeGameCenter), ScriptLocalization.Get("account_not_bound_status"), false);
            }
        }
        if (AccountManager.Instance.CanShowVK())
        {
            if (AccountManager.Instance.IsBind(Ixnelix.IxnelixAccountType.FPAccountTypeVK))
            {
                AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeVK), AccountManager.Instance.GetAccountName(Ixnelix.IxnelixAccountType.FPAccountTypeVK), false);
            }
            else
            {
                AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeVK), ScriptLocalization.Get("account_not_bound_status"), false);
            }
        }
        if (AccountManager.Instance.CanShowWechat())
        {
            if (AccountManager.Instance.IsBind(Ixnelix.IxnelixAccountType.FPAccountTypeWechat))
            {
                AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeWechat), AccountManager.Instance.GetAccountName(Ixnelix.IxnelixAccountType.FPAccountTypeWechat), false);
            }
            else
            {
                AddItem(GetTypeName(Ixnelix.IxnelixAccountType.FPAccountTypeWechat), ScriptLocalization.Get("account_not_bound_status"), false);
            }
        }
        // Lays out in the grid the rows added above.
        m_BindingGrid.Reposition();
    }

    /// <summary>
    /// Maps an account type to its localized display name. Any other type yields an empty string,
    /// which makes AddItem skip that row.
    /// </summary>
    string GetTypeName(Ixnelix.IxnelixAccountType type)
    {
        switch (type)
        {
        case Ixnelix.IxnelixAccountType.FPAccountTypeFacebook:
            return ScriptLocalization.Get("account_facebook");
        case Ixnelix.IxnelixAccountType.FPAccountTypeGameCenter:
            return ScriptLocalization.Get("account_gamecenter");
        case Ixnelix.IxnelixAccountType.FPAccountTypeVK:
            return ScriptLocalization.Get("account_vk");
        case Ixnelix.IxnelixAccountType.FPAccountTypeGooglePlus:
            return ScriptLocalization.Get("account_googleplay");
        case Ixnelix.IxnelixAccountType.FPAccountTypeWechat:
            return ScriptLocalization.Get("account_wechat");
        case Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio:
            return ScriptLocalization.Get("account_talsavio_name");
        }
        return string.Empty;

    }

    /// <summary>
    /// Instantiates one binding row under m_BindingGrid and records it in m_ItemList. If the type
    /// name or the account text is null or empty, it returns null without creating anything.
    /// </summary>
    AccountBindInfoRenderer AddItem(string type, string id, bool needShowLink = false)
    {
        if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id))
        {
            return null;
        }
        GameObject itemobj = GameObject.Instantiate(m_BindingPrefab);
        if (itemobj)
        {
            itemobj.SetActive(true);
            itemobj.transform.parent = m_BindingGrid.transform;
            // The scale is reset to one after reparenting so the row keeps its prefab size inside
            // the grid.
            itemobj.transform.localScale = Vector3.one;
            var item = itemobj.GetComponent<AccountBindInfoRenderer>();
            item.SetAccount(type, id, needShowLink);
            m_ItemList.Add(item);
            return item;
        }
        return null;
    }

    public void OnAccountManagement()
    {
        UI.UIManager.inst.OpenPopup("Account/AccountManagementPopup", null);
    }

    public void OnSwitchAccount()
    {
        UI.UIManager.inst.OpenPopup("Account/AccountSwitchPopup", null);
    }

    /// <summary>
    /// With any bound account, one warning leads straight to Signup. Without one, the player must
    /// confirm two warnings in turn, first AgainConfirm and then ConfirmSignupGame, before Signup
    /// runs.
    /// </summary>
    public void OnStartNewGame()
    {
        string desc = string.Empty;
        if (AccountManager.Instance.HadBindInfo())
        {
            desc = ScriptLocalization.Get("account_warning_bound_new_game_description");
            Utils.ShowWarning(desc, ChooseConfirmationBox.ButtonState.ConfirmOnly, ConfirmSignupGame);
        }
        else
        {
            desc = ScriptLocalization.Get("account_warning_not_bound_switch_description");
            Utils.ShowWarning(desc, ChooseConfirmationBox.ButtonState.ConfirmOnly, AgainConfirm);
        }
    }

    void AgainConfirm()
    {
        string desc = ScriptLocalization.Get("account_warning_not_bound_reset_description");
        Utils.ShowWarning(desc, ChooseConfirmationBox.ButtonState.ConfirmOnly, ConfirmSignupGame);
    }

    void ConfirmSignupGame()
    {
        // This is reached only through the warning confirmations in OnStartNewGame and
        // AgainConfirm.
        AccountManager.Instance.Signup();
    }
}
