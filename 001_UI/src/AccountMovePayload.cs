/*
 * Lazily created singleton that drives the account migration code exchange with the server.
 * SyncAccountMigrateCode requests a new code and puts it on the clipboard with MIGRATE_CODE_PREFIX
 * in front. AccountMigrateCode reads UniCopipe.Value and strips the prefix, and
 * GetAccountMigrateInfo and StartAccountMigrate send that code with DeviceId to look up and then
 * perform the move. A successful move clears the clipboard, closes all popups and the dialog, and
 * marks the game for a Lite restart. CancelAccountMove clears the clipboard and returns to the
 * tutorial check and the sign-in popup.
 */
using System;
using System.Collections;

public class AccountMovePayload
{
    /// <summary>
    /// Put in front of each code placed on the clipboard, and removed again by AccountMigrateCode.
    /// </summary>
    private const string MIGRATE_CODE_PREFIX = "CODE_";

	private static AccountMovePayload _instance = null;

    public static AccountMovePayload Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new AccountMovePayload();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Both AccountMovePopup and AccountMoveMailPopup read the migration rewards from this one
    /// config entry.
    /// </summary>
    public PackageMigrateRewardsInfo GetAccountMigrateRewardInfo()
    {
        return ConfigManager.inst.DB_PackageMigrateRewards.Get("package_migrate_reward");
    }

    //是正在迁移账户
    public bool IsMovingAccount
    {
        get
        {
            return false;
        }
    }

    public string DeviceId
    {
        get
        {
            return string.Empty;
        }
    }

    public string AccountMigrateCode
    {
        get
        {
            string code = UniCopipe.Value;
            // Drops the first MIGRATE_CODE_PREFIX.Length characters without checking that they
            // match the prefix. "CODE_AB12" gives "AB12", while a value of five characters or
            // fewer is returned unchanged.
            if (!string.IsNullOrEmpty(code) && code.Length > MIGRATE_CODE_PREFIX.Length)
            {
                code = code.Remove(0, MIGRATE_CODE_PREFIX.Length);
            }
            return code;
        }
    }

    public void CancelAccountMove()
    {
        // Empties the clipboard that SyncAccountMigrateCode filled, then continues with the normal
        // tutorial and sign-in flow.
        Utils.SetClipboardText(string.Empty);
        CitadelSystem.inst.CheckTutorial();
        CitadelSystem.inst.OpenSignInPopUp();
    }

    public void ShowAccountMove()
    {
        UI.UIManager.inst.OpenPopup("Account/AccountMovePopup", null);
    }

    public void SyncAccountMigrateCode(Action<bool, object> callback)
    {
        Hashtable param = new Hashtable();

        param.Add("device_id", DeviceId);
        string channel = CustomDefine.GetSeverChannel();
        // The channel parameter is sent only when CustomDefine returns a non-empty value.
        if (!string.IsNullOrEmpty(channel))
        {
            param.Add("channel", channel);
        }
        MessageHub.inst.GetPortByAction("Player:generateMigrateCode").SendRequest(param, (ret, data) =>
        {
            if (ret && null != data)
            {
                Hashtable dataTable = data as Hashtable;
                if (null != dataTable && dataTable.ContainsKey("code"))
                {
                    string code = dataTable["code"].ToString();
                    Utils.SetClipboardText(MIGRATE_CODE_PREFIX + code);
                }
            }
            // The caller's callback runs on both success and failure, after any clipboard write.
            callback(ret, data);
        });
    }

    public void GetAccountMigrateInfo(Action<bool, object> callback = null)
    {
        Hashtable param = new Hashtable();

        param.Add("device_id", DeviceId);
        param.Add("code", AccountMigrateCode);

        MessageHub.inst.GetPortByAction("Player:getMigrateAccountInfo").SendRequest(param, callback);
    }

    public void StartAccountMigrate()
    {
        Hashtable param = new Hashtable();

        param.Add("device_id", DeviceId);
        param.Add("code", AccountMigrateCode);

        MessageHub.inst.GetPortByAction("Player:migrate").SendRequest(param, (ret, data) =>
        {
            // On failure nothing happens here, and the popups stay open.
            if (ret)
            {
                Utils.SetClipboardText(string.Empty);
                UI.UIManager.inst.CloseAllPopup();
                UI.UIManager.inst.CloseDlg();
                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            }
        });
    }
}
