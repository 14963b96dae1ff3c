using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// Keeps the player's running jobs (builds, research, training, marches...) by id, from the job
/// records of the server's replies (Decode), and tells listeners when a job is created, updated or
/// removed. A job stays, finished or not, until the server's data drops it.
/// </summary>
public class JobManager
{
    private static JobManager _instance;

    public static JobManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new JobManager();
            return _instance;
        }
    }

    public event Action<long> OnJobCreated;
    public event Action<long> OnJobUpdated;
    public event Action<long> OnJobRemove;
    public event Action<long> OnJobRemoveEnd;
    public event Action<long, int> OnResponseSpeedUpByGold;

    private readonly Dictionary<long, JobHandle> _jobs = new Dictionary<long, JobHandle>();

    /// <summary>
    /// Takes the server's job records: a list of records or one record (job_id, class,
    /// start_time, end_time, data). A record with "removed" true drops its job.
    /// </summary>
    public void Decode(object data)
    {
        ArrayList list = data as ArrayList;
        if (list == null)
        {
            Hashtable one = data as Hashtable;
            if (one == null)
                return;
            list = one.ContainsKey("job_id") ? new ArrayList { one } : new ArrayList(one.Values);
        }
        foreach (object item in list)
        {
            Hashtable record = item as Hashtable;
            if (record == null || !record.ContainsKey("job_id"))
                continue;
            long jobId = 0;
            DatabaseTools.UpdateData(record, "job_id", ref jobId);
            if (record.ContainsKey("removed") && record["removed"] is bool && (bool)record["removed"])
            {
                RemoveJob(jobId);
                continue;
            }
            JobHandle job;
            if (_jobs.TryGetValue(jobId, out job))
            {
                job.Decode(record);
                KeepMarchData(job);
                if (OnJobUpdated != null)
                    OnJobUpdated(jobId);
            }
            else
            {
                job = new JobHandle(jobId, JobEvent.JOB_UNKNOWN, 0, 0, null);
                job.Decode(record);
                KeepMarchData(job);
                _jobs[jobId] = job;
                if (OnJobCreated != null)
                    OnJobCreated(jobId);
            }
        }
    }

    /// <summary>
    /// A march job's data ("march_id") also keeps the march's id and record ("marchId", "marchData"
    /// from the march table), which the timers and the daily task rows read.
    /// </summary>
    private static void KeepMarchData(JobHandle job)
    {
        Hashtable data = job.Data as Hashtable;
        if (data == null || !data.ContainsKey("march_id"))
            return;
        long marchId = Utils.TryParseLong(data, "march_id");
        data["marchId"] = marchId;
        data["marchData"] = DBManager.inst.DB_March.Get(marchId);
    }

    /// <summary>Forgets every job (a new login brings them all again).</summary>
    public void Clear()
    {
        _jobs.Clear();
    }

    /// <summary>OnJobRemove runs while GetJob still gives the job (its listeners read it); OnJobRemoveEnd after it is gone.</summary>
    public void RemoveJob(long jobId)
    {
        if (!_jobs.ContainsKey(jobId))
            return;
        if (OnJobRemove != null)
            OnJobRemove(jobId);
        _jobs.Remove(jobId);
        if (OnJobRemoveEnd != null)
            OnJobRemoveEnd(jobId);
    }

    public JobHandle GetJob(long jobId)
    {
        JobHandle job;
        _jobs.TryGetValue(jobId, out job);
        return job;
    }

    public JobHandle GetUnfinishedJob(long jobId)
    {
        JobHandle job = GetJob(jobId);
        return job != null && !job.IsFinished() ? job : null;
    }

    public Dictionary<long, JobHandle> GetJobDict()
    {
        return new Dictionary<long, JobHandle>(_jobs);
    }

    public Dictionary<long, JobHandle> GetJobDictByClass(JobEvent jobEvent)
    {
        Dictionary<long, JobHandle> result = new Dictionary<long, JobHandle>();
        foreach (KeyValuePair<long, JobHandle> pair in _jobs)
        {
            if (pair.Value.GetJobEvent() == jobEvent)
                result.Add(pair.Key, pair.Value);
        }
        return result;
    }

    public JobHandle GetSingleJobByClass(JobEvent jobEvent)
    {
        foreach (JobHandle job in _jobs.Values)
        {
            if (job.GetJobEvent() == jobEvent)
                return job;
        }
        return null;
    }

    /// <summary>Finishes a job at once for gold; the reply's job records come through Decode.</summary>
    public void SendRequestSpeedUpByGold(long jobId, int gold)
    {
        Hashtable param = new Hashtable();
        param.Add("job_id", jobId);
        param.Add("gold", gold);
        RequestManager.inst.SendRequest("City:speedUpByGold", param, (bool ret, object data) =>
        {
            if (ret && OnResponseSpeedUpByGold != null)
                OnResponseSpeedUpByGold(jobId, gold);
        }, true);
    }
}
