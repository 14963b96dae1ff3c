/*
 * Supplies calendar slot data for the magic ladder activity, backed by ActivityManager's
 * magicLadderData, which is assigned at construction and read through MagicLadderData.
 * ActivityState separates a shown-but-not-started window from the running window, shows the
 * remaining time while running, and returns an empty string otherwise. Opening the detail view
 * checks the stronghold level and then a close flag, and shows a toast instead of the main dialog
 * when either one blocks it.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;

/// <summary>
/// Magic ladder activity UI data.
/// It is relative to CalendarActivitySlot.
/// 魔法阶梯活动界面格子数据类
/// 修改注意事项：
/// 1、添加活动时应将其加入ActivityManager.ActivityButtonList里，以便正确显示活动与日历格子的对应关系，
/// 2、如果修改或者添加EventKey，EventActivityManager的IsActivitySatisfied中也需要相应更改。
/// </summary>
public class MagicLadderActivityUIData : ActivityBaseUIData
{
    private const string ACTIVITY_NOT_START = "event_not_open_yet_name";
    private const string IN_PROGRESS = "event_magic_tower_on_going";

    /// <summary>
    /// Reused for the "0" time placeholder on each state read, cleared before each fill.
    /// </summary>
    private Dictionary<string, string> timeParam = new Dictionary<string, string>();

    public MagicLadderActivityUIData() : base()
    {
        // The reference is read once here, so Data keeps this object even if the manager later
        // returns a different one.
        Data = ActivityManager.Instance.magicLadderData;
    }

    protected MagicLadderActivityData MagicLadderData 
    { 
        get
        {
            return Data as MagicLadderActivityData;
        }
    }

    /// <summary>
    /// 该活动的唯一标记
    /// </summary>
    public override string EventKey
    {
        get
        {
            return "magic_energy_ladder_activity";
        }
    }

    public override ActivityType Type
    {
        get
        {
            return ActivityType.MagicLadder;
        }
    }

    /// <summary>
    /// 活动进行状态描述
    /// </summary>
    public override string ActivityState
    {
        get
        {
            // Both bounds are strict; for example, with ShowTime 100 and StartTime 200, time 150
            // reads as not started, time 100 falls through to empty, and time 200 is already in
            // progress.
            if(NetServerTime.inst.ServerTimestamp > MagicLadderData.ShowTime && NetServerTime.inst.ServerTimestamp < this.StartTime)
            {
                return Utils.XLAT(ACTIVITY_NOT_START);
            }

            // The end is exclusive, so at EndTime or later the state is an empty string.
            if(NetServerTime.inst.ServerTimestamp >= this.StartTime && NetServerTime.inst.ServerTimestamp < this.EndTime)
            {
                timeParam.Clear();
                //剩余时间
                timeParam.Add("0", Utils.FormatTime(this.EndTime - NetServerTime.inst.ServerTimestamp, true, true, true));
                return ScriptLocalization.GetWithPara(IN_PROGRESS, timeParam, true);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// 活动名称
    /// </summary>
    public override string ActivityName
    {
        get
        {
            return Utils.XLAT("id_lowercase_magic_tower_activity");
        }
    }

    /// <summary>
    /// 活动开始时间
    /// </summary>
    public override long StartTime
    {
        get
        {
            return MagicLadderData.StartTime;
        }
    }

    /// <summary>
    /// 活动结束时间
    /// </summary>
    public override long EndTime
    {
        get
        {
            return MagicLadderData.EndTime;
        }
    }

    /// <summary>
    /// 活动图标资源路径
    /// </summary>
    public override string IconPath
    {
        get
        {
            return "Texture/Events/icon_magic_ladder";
        }
    }

    /// <summary>
    /// 展示活动详细情况
    /// </summary>
    public override void DisplayActivityDetail()
    {
        // The level check runs first, so a player below the level sees the level toast even when
        // the activity close flag is also set.
        if(MagicLadderManager.Instance.IsStrongLevelSatisfied == false)
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            // The required stronghold level fills the "0" placeholder of the requirement message.
            para.Add("0", MagicLadderManager.Instance.StrongHoldLevelLimit.ToString());
            UIManager.inst.toast.Show(ScriptLocalization.GetWithPara("event_stronghold_level_requirement",para,true), null);
            return;
        }

        if(MagicLadderManager.Instance.IsClosePushed == true)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"), null);
            return;
        }
            
        UIManager.inst.OpenDlg("MagicLadder/MagicLadderMainDlg", null);
    }
}
