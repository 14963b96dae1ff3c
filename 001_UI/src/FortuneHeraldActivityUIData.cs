/*
 * Lists the fortune herald event with a fixed name, icon and status, taking its start and end
 * times from the fortune herald data held by ActivityManager.
 */
using System;
using DB;
using UnityEngine;
using UI;

public class FortuneHeraldActivityUIData : ActivityBaseUIData
{
    public override ActivityType Type { get { return ActivityType.FortuneHerald; } }

    public override long StartTime
    {
        get
        {
            return ActivityManager.Instance.fortuneHeraldData.StartTime;
        }
    }
    public override long EndTime
    {
        get
        {
            return ActivityManager.Instance.fortuneHeraldData.EndTime;
        }
    }
    public override string EventKey { get { return "fortune_herald"; } }

    public override string ActivityName
    {
        get
        {
            return Utils.XLAT("event_herald_fortune");
        }
    }

    public override string IconPath
    {
        get
        {
            return "Texture/Events/icon_secret_territory";
        }
    }

    public override string ActivityState
    {
        get
        {
            // The status line is always the generic opening text; no time or pause check is made
            // here.
            return Utils.XLAT("id_event_opening");
        }
    }

    public override void DisplayActivityDetail()
    {
       // The activity info request is sent before the dialog opens, and then the entry click is
       // traced with the current server timestamp.
       FortuneHeraldManager.Instance.SendRequestGetActivityInfo();
       UIManager.inst.OpenDlg("FortuneHerald/SecretTerritoryDlg", null, true, true);
       OperationTrace.TraceClick(ClickArea.FortuneHerald + "Entrance", Utils.Hash(
                                                    "click_time", NetServerTime.inst.ServerTimestamp
                                                ));
    }
}
