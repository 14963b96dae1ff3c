/*
 * Popup for leaving the 1v1 map, with two exits. A temporary leave calls RequestLeave(false), and
 * a full leave calls RequestLeave(true) after a confirm box.
 */
using UI;

/// <summary>
/// 离开气泡
/// </summary>
public class Alliance1v1ActivityLeavePopup : Popup
{
    #region Public Method
    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(this.ID);
    }

    public void OnTempLeaveClick()
    {
        // While the player is fighting, a temporary leave needs confirmation. The text shows the
        // leave cooldown config divided by 60 with one decimal, so 90 shows as "1.5".
        if(ActivityManager.Instance.alliance1v1Data.IsSelfFighting)
        {
            var param1 = new MessageBoxWith2Buttons.Parameter();
            param1.title = Utils.XLAT("event_alliance_fight_leave_competition_area");
            param1.content = Utils.XLAT("event_alliance_fight_return_confirm", "0",
                (ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_leave_map_cd",0) / 60).ToString("0.0"));
            param1.yes = Utils.XLAT("id_uppercase_yes");
            param1.no = Utils.XLAT("id_uppercase_no");
            param1.yesCallback = TempLeave;
            param1.noCallback = null;
            UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param1);
        }
        else
        {
            TempLeave();
        }
    }

    public void OnLeaveClick()
    {
        // A full leave is blocked only while the fight has not ended and CanYouLeave is false.
        // Once the fight has ended, the confirm box opens without asking CanYouLeave.
        if (!ActivityManager.Instance.alliance1v1Data.IsSelfFightEnd && !Alliance1v1MapManager.Instance.CanYouLeave())
        {
            return;
        }
        var param = new MessageBoxWith2Buttons.Parameter();
        param.title = Utils.XLAT("event_alliance_fight_leave_competition_area");
        param.content = Utils.XLAT("event_alliance_fight_quit_confirm");
        param.yes = Utils.XLAT("id_uppercase_yes");
        param.no = Utils.XLAT("id_uppercase_no");
        param.yesCallback = OnConfirmCallback;
        param.noCallback = null;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }

    // Local function.
    void OnConfirmCallback()
    {
        Alliance1v1MapManager.Instance.RequestLeave(true);
    }

    void TempLeave()
    {
        // CanYouLeave is checked at the moment of leaving, including after the confirm box, and a
        // refusal silently does nothing.
        if (!Alliance1v1MapManager.Instance.CanYouLeave())
            return;
        Alliance1v1MapManager.Instance.RequestLeave(false);
    }

    #endregion
}
