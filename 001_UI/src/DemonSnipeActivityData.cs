/*
 * Holds per-group time windows for the demon snipe activity. Decode rebuilds a dictionary that
 * maps each group key to a start and end pair. Callers then check or fetch a group's window by its
 * key string.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class DemonSnipeActivityData : ActivityBaseData
{
    public class ExtData
    {
        private long _startTime;
        private long _endTime;

        public long StartTime { get { return _startTime; } }

        public long EndTime { get { return _endTime; } }

        public bool IsEmpty()
        {
            var timeStamp = NetServerTime.inst.ServerTimestamp;
            // The window is half-open: with start 100 and end 200 the group is active from 100
            // through 199 and empty from 200.
            return timeStamp < StartTime || timeStamp >= EndTime;
        }

        public void Decode(Hashtable source)
        {
            if (source == null)
            {
                return;
            }

            DatabaseTools.UpdateData(source, "start_time", ref _startTime);
            DatabaseTools.UpdateData(source, "end_time", ref _endTime);
        }
    }

    private Dictionary<string, ExtData> _extDataDict = new Dictionary<string, ExtData>();

    public Dictionary<string, ExtData> ExtDataDict
    {
        get
        {
            return _extDataDict;
        }
    }

    public bool IsEmptyByGroup(string group)
    {
        // A null, empty or unknown group counts as empty instead of throwing.
        if (string.IsNullOrEmpty(group) || !_extDataDict.ContainsKey(group))
        {
            return true;
        }

        return _extDataDict[group].IsEmpty();
    }

    public override bool IsEmpty()
    {
        // Empty only when no group was decoded, even if every decoded group's window has passed.
        return ExtDataDict.Count == 0;
    }

    public ExtData GetExtDataByGroupStr(string group)
    {
        return (string.IsNullOrEmpty(group) || !_extDataDict.ContainsKey(group)) ? null : _extDataDict[group];
    }

    public override void Decode(Hashtable source)
    {
        if (source == null)
        {
            return;
        }

        // The dictionary is cleared first, so groups missing from a new payload disappear. A value
        // that is not a Hashtable still gets an entry with both times at zero, and that entry
        // always reads as empty.
        _extDataDict.Clear();
        foreach (var key in source.Keys)
        {
            var extData = new ExtData();
            extData.Decode(source[key] as Hashtable);
            // Keys are compared by their string form; if two keys print the same, only the first
            // one enumerated is kept.
            if (!_extDataDict.ContainsKey(key.ToString()))
            {
                _extDataDict.Add(key.ToString(), extData);
            }
        }
    }
}
