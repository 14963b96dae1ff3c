using System;

/// <summary>
/// The player's move to another kingdom. For a while after the move (the repent time, game config
/// "server_relocation_repent_time" seconds after UserData.ChangeWorldTime) the player may still go back;
/// an attack ends that chance, so the march screens ask first.
/// </summary>
public class ServerRelocationManager
{
    private static ServerRelocationManager _instance;

    public static ServerRelocationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ServerRelocationManager();
            }
            return _instance;
        }
    }

    public bool CheckInRepent()
    {
        DB.UserData user = PlayerData.inst.userData;
        if (user == null || user.ChangeWorldTime <= 0)
        {
            return false;
        }
        long repentTime = ConfigManager.inst.DB_GameConfig.GetLongValue("server_relocation_repent_time", 0);
        return user.ChangeWorldTime + repentTime > NetServerTime.inst.ServerTimestamp;
    }

    /// <summary>Asks whether to go on and give up going back; onConfirm or onCancel runs on the answer.</summary>
    public void ShowRepentAlert(Action onConfirm, Action onCancel)
    {
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = Utils.XLAT("id_uppercase_warning");
        param.content = Utils.XLAT("server_relocation_repent_attack_warning");
        param.yes = Utils.XLAT("id_uppercase_confirm");
        param.no = Utils.XLAT("id_uppercase_cancel");
        param.yesCallback = onConfirm;
        param.noCallback = onCancel;
        UI.UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }
}
