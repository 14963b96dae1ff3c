using System.Collections.Generic;

/// <summary>
/// One entry of the activity center: its event's type, window, key, icon, name and state text,
/// its icon data, and what a tap on it opens. Data holds the event's data the entry stands for.
/// </summary>
public class ActivityBaseUIData
{
    public object Data;

    public virtual ActivityType Type
    {
        get { return ActivityType.None; }
    }

    public virtual long StartTime
    {
        get { return 0; }
    }

    public virtual long EndTime
    {
        get { return 0; }
    }

    public virtual string EventKey
    {
        get { return string.Empty; }
    }

    public virtual string IconPath
    {
        get { return string.Empty; }
    }

    public virtual string ActivityName
    {
        get { return string.Empty; }
    }

    public virtual string ActivityState
    {
        get { return string.Empty; }
    }

    /// <summary>The localization term shown before the countdown to the start.</summary>
    public virtual string TimePre
    {
        get { return string.Empty; }
    }

    public bool IsStart()
    {
        return NetServerTime.inst.ServerTimestamp >= StartTime;
    }

    public bool IsFinish()
    {
        return NetServerTime.inst.ServerTimestamp >= EndTime;
    }

    /// <summary>A running entry that started after the player last opened the center shows a red point.</summary>
    public virtual bool HadRedPoint()
    {
        return IsStart() && !IsFinish() && StartTime > ActivityManager.Instance.CenterOpenTime;
    }

    public virtual void DisplayActivityDetail()
    {
    }

    public virtual IconData GetNormalIconData()
    {
        IconData data = new IconData();
        data.image = IconPath;
        data.contents = new string[] { ActivityName, ActivityState };
        data.Data = this;
        return data;
    }

    public virtual IconData GetADIconData()
    {
        return GetNormalIconData();
    }
}
