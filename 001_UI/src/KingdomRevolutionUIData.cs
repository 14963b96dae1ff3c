/*
 * Lists the kingdom revival entry, with its times from krData and its name and icon from
 * KRActivityManager's current tab.
 */
using System;
using DB;
using UnityEngine;
using UI;

public class KingdomRevolutionUIData : ActivityBaseUIData
{
    public override ActivityType Type { get { return ActivityType.KingdomRevolution; } }

    public override long StartTime
    {
        get { return ActivityManager.Instance.krData.StartTime; }
    }
    public override long EndTime
    {
        get { return ActivityManager.Instance.krData.EndTime; }
    }
    public override string EventKey { get { return "kingdom_revival"; } }
    public override string ActivityName
    {
        get
        {
            return KRActivityManager.Instance.Tab.LocalDesc;
        }
    }

    public override string IconPath
    {
        get
        {
            string icon = KRActivityManager.Instance.Tab.icon;
            return "Texture/Events/" + icon;
        }
    }

    public override string ActivityState
    {
        get
        {
            // The status is always the generic opening text.
            return Utils.XLAT("id_event_opening");
        }
    }

    public override bool HadRedPoint()
    {
        // Either the kingdom revolution database notify or a chest notify lights the red point;
        // the base rule is not consulted.
        bool hasRedPoint = DBManager.inst.DB_KingdomRevolution.CheckNotify();

        bool hasChestRd = KRActivityManager.Instance.CheckChestNotify();

        return hasRedPoint || hasChestRd;
    }

    public override void DisplayActivityDetail()
    {
        // The entry is traced with the calendar and target dialog type names before the dialog
        // opens.
        OperationTrace.TraceActivityEntry("kingdom_revival", typeof(CalendarMainDlg).ToString(), typeof(KRActivityDialog).ToString());
        UIManager.inst.OpenDlg("KingdomRevolution/KRActivityDialog", null, true, true);
    }
}
