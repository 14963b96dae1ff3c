using DB;

/// <summary>
/// The player's city boosts: its peace shield.
/// </summary>
public class BoostManager
{
    private static BoostManager _instance;

    public static BoostManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BoostManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The city's peace shield job is still running.
    /// </summary>
    public bool HadPeaceShield()
    {
        CityData city = PlayerData.inst.playerCityData;
        if (city == null || city.peaceShieldJobId == 0)
        {
            return false;
        }
        JobHandle job = JobManager.Instance.GetJob(city.peaceShieldJobId);
        return job != null && job.LeftTime() > 0;
    }

    /// <summary>
    /// Marching out while the city's alert (activity) shield runs drops the shield: asks first. onCancel runs
    /// when the player says no; onConfirm at once when there is no such shield.
    /// </summary>
    public void ShowAlertShieldWarning(Coordinate target, System.Action onConfirm, System.Action onCancel)
    {
        CityData city = PlayerData.inst.playerCityData;
        JobHandle job = city == null || city.activityShieldJobId == 0 ? null : JobManager.Instance.GetJob(city.activityShieldJobId);
        if (job == null || job.LeftTime() <= 0)
        {
            if (onConfirm != null)
                onConfirm();
            return;
        }
        ShowWarning("alert_shield_warning_description", onConfirm, onCancel);
    }

    /// <summary>Attacking under a peace shield breaks it: asks first; onConfirm at once without a shield.</summary>
    public void ShowPeaceShieldWarning(System.Action onConfirm)
    {
        if (!HadPeaceShield())
        {
            if (onConfirm != null)
                onConfirm();
            return;
        }
        ShowWarning("peace_shield_warning_description", onConfirm, null);
    }

    private void ShowWarning(string term, System.Action onConfirm, System.Action onCancel)
    {
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = Utils.XLAT("id_uppercase_warning");
        param.content = Utils.XLAT(term);
        param.yes = Utils.XLAT("id_uppercase_confirm");
        param.no = Utils.XLAT("id_uppercase_cancel");
        param.yesCallback = onConfirm;
        param.noCallback = onCancel;
        UI.UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }
}
