using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Super login (daily sign-in calendar) groups as the server reports them: when each group
/// started and ended and the reward state of each day; claims a day's reward.
/// </summary>
public class SuperLoginPayload
{
    public enum DailyRewardState
    {
        CANT_GET,
        CAN_GET,
        HAS_GOT,
        EXPIRED,
        NOT_CLAIMED,
    }

    public const string THREE_YEAR_GROUP = "super_log_in_anniversary_3";

    class GroupData
    {
        public long startTime;
        public long endTime;
        public Dictionary<int, DailyRewardState> days = new Dictionary<int, DailyRewardState>();
    }

    private static SuperLoginPayload _instance;

    public static SuperLoginPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SuperLoginPayload();
            }
            return _instance;
        }
    }

    private Dictionary<string, GroupData> _groups = new Dictionary<string, GroupData>();

    public Action OnDataChanged;

    /// <summary>
    /// The group the open calendar shows and claims in.
    /// </summary>
    public string AnniversaryGroupType = THREE_YEAR_GROUP;

    public void Initialize()
    {
        RequestManager.inst.SendLoader("superLogin:getInfo", Utils.Hash(), OnDataCallback, false, false);
    }

    private void OnDataCallback(bool ret, object payload)
    {
        if (ret)
        {
            Decode(payload);
        }
    }

    /// <summary>
    /// payload: { "&lt;group id&gt;": { "start_time", "end_time", "days": { "&lt;day&gt;": "can_get" | "has_got" |
    /// "expired" | "not_claimed" | "cant_get" } } }; a group sent again replaces the one held.
    /// </summary>
    public void Decode(object payload)
    {
        Hashtable ht = payload as Hashtable;
        if (ht == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in ht)
        {
            Hashtable groupHt = entry.Value as Hashtable;
            if (groupHt == null)
            {
                continue;
            }
            GroupData group = new GroupData();
            DB.DatabaseTools.UpdateData(groupHt, "start_time", ref group.startTime);
            DB.DatabaseTools.UpdateData(groupHt, "end_time", ref group.endTime);
            Hashtable days = groupHt["days"] as Hashtable;
            if (days != null)
            {
                foreach (DictionaryEntry day in days)
                {
                    int dayNum;
                    DailyRewardState state;
                    if (int.TryParse(day.Key.ToString(), out dayNum) && day.Value != null
                        && Enum.TryParse(day.Value.ToString(), true, out state))
                    {
                        group.days[dayNum] = state;
                    }
                }
            }
            _groups[entry.Key.ToString()] = group;
        }
        if (OnDataChanged != null)
        {
            OnDataChanged();
        }
    }

    private GroupData GetGroup(string groupId)
    {
        GroupData group = null;
        if (groupId != null)
        {
            _groups.TryGetValue(groupId, out group);
        }
        return group;
    }

    /// <summary>
    /// A day the server has not reported can't be got yet.
    /// </summary>
    public DailyRewardState GetRewardState(string groupId, int day)
    {
        GroupData group = GetGroup(groupId);
        DailyRewardState state;
        if (group != null && group.days.TryGetValue(day, out state))
        {
            return state;
        }
        return DailyRewardState.CANT_GET;
    }

    public long StartTime
    {
        get
        {
            GroupData group = GetGroup(AnniversaryGroupType);
            return group != null ? group.startTime : 0;
        }
    }

    /// <summary>
    /// The day of the third-anniversary calendar today falls on, 1 on its start day; 0 before it
    /// starts or without it.
    /// </summary>
    public int Current3AnniDay
    {
        get
        {
            GroupData group = GetGroup(THREE_YEAR_GROUP);
            long now = NetServerTime.inst.ServerTimestamp;
            if (group == null || now < group.startTime)
            {
                return 0;
            }
            return (int)((now - group.startTime) / 86400) + 1;
        }
    }

    public bool IsThreeYearSuperLoginOn
    {
        get
        {
            GroupData group = GetGroup(THREE_YEAR_GROUP);
            long now = NetServerTime.inst.ServerTimestamp;
            return group != null && now >= group.startTime && now < group.endTime;
        }
    }

    /// <summary>
    /// Whether a day of the group can be claimed now.
    /// </summary>
    public bool CanClaimRewardToday(string groupId)
    {
        GroupData group = GetGroup(groupId);
        return group != null && group.days.ContainsValue(DailyRewardState.CAN_GET);
    }

    /// <summary>
    /// Claims the day's reward; the reply carries the group's new states (and the items in its data).
    /// </summary>
    public void ReceiveDailyReward(int day, string groupId, Action<bool, object> callback)
    {
        RequestManager.inst.SendRequest("superLogin:receiveDailyReward", Utils.Hash("group_id", groupId, "day", day), (ret, payload) =>
        {
            if (ret)
            {
                Decode(payload);
            }
            if (callback != null)
            {
                callback(ret, payload);
            }
        }, true);
    }
}
