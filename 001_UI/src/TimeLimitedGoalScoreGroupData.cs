/*
 * Turns a group's score sub-items into display entries and answers which entry holds the highest
 * score. CreateData sorts the sub-items by Priority and asks the TimeLimitedGoalScoreTargetData
 * factory for one target per item, using the group type read from config. It caches each target's
 * UIData in _result. GetMaxScore, IsMaxScore and IsGroupMaxScore fill that cache on first use and
 * then scan it. When Utils.isDebugTest is set, CreateData returns the list built by CreateFakeData
 * instead, so CreateFakeData must run first for any entries to exist in that mode.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class TimeLimitedGoalScoreGroupData
{
    /// <summary>
    /// Fake entries, filled only by CreateFakeData and returned only while Utils.isDebugTest is
    /// set.
    /// </summary>
    List<TimeLimitedGoalUIData> _list;
    protected List<TimeLimitGoalScoreInfo> _subItems;
    /// <summary>
    /// Cached display entries. Once set, CreateData returns this list without rebuilding, so later
    /// changes to the sub-items are not picked up.
    /// </summary>
    List<TimeLimitedGoalUIData> _result;

    public TimeLimitedGoalScoreGroupData()
    {

    }

    /// <summary>
    /// The list reference is kept rather than copied, so the Priority sort in CreateData reorders
    /// the caller's list as well.
    /// </summary>
    public TimeLimitedGoalScoreGroupData(List<TimeLimitGoalScoreInfo> subItems)
    {
        _subItems = subItems;
    }

    public long Type
    {
        get;
        set;
    }

    public string Title
    {
        get;
        set;
    }

    public long GetMaxScore()
    {
        if (_result == null)
        {
            _result = CreateData();
        }
        // Starting at long.MinValue means an empty result list, or a null one, yields
        // long.MinValue rather than 0.
        long tempScore = long.MinValue;

        if (_result != null)
        {
            for (int i = 0; i < _result.Count; i++)
            {
                TimeLimitedGoalUIData tempTimeData = _result[i];
                if (tempScore <= tempTimeData.Score)
                {
                    tempScore = tempTimeData.Score;
                }
            }
        }
        return tempScore;
    }

    public void CreateFakeData()
    {
        _list = new List<TimeLimitedGoalUIData>();
        Title = "CreateFakeDataTitle";
        for (int i = 0; i < 5; i++)
        {
            TimeLimitedGoalUIData data = new TimeLimitedGoalUIData();
            data.Name = "ItemName";
            data.Quality = i + 1;
            data.Score = 100;
            data.DataId = TimeLimitedGoalPayload.Instance.GetFakeId();
            _list.Add(data);
        }
    }

    public List<TimeLimitedGoalUIData> GetData()
    {
        List<TimeLimitedGoalUIData> data = CreateData();
        return data;
    }

    protected List<TimeLimitedGoalUIData> CreateData()
    {
        if (Utils.isDebugTest)
        {
            return _list;
        }

        if (_result == null)
        {
            _result = new List<TimeLimitedGoalUIData>();
            // The group config supplies the type string that picks the target subclass. If no
            // config is found, the type stays empty and every item gets the base target class.
            TimeLimitGoalGroupInfo info = ConfigManager.inst.DB_TimeLimitGoalGroup.GetData(TimeLimitedGoalPayload.Instance.ConfigId);
            string type = string.Empty;
            if (info != null)
            {
                type = info.Type;
            }

            // Ascending Priority: sub-items with priorities 3, 1, 2 produce entries in the order
            // 1, 2, 3.
            _subItems.Sort((TimeLimitGoalScoreInfo a, TimeLimitGoalScoreInfo b) =>
            {
                return SortScoreItem(a, b);
            });

            for (int i = 0; i < _subItems.Count; i++)
            {
                TimeLimitedGoalScoreTargetData targetData = TimeLimitedGoalScoreTargetData.Create(type, _subItems[i].internalId);
                _result.Add(targetData.UIData);
            }
        }
        return _result;
    }

    public bool IsMaxScore(long id)
    {
        if (_result == null)
        {
            _result = CreateData();
        }
        if (_result != null)
        {
            long tempScore = long.MinValue;
            TimeLimitedGoalUIData tempData = null;
            // Because the comparison is <=, ties go to the last entry. With scores 100, 200, 200,
            // only the third entry's DataId counts as the maximum.
            for (int i = 0; i < _result.Count; i++)
            {
                TimeLimitedGoalUIData tempTimeData = _result[i];
                if (tempScore <= tempTimeData.Score)
                {
                    tempScore = tempTimeData.Score;
                    tempData = tempTimeData;
                }
            }
            if (tempData != null)
            {
                return tempData.DataId == id;
            }
        }
        return false;
    }

    public bool IsGroupMaxScore(long score)
    {
        if (_result == null)
        {
            _result = CreateData();
        }
        if (_result != null)
        {
            long tempScore = long.MinValue;
            TimeLimitedGoalUIData tempData = null;
            for (int i = 0; i < _result.Count; i++)
            {
                TimeLimitedGoalUIData tempTimeData = _result[i];
                if (tempScore <= tempTimeData.Score)
                {
                    tempScore = tempTimeData.Score;
                    tempData = tempTimeData;
                }
            }
            if (tempData != null)
            {
                // True whenever the given score equals the highest score, whichever entry holds
                // it. An empty list gives false.
                if (tempData.Score == score)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Orders sub-items by ascending Priority for the sort in CreateData.
    /// </summary>
    private int SortScoreItem(TimeLimitGoalScoreInfo a, TimeLimitGoalScoreInfo b)
    {
        return a.Priority.CompareTo(b.Priority);
    }

    /// <summary>
    /// Orders entries by ascending Quality. It is virtual, so derived groups can supply another
    /// order.
    /// </summary>
    protected virtual int SortItem(TimeLimitedGoalUIData a, TimeLimitedGoalUIData b)
    {
        return a.Quality.CompareTo(b.Quality);
    }
}
