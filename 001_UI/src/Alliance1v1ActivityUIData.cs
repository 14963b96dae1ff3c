/*
 * Presents the alliance 1v1 event in the activity list. Its name, icon, times and status line are
 * all read live from ActivityManager's alliance1v1Data. The detail action opens the main dialog
 * only after the alliance check and the open check pass.
 */
using System;
using DB;
using UnityEngine;
using UI;

/// <summary>
/// 盟战1:1数据
/// </summary>
public class Alliance1v1ActivityUIData : ActivityBaseUIData
{
    /// <summary>
    /// Static, so other code can show the localized event name without an instance; ActivityName
    /// returns the same text.
    /// </summary>
    public static string LocalActivityName
    {
        get
        {
            return Utils.XLAT("event_alliance_fight_name");
        }
    }

    public override ActivityType Type { get { return ActivityType.Alliance1v1; } }
    public override long StartTime
    {
        get { return ActivityManager.Instance.alliance1v1Data.ConfigData.StartTime; }
    }
    public override long EndTime
    {
        get { return ActivityManager.Instance.alliance1v1Data.ConfigData.EndTime; }
    }
    public override string EventKey { get { return "ava_1v1"; } }
    public override string ActivityName
    {
        get
        {
            return LocalActivityName;
        }
    }

    public override string IconPath
    {
        get
        {
            return "Texture/Events/icon_alliance_versus";
        }
    }

    public override string ActivityState
    {
        get
        {
            // The first matching rule picks the status. A closed config gives not-open, and server
            // time at or past the config end gives all-matches-ended. After that, and only when
            // signup data is available, the player's own state is checked in this order: ended,
            // fighting, preparing, matched. So a player whose fight has ended sees the ended text
            // even if a later flag is still set.
            var configData = ActivityManager.Instance.alliance1v1Data.ConfigData;
            if (!configData.IsOpen)
            {
                return Utils.XLAT("id_event_not_open");
            }
            else
            {
                long curTime = NetServerTime.inst.ServerTimestamp;
                if (curTime >= configData.EndTime)
                {
                    return Utils.XLAT("alliance_fight_all_match_end");
                }
                else
                {
                    var signupData = ActivityManager.Instance.alliance1v1Data.SignupData;
                    // Without signup data no personal fight flag is read, and the event reads as
                    // opening.
                    if (signupData.IsDataAvailable)
                    {
                        bool isFoughtEnd = ActivityManager.Instance.alliance1v1Data.IsSelfFightEnd;
                        if (isFoughtEnd)
                            return Utils.XLAT("alliance_fight_end");

                        bool isFighting = ActivityManager.Instance.alliance1v1Data.IsSelfFighting;
                        if (isFighting)
                        {
                            return Utils.XLAT("alliance_fight_in_fighting");
                        }

                        bool isPrepare = ActivityManager.Instance.alliance1v1Data.IsInFightPrepare;
                        if (isPrepare)
                        {
                            return Utils.XLAT("alliance_fight_in_preparing");
                        }

                        bool isMatched = ActivityManager.Instance.alliance1v1Data.IsSelfMatchSuccess;
                        if (isMatched)
                        {
                            return Utils.XLAT("alliance_fight_match_complete");
                        }
                    }
                    return Utils.XLAT("id_event_opening");
                }
            }
        }
    }

    public override void DisplayActivityDetail()
    {
        // An alliance id of zero or below means no alliance, so a three second toast is shown and
        // no dialog opens.
        if (PlayerData.inst.allianceId <= 0)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_warfare_no_alliance"), null, 3, true);
            return;
        }


        var switchManager = SwitchManager.Instance;
        var configData = ActivityManager.Instance.alliance1v1Data.ConfigData;
        // Both the event config and the server switch keyed is_ava must be on; if either is off,
        // the not-open toast is shown instead of the dialog.
        if ((configData.IsOpen == false || switchManager.GetSwitch("is_ava") == false))
        {
            UIManager.inst.toast.Show(Utils.XLAT("event_not_open_yet_name"), null, 3, true);
            return;
        }

        UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1ActivityMainDlg", null, true, true);
    }
}
