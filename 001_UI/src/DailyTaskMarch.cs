/*
 * Drives the march rows of the daily task panel. SetData fills rows with the jobs that
 * DailyTaskManager.CanDisplay accepts, sorted by MarchID, then marks the remaining slots idle and
 * the row after them None. It runs again whenever a job is created or removed. Frame and
 * three-second ticks are forwarded to the rows, and the frame tick also hides surplus idle rows.
 * Init and Dispose attach and detach the same four handlers, so they must be called in pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UI;

public class DailyTaskMarch : MonoBehaviour
{
    /// <summary>
    /// Indexed by slot. SetData addresses rows 0 to 4 directly, so the array needs at least five
    /// rows.
    /// </summary>
    public DailyTaskMarchItem[] marchItems;

    public void Init()
    {
        Oscillator.Instance.updateEvent += OnUpdate;
        Oscillator.Instance.threeSecondEvent += OnThreeUpdate;
        JobManager.Instance.OnJobCreated += OnJobCreated;
        JobManager.Instance.OnJobRemoveEnd += OnJobRemove;
        SetData();
    }

    public void Dispose()
    {
        Oscillator.Instance.updateEvent -= OnUpdate;
        Oscillator.Instance.threeSecondEvent -= OnThreeUpdate;
        JobManager.Instance.OnJobCreated -= OnJobCreated;
        JobManager.Instance.OnJobRemoveEnd -= OnJobRemove;
    }

    private void OnJobCreated(long jobId)
    {
        SetData();
    }

    private void OnJobRemove(long jobId)
    {
        SetData();
    }

    private void OnThreeUpdate(int serverTime)
    {
        for (int i = 0; i < marchItems.Length; i++)
        {
            // Mass, dismantle and march rows update only while active. Because the last || sits
            // outside the &&, gather rows update even when inactive.
            if (marchItems[i].gameObject.activeSelf && (marchItems[i].CurState == MarchStateEnum.MASS || marchItems[i].CurState == MarchStateEnum.DISMANTLE || marchItems[i].CurState == MarchStateEnum.MARCH) || marchItems[i].CurState == MarchStateEnum.GATHER)
            {
                marchItems[i].OnThreeUpdate();
            }
        }
    }

    private void OnUpdate(double dt)
    {
        // Only the first idle row stays visible and later idle rows are hidden. Once an idle row
        // has been seen, rows whose state is 0 are hidden too.
        int idleIndex = 0;
        for (int i = 0; i < marchItems.Length; i++)
        {
            if (marchItems[i].gameObject.activeSelf && marchItems[i].CurState != 0)
            {
                marchItems[i].OnUpdate(NetServerTime.inst.ServerTimestamp);
            }

            if (marchItems[i].CurState == MarchStateEnum.IDLE)
            {
                idleIndex++;
                if (idleIndex > 1)
                {
                    NGUITools.SetActive(marchItems[i].gameObject, false);
                }
            }

            if (marchItems[i].CurState == 0 && idleIndex > 0)
            {
                NGUITools.SetActive(marchItems[i].gameObject, false);
            }
        }
    }

    private void SetData()
    {
        int number = PlayerData.inst.playerCityData.marchSlot;

        // Hides rows with an index above the slot count. For example, 3 slots hide row 4, rows 0
        // to 2 hold marches or idle, and row 3 gets None.
        for (int i = 0; i < 5; i++)
        {
            if (i > number)
            {
                marchItems[i].gameObject.SetActive(false);
            }
        }

        int marchIndex = 0;
        Dictionary<long, JobHandle> jobDict = JobManager.Instance.GetJobDict();
        List<JobHandle> sortList = jobDict.Values.ToList();
        // Sorts by MarchID in ascending order, so rows keep a stable order between refreshes.
        sortList.Sort(jobSort);
        for (int i = 0; i < sortList.Count; ++i)
        {
            JobHandle job = sortList[i];
            if (DailyTaskManager.Instance.CanDisplay(job) && job != null)
            {
                marchItems[marchIndex].SetData(job, marchIndex, DailyTaskMarchItem.GetTimerDescription(job));
                ++marchIndex;
            }
        }
        for (int i = marchIndex; i < number; i++)
        {
            marchItems[i].SetData(null, i, MarchStateEnum.IDLE);
        }
        //已有账号如果购买了额外行军队列要在此处显示出来。
        if (number < 5)
        {
            // Only runs below five slots, because index 5 would be past the fixed rows.
            marchItems[number].SetData(null, number, MarchStateEnum.None);
        }
    }

    /// <summary>
    /// 行军列表排序
    /// </summary>
    private int jobSort(JobHandle first, JobHandle second)
    {
        // A null handle compares equal to anything, so it does not move relative to the others.
        if (first == null || second == null)
        {
            return 0;
        }

        if (first.MarchID > second.MarchID)
        {
            return 1;
        }
        else if (first.MarchID < second.MarchID)
        {
            return -1;
        }

        return 0;
    }
}
