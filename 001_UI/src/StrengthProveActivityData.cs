/*
 * Holds the strength prove schedule decoded from the server: id, start and end time, a numeric
 * group id and a paused flag. IsEmpty is true outside the current window.
 */
using System.Collections;
using DB;
using UnityEngine;

public class StrengthProveActivityData : ActivityBaseData
{
    private long _id;
    private long _startTime;
    private long _endTime;
    private long _groupId;
    private long _isPaused;

    public long Id { get { return _id; } }

    public long StartTime { get { return _startTime; } }

    public long EndTime { get { return _endTime; } set { _endTime = value; } }

    public long GroupId { get { return _groupId; } }

    /// <summary>
    /// Paused for any decoded value above zero.
    /// </summary>
    public bool IsPaused { get { return _isPaused > 0; } }

    public override bool IsEmpty()
    {
        var timeStamp = NetServerTime.inst.ServerTimestamp;
        // The window is half-open, so at exactly EndTime the activity is already empty.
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
