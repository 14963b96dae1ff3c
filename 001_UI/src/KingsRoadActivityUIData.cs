/*
 * Supplies calendar slot data for the Kings Road activity, reading its times, title, icon and
 * red-dot state from KingsRoadMgr and its current activity group. When no group is current, the
 * title falls back to an empty string and the icon to a default texture. The detail action traces
 * the click and opens the main dialog, but only while the activity is not finished.
 */
using System;
using UI;

/// <summary>
/// Kings road activity UI data.
/// 王者之路活动界面显示数据类型
/// </summary>
public class KingsRoadActivityUIData : ActivityBaseUIData
{
    public override ActivityType Type
    {
        get
        {
            return ActivityType.KingsRoad;
        }
    }

    public override long StartTime
    {
        get
        {
            return KingsRoadMgr.Instance.GetStartTime();
        }
    }

    public override long EndTime
    {
        get
        {
            // The end time comes from the manager's award end time, not from a separate activity
            // end.
            return KingsRoadMgr.Instance.GetAwardEndTime();
        }
    }

    /// <summary>
    /// 该活动的唯一标记
    /// </summary>
    public override string EventKey
    {
        get
        {
            return "kings_road";
        }
    }

    /// <summary>
    /// 活动名称
    /// </summary>
    public override string ActivityName
    {
        get
        {
            // With no current group, the title is an empty string and is not localized.
            ActivitySevenDayGroup group = KingsRoadMgr.Instance.GetCurrentActivityGroup();
            if(group != null)
            {
                return Utils.XLAT(group.activity_title);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// 活动图标资源路径
    /// </summary>
    public override string IconPath
    {
        get
        {
            ActivitySevenDayGroup group = KingsRoadMgr.Instance.GetCurrentActivityGroup();
            if(group != null)
            {
                return "Texture/Events/" + group.entrance_icon;
            }

            return "Texture/Events/icon_kingdom_quest";
        }
    }

    /// <summary>
    /// 活动进行状态描述
    /// </summary>
    public override string ActivityState
    {
        get
        {
            // The "on going" text shows only between start and finish; before the start and after
            // the finish, both read "not open yet".
            if(IsStart() == true && IsFinish() == false)
            {
                return Utils.XLAT("event_year_tournament_on_going");
            }


            return Utils.XLAT("event_not_open_yet_name");
        }
    }

    /// <summary>
    /// 活动是否拥有推送标记
    /// </summary>
    public override bool HadRedPoint()
    {
        // The dot lights if either the base check or the manager's activity red point is true.
        if(base.HadRedPoint() == true)
        {
            return true;
        }
            
        if(KingsRoadMgr.Instance.IsShowRedPoint_Activity() == true)
        {
            return true;
        }
            
        return false;
    }

    /// <summary>
    /// 点击跳转王者之路主面板
    /// </summary>
    public override void DisplayActivityDetail()
    {
        // After the activity finishes, clicking does nothing: no trace is sent and no dialog
        // opens.
        if(IsFinish() == true)
        {
            return;
        }

        KingsRoadMgr.Instance.BI_TraceClick("Click", "Activity/CalendarMainDlg","KingsRoad/KingsRoadMainDlg");
        UIManager.inst.OpenDlg("KingsRoad/KingsRoadMainDlg");
    }
}
