/*
 * Lists the demon boss entry. Its start and end times come from the demon snipe data for the group
 * string that DemonSnipeManager currently holds. Its red point lights while the player holds the
 * current boss item.
 */
using System;
using DB;
using UnityEngine;
using UI;


public class DemonBossActivityUIData : ActivityBaseUIData
{
    public override ActivityType Type { get { return ActivityType.DemonBoss; } }

    public override long StartTime
    {
        get {
            var extData = ActivityManager.Instance.demonSnipeActivityData.GetExtDataByGroupStr(DemonSnipeManager.Instance.DemonSnipeGroupStr);
            // When no group entry matches, for example with an empty or unknown group string, the
            // overall demon snipe activity times are used instead.
            return extData != null ? extData.StartTime : ActivityManager.Instance.demonSnipeActivityData.StartTime;
        }
    }
    public override long EndTime
    {
        get
        {
            var extData = ActivityManager.Instance.demonSnipeActivityData.GetExtDataByGroupStr(DemonSnipeManager.Instance.DemonSnipeGroupStr);
            return extData != null ? extData.EndTime : ActivityManager.Instance.demonSnipeActivityData.EndTime;
        }
    }
    public override string EventKey { get { return "demon_boss"; } }

    public override string ActivityName
    {
        get {
            return Utils.XLAT("event_demon_lord_title");
        }
    }

    public override string IconPath
    {
        get
        {
            return "Texture/Events/icon_demon_leader";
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
        // A count above zero of the current boss item is enough for the red point; otherwise the
        // base rule decides.
        if (ItemBag.Instance.GetItemCount(DemonSnipeManager.Instance.CurDemonBossItemId) > 0)
            return true;
        return base.HadRedPoint();
    }

    public override void DisplayActivityDetail()
    {
        UIManager.inst.OpenDlg("DemonBoss/DemonBossDlg", null, true, true);
        // The click is traced after the dialog opens, tagged with the server timestamp of the
        // click.
        OperationTrace.TraceClick(ClickArea.DemonBoss + "Entrance", Utils.Hash(
                                                     "click_time", NetServerTime.inst.ServerTimestamp
                                                 ));
    }
}
