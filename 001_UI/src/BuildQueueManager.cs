using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The city's build queues: the normal one (builds whose job data says "queue": "free") and the
/// hired one, open until AdditionQueueEndTime ("City:hireQueue" hires more time).
/// </summary>
public class BuildQueueManager
{
    private static BuildQueueManager _instance;

    public static BuildQueueManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuildQueueManager();
            }
            return _instance;
        }
    }

    public long AdditionQueueEndTime;

    public bool IsNormalQueueFull()
    {
        return CountBuilds(true) > 0;
    }

    /// <summary>Whether the hired queue cannot take a build of that many seconds.</summary>
    public bool IsAdditionQueueFull(double buildSeconds)
    {
        long left = AdditionQueueEndTime - NetServerTime.inst.ServerTimestamp;
        return left <= 0 || left < buildSeconds || CountBuilds(false) > 0;
    }

    /// <summary>Opens the popup that offers more hired-queue time (param: the times to show).</summary>
    public void GetMoreQueueTime(BuildQueuePopup.Parameter param)
    {
        UI.UIManager.inst.OpenPopup("BuildQueuePopup", param ?? new BuildQueuePopup.Parameter());
    }

    /// <summary>Seconds the hired queue has left.</summary>
    public long GetRemainQueueTime()
    {
        return Math.Max(0, AdditionQueueEndTime - NetServerTime.inst.ServerTimestamp);
    }

    /// <summary>How many queues can take a build of that many seconds: the normal one, and the hired one while its time covers it.</summary>
    public int AllowedBuildQueue(double buildSeconds)
    {
        long left = GetRemainQueueTime();
        return left > 0 && left >= buildSeconds ? 2 : 1;
    }

    public void HireQueue(Action onHired)
    {
        MessageHub.inst.GetPortByAction("City:hireQueue").SendRequest(null, (ret, data) =>
        {
            if (!ret)
                return;
            AdditionQueueEndTime = Utils.TryParseLong(data as Hashtable, "addition_queue_end", AdditionQueueEndTime);
            if (onHired != null)
                onHired();
        }, true);
    }

    int CountBuilds(bool normalQueue)
    {
        int count = 0;
        foreach (JobEvent jobClass in new[] { JobEvent.JOB_BUILDING_CONSTRUCTION, JobEvent.JOB_BUILDING_DECONSTRUCTION })
        {
            foreach (KeyValuePair<long, JobHandle> kvp in JobManager.Instance.GetJobDictByClass(jobClass))
            {
                Hashtable data = kvp.Value.Data as Hashtable;
                bool free = data != null && data["queue"] != null && data["queue"].ToString() == "free";
                if (free == normalQueue && !kvp.Value.IsFinished())
                    count++;
            }
        }
        return count;
    }
}
