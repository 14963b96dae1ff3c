using System.Collections;
using DB;

/// <summary>
/// The server's data of one timed event: its window (start_time to end_time, server seconds) and
/// whether it is paused. Each event's data class adds its own fields in Decode.
/// </summary>
public class ActivityBaseData
{
    protected long mStartTime;
    protected long mEndTime;

    public bool IsPaused;

    public virtual ActivityType Type
    {
        get { return ActivityType.None; }
    }

    public virtual long StartTime
    {
        get { return mStartTime; }
    }

    public virtual long EndTime
    {
        get { return mEndTime; }
    }

    /// <summary>Seconds left until the end, never below zero.</summary>
    public long RemainTime
    {
        get
        {
            long left = EndTime - NetServerTime.inst.ServerTimestamp;
            return left > 0 ? left : 0;
        }
    }

    public virtual void Decode(Hashtable source)
    {
        if (source == null)
            return;
        DatabaseTools.UpdateData(source, "start_time", ref mStartTime);
        DatabaseTools.UpdateData(source, "end_time", ref mEndTime);
        DatabaseTools.UpdateData(source, "is_paused", ref IsPaused);
    }

    public virtual void Clear()
    {
        mStartTime = 0;
        mEndTime = 0;
        IsPaused = false;
    }

    /// <summary>No event: the window is unset or over.</summary>
    public virtual bool IsEmpty()
    {
        return mStartTime <= 0 || mEndTime <= 0 || NetServerTime.inst.ServerTimestamp >= EndTime;
    }

    public virtual bool IsStart()
    {
        return NetServerTime.inst.ServerTimestamp >= StartTime;
    }
}
