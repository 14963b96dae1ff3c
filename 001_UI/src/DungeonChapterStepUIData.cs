using UnityEngine;

public class DungeonChapterStepUIData : ActivityBaseUIData
{
    public DungeonChapterStepUIData() { }

    public override long StartTime
    {
        get
        {
            // Looks up the config entry for the payload's current step on every read, so a step
            // change shows at once; with no entry for that step, the start time is 0.
            DungeonChapterStepInfo stepInfo = ConfigManager.inst.DungeonChapterStep.GetByStep(DungeonChapterPayload.Instance.CurrentStep);
            if (stepInfo != null)
                return stepInfo.StartTime;
            return 0;
        }
    }

    public override long EndTime
    {
        get
        {
            // Same lookup as StartTime; a missing step entry gives 0.
            DungeonChapterStepInfo stepInfo = ConfigManager.inst.DungeonChapterStep.GetByStep(DungeonChapterPayload.Instance.CurrentStep);
            if (stepInfo != null)
                return stepInfo.EndTime;
            return 0;
        }
    }

    public override string ActivityName
    {
        get { return Utils.XLAT("event_dragon_soul_task"); }
    }

    public override string IconPath
    {
        get { return "Texture/Events/icon_dragon_soul_task"; }
    }

    public override string ActivityState
    {
        get
        {
            // The window is half-open: with StartTime 1000 and EndTime 2000, a server time of 1500
            // counts as ongoing and 2000 does not. At 800, the text shows the 200 left until the
            // start.
            if (NetServerTime.inst.ServerTimestamp >= StartTime && NetServerTime.inst.ServerTimestamp < EndTime)
            {
                return Utils.XLAT("event_on_going");
            }
            return Utils.XLAT("event_open_in") + "\n" + Utils.FormatTime(StartTime - NetServerTime.inst.ServerTimestamp, true, false, true);
        }
    }

    public override void DisplayActivityDetail()
    {
        // Picks the screen from the payload's start flag, not from the time window that
        // ActivityState checks.
        if (!DungeonChapterPayload.Instance.IsCurrentStepStart)
        {
            UI.UIManager.inst.OpenPopup("Activity/DragonSoulTaskNotStartedPopup", null);
        }
        else
        {
            UI.UIManager.inst.OpenDlg("Activity/DragonSoulTaskOnGoingDlg", null, true, true, true);
        }
    }
}
