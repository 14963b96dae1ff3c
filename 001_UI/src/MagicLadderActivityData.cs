/*
 * Holds the magic ladder season schedule and the player's season summary. Decode reads the show,
 * start and end times, match interval and status from a nested conf table. It reads the not-joined
 * flag and the last season cup count from the top level.
 */
using System.Collections;
using DB;
using UnityEngine;

// 魔法阶梯活动数据
public class MagicLadderActivityData : ActivityBaseData
{
    private long _showTime = 0;                                      // 活动展示时间
    private long _startTime = 0;                                     // 活动开始时间
    private long _endTime = 0;                                       // 活动结束时间
    private long _interval = 0;                                      // 比赛间隔
    private int _status;                                             // 比赛状态
    private long _lastCupCount = 0;                                  // 上赛季奖杯数量
    private bool _notJoinedSeason;                                   // 未参与赛季

    public override ActivityType Type { get { return ActivityType.MagicLadder; } }

    /// <summary>
    /// -----拿数据-----
    /// </summary>
    public long ShowTime { get { return _showTime; } }
    public long StartTime { get { return _startTime; } }
    public long EndTime { get { return _endTime; } }
    public long Interval { get { return _interval; } }
    public int Status   { get { return _status; } }
    public long LastCupCount { get { return _lastCupCount; } }
    public bool NotJoinedSeason { get { return _notJoinedSeason; } }

    public override bool IsEmpty()
    {
        var timeStamp = NetServerTime.inst.ServerTimestamp;
        // Visible from show time through end time inclusive: with show time 100 and end time 200,
        // it is not empty at 200 but empty at 201 or at 99.
        return timeStamp < _showTime || timeStamp > _endTime;
    }

    /// <summary>
    /// Resets the times and cup count and marks the season as not joined; interval and status keep
    /// their values.
    /// </summary>
    private void ClearData()
    {
        _showTime = 0;
        _startTime = 0;
        _endTime = 0;
        _lastCupCount = 0;
        _notJoinedSeason = true;
    }

    public override void Decode(Hashtable source)
    {
        // The base decode runs before the null check, and a null payload then clears this data.
        base.Decode(source);
        if (source == null)
        {
            ClearData();
            return;
        }

        // Each value is read only when its key exists and is non-null, so keys missing from the
        // payload keep their previous values.
        if (source.ContainsKey("conf") && source["conf"] != null)
        {
            Hashtable configInfo = source["conf"] as Hashtable;
            if (configInfo != null)
            {
                if (configInfo.ContainsKey("show_time") && configInfo["show_time"] != null)
                {
                    _showTime = Utils.TryParseLong(configInfo, "show_time", 0);
                }

                if (configInfo.ContainsKey("start_time") && configInfo["start_time"] != null)
                {
                    _startTime = Utils.TryParseLong(configInfo, "start_time", 0);
                }

                if (configInfo.ContainsKey("end_time") && configInfo["end_time"] != null)
                {
                    _endTime = Utils.TryParseLong(configInfo, "end_time", 0);
                }

                if (configInfo.ContainsKey("interval") && configInfo["interval"] != null)
                {
                    _interval = Utils.TryParseLong(configInfo, "interval", 0);
                }

                if (configInfo.ContainsKey("status") && configInfo["status"] != null)
                {
                    // The parsed long is narrowed to int for the status.
                    _status = (int)Utils.TryParseLong(configInfo, "status", 0);
                }
            }
        }


        if (source.ContainsKey("not_joined") && source["not_joined"] != null)
        {
			// The same presence rule applies: without a not_joined key the flag keeps its value,
			// which is true after ClearData.
			DatabaseTools.UpdateData(source, "not_joined", ref _notJoinedSeason);
        }

        if (source.ContainsKey("last_score") && source["last_score"] != null)
        {
            _lastCupCount = Utils.TryParseLong(source, "last_score", 0);
        }

    }
}
