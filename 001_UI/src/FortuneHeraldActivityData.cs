/*
 * Holds the fortune herald schedule decoded from the server: id, start and end time, group id and
 * a paused flag. IsEmpty reports whether the current server time is outside the window.
 */
using System.Collections;
using DB;
using UnityEngine;

public class FortuneHeraldActivityData : ActivityBaseData
{
    private long _id;
    private long _startTime;
    private long _endTime;
    private long _isPaused;
    private string _groupId = string.Empty;

    public long Id { get { return _id; } }

    public long StartTime { get { return _startTime; } }

    public long EndTime { get { return _endTime; } set { _endTime = value; } }

    public string GroupId { get { return _groupId; } }

    /// <summary>
    /// Any value above zero counts as paused; zero or a negative value does not.
    /// </summary>
    public bool IsPaused { get { return _isPaused > 0; } }

    public override bool IsEmpty()
    {
        var timeStamp = NetServerTime.inst.ServerTimestamp;
        // The window is half-open: the activity is active from StartTime up to, but not including,
        // EndTime.
        return timeStamp < StartTime || timeStamp >= EndTime;
    }

    public override void Decode(Hashtable source)
    {
        if (source == null)
        {
            return;
        }

        DatabaseTools.UpdateData(source, "id", ref _id);
        DatabaseTools.UpdateData(source, "start_time", ref _startTime);
        DatabaseTools.UpdateData(source, "end_time", ref _endTime);
        DatabaseTools.UpdateData(source, "group_id", ref _groupId);
        DatabaseTools.UpdateData(source, "paused", ref _isPaused);
    }
}
