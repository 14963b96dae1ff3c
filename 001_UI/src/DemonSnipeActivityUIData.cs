/*
 * Represents one demon snipe group in the activity list. The group key is the string form of Data,
 * and the times, title, icon, red point and opened dialog all key off that string.
 */
using System;
using DB;
using UnityEngine;
using UI;

public class DemonSnipeActivityUIData : ActivityBaseUIData
{
    public string CurGroupStr { get { return Data.ToString(); } }
    public override ActivityType Type { get { return ActivityType.DemonSnipe; } }

    public override long StartTime
    {
        get {
            var extData = ActivityManager.Instance.demonSnipeActivityData.GetExtDataByGroupStr(CurGroupStr);
            // Falls back to the activity-wide times when this group has no decoded window.
            return extData != null ? extData.StartTime : ActivityManager.Instance.demonSnipeActivityData.StartTime;
        }
    }
    public override long EndTime
    {
        get
        {
            var extData = ActivityManager.Instance.demonSnipeActivityData.GetExtDataByGroupStr(CurGroupStr);
            return extData != null ? extData.EndTime : ActivityManager.Instance.demonSnipeActivityData.EndTime;
        }
    }
    public override string EventKey { get { return "demon_snipe"; } }

    public override string ActivityName
    {
        get {
            // Title and icon come from this group's row in the event monster group config. Without
            // a row, the title falls back to a generic localized name and the icon path is empty.
            var groupInfo = ConfigManager.inst.DB_EventMonsterGroup.GetData(CurGroupStr);
            if (groupInfo != null)
                return groupInfo.Title;
            return Utils.XLAT("event_demon_snipe");
        }
    }

    public override string IconPath
    {
        get
        {
            var groupInfo = ConfigManager.inst.DB_EventMonsterGroup.GetData(CurGroupStr);
            if (groupInfo != null)
                return groupInfo.IconPath;
            return string.Empty;
        }
    }

    public override string ActivityState
    {
        get
        {
            return Utils.XLAT("id_event_opening");
        }
    }

    public override bool HadRedPoint()
    {
        // A collectable reward in this group alone lights the red point before the base rule is
        // asked.
        if (DemonSnipeManager.Instance.HasRewardCollectableByGroup(CurGroupStr))
            return true;
        return base.HadRedPoint();
    }

    public override void DisplayActivityDetail()
    {
        // The group string is passed to the dialog, so it opens on the same group this entry
        // shows.
        UIManager.inst.OpenDlg("DemonSnipe/DemonSnipeDlg",
            new DemonSnipeDlg.Parameter() { groupStr = CurGroupStr }, true, true);
        OperationTrace.TraceClick(ClickArea.DemonSnipe + "Entrance", Utils.Hash(
                                                     "click_time", NetServerTime.inst.ServerTimestamp
                                                 ));
    }
}
