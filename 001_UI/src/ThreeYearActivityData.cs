/*
 * Not derived from ActivityBaseData; reads start and end time from a nested schedule table and
 * compares them with server time.
 */
using System.Collections;
using DB;

public class ThreeYearActivityData
{
    private long _startTime = 0;
    private long _endTime = 0;

    public ThreeYearActivityData()
    {

    }

    public void Decode(Hashtable source)
    {
        if (source == null)
        {
            return;
        }
        if (source.ContainsKey("schedule"))
        {
            var data = source["schedule"] as Hashtable;
            if (data != null)
            {
                DatabaseTools.UpdateData(data, "start_time", ref _startTime);
                DatabaseTools.UpdateData(data, "end_time", ref _endTime);
            }
        }
    }

    public long StartTime { get { return _startTime; } }
    public long EndTime { get { return _endTime; } }
    /// <summary>
    /// Goes negative once the end has passed: 30 seconds after the end it returns -30.
    /// </summary>
    public long LeftTime { get { return (_endTime - NetServerTime.inst.ServerTimestamp); } }

    public bool IsActivityOn {
        get
        {
            var curTime = NetServerTime.inst.ServerTimestamp;
            // Inclusive at both ends, so the exact end second still counts as on.
            return curTime >= _startTime && curTime <= _endTime;
        }
    }
}
