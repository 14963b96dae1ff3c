using System;
using System.Collections;
using DB;

/// <summary>
/// One timed job the server runs for the player (a build, a research, a march...): its id, class,
/// start and end time (server seconds) and the job's own data. Made by JobManager from the job
/// records of the server's replies.
/// </summary>
public class JobHandle
{
    private long _jobId;
    private JobEvent _jobEvent = JobEvent.JOB_UNKNOWN;
    private long _startTime;
    private long _endTime;

    public long ServerJobID;
    public object Data;

    public long RallyID
    {
        get { return DataLong("rally_id"); }
    }

    public long MarchID
    {
        get { return DataLong("marchId"); }
    }

    public JobHandle(long jobId, JobEvent jobEvent, long startTime, long endTime, object data)
    {
        _jobId = jobId;
        ServerJobID = jobId;
        _jobEvent = jobEvent;
        _startTime = startTime;
        _endTime = endTime;
        Data = data;
    }

    /// <summary>Sets the job from a server record: job_id, class, start_time, end_time, data.</summary>
    public void Decode(Hashtable record)
    {
        DatabaseTools.UpdateData(record, "job_id", ref _jobId);
        DatabaseTools.UpdateData(record, "job_id", ref ServerJobID);
        DatabaseTools.UpdateData(record, "start_time", ref _startTime);
        DatabaseTools.UpdateData(record, "end_time", ref _endTime);
        if (record.ContainsKey("class") && record["class"] != null)
        {
            JobEvent jobEvent;
            if (Enum.TryParse(record["class"].ToString(), true, out jobEvent))
                _jobEvent = jobEvent;
        }
        if (record.ContainsKey("data"))
            Data = record["data"];
    }

    private long DataLong(string key)
    {
        long value = 0;
        Hashtable data = Data as Hashtable;
        if (data != null)
            DatabaseTools.UpdateData(data, key, ref value);
        return value;
    }

    public static implicit operator bool(JobHandle job)
    {
        return job != null;
    }

    public long GetJobID()
    {
        return _jobId;
    }

    public JobEvent GetJobEvent()
    {
        return _jobEvent;
    }

    public long StartTime()
    {
        return _startTime;
    }

    public long EndTime()
    {
        return _endTime;
    }

    public long Duration()
    {
        return _endTime - _startTime;
    }

    /// <summary>Seconds left until the job ends; negative once it is over.</summary>
    public long LeftTime()
    {
        return _endTime - NetServerTime.inst.ServerTimestamp;
    }

    public long LeftTimeInMillisecond()
    {
        return (long)((_endTime - NetServerTime.inst.UpdateTime) * 1000);
    }

    public bool IsFinished()
    {
        return LeftTime() <= 0;
    }
}
