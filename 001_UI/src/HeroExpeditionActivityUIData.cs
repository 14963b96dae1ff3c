/*
 * Lists the hero expedition event, taking its times from heroExpeditionData and its name and icon
 * from the group info ExpeditionManager exposes.
 */
using System;
using DB;
using UI;

/// <summary>
/// 比武大赛
/// </summary>
public class HeroExpeditionActivityUIData : ActivityBaseUIData
{
    public override ActivityType Type { get { return ActivityType.HeroExpedition; } }
    public override long StartTime{get { return ActivityManager.Instance.heroExpeditionData.StartTime; }}
    
    public override long EndTime { get { return ActivityManager.Instance.heroExpeditionData.EndTime; }}
    public override string EventKey { get { return "hero_expedition"; } }

    /// <summary>
    /// Localization key of the text shown before the time, overriding the base prefix.
    /// </summary>
    public override string TimePre { get { return "event_fire_kingdom_opens_in"; } }

    public override string ActivityName { get { return Utils.XLAT(ExpeditionManager.Instance.GroupInfo.Name); } }

    public override string IconPath
    {
        get
        {
            // The icon file name from the group info is appended to the events texture folder.
            return "Texture/Events/" + ExpeditionManager.Instance.GroupInfo.Icon;
        }
    }

    public override string ActivityState
    {
        get
        {
            var data = ActivityManager.Instance.heroExpeditionData;
            // The event counts as running only when it is not empty and has already started; then
            // the remaining time goes into the status line, and otherwise the status reads not
            // open.
            if (!data.IsEmpty() && data.IsStart())
            {
                string time = Utils.FormatTime(data.RemainTime, true, false, true);
                return Utils.XLAT("event_event_hero_crucible_title", "0", time);
            }
            else
            {
                return Utils.XLAT("event_not_open_yet_name");
            }
        }
    }

    public override void DisplayActivityDetail()
    {
        UIManager.inst.OpenDlg("Expedition/ExpeditionActivityDialog", null, true, true);
    }
}
