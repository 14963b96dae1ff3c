/*
 * Supplies calendar slot data for the strength prove activity. Its times come from
 * ActivityManager's strengthProveData, and its name and icon come from the PowerActivityBasics
 * config row for that data's group id; without a row, it uses a fixed name key and an empty icon
 * path. The state text is the same opening key whatever the time. The detail action opens the
 * challenge dialog and records a click trace.
 */
using UI;

/// <summary>
/// Strength prove activity UI data.
/// 实力证明活动界面显示数据类型
/// </summary>
public class StrengthProveActivityUIData : ActivityBaseUIData
{
    public override ActivityType Type
    {
        get
        {
            return ActivityType.StrengthProve;
        }
    }

    public override long StartTime
    {
        get
        {
            return ActivityManager.Instance.strengthProveData.StartTime;
        }
    }

    public override long EndTime
    {
        get
        {
            return ActivityManager.Instance.strengthProveData.EndTime;
        }
    }

    public override string EventKey
    {
        get
        {
            return "strength_prove";
        }
    }

    /// <summary>
    /// 活动名称
    /// </summary>
    public override string ActivityName
    {
        get
        {
            // The config lookup is keyed by the current group id, so the name follows whichever
            // group the data holds.
            PowerActivityBasicsInfo info = ConfigManager.inst.DB_PowerActivityBasics.GetData(ActivityManager.Instance.strengthProveData.GroupId);
            if(info != null)
            {
                return info.ActivityName;
            }

            //活动余烬·第一季
            return Utils.XLAT("power_activity_1_name");
        }
    }

    /// <summary>
    /// 活动图标资源路径
    /// </summary>
    public override string IconPath
    {
        get
        {
            PowerActivityBasicsInfo info = ConfigManager.inst.DB_PowerActivityBasics.GetData(ActivityManager.Instance.strengthProveData.GroupId);
            if(info != null)
            {
                return info.EntranceIconPath;
            }

            // Without a config row, the icon path is empty rather than a default texture.
            return string.Empty;;
        }
    }

    /// <summary>
    /// 活动进行状态描述
    /// </summary>
    public override string ActivityState
    {
        get
        {
            //开放中
            return Utils.XLAT("id_event_opening");
        }
    }

    public override bool HadRedPoint()
    {
        // The manager's reward check is tried before the base check, and either one lights the
        // dot.
        if(StrengthProveManager.Instance.HasRewardAvailable() == true)
        {
            return true;
        }

        return base.HadRedPoint();
    }

    /// <summary>
    /// 打开挑战面板
    /// </summary>
    public override void DisplayActivityDetail()
    {
        UIManager.inst.OpenDlg("StrengthProve/StrengthProveDlg", null);
        // The trace sends the entrance click area with the server timestamp as click_time, after
        // the dialog open is requested.
        OperationTrace.TraceClick(ClickArea.StrengthProve + "Entrance", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
    }
}
