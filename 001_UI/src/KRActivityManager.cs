/*
 * Client side of the kingdom revival activity, used as a lazily created singleton. Initialize
 * subscribes to server pushes on "kingdom_revival_cmd" and Dispose removes the subscription.
 * Pushes are decoded into krData, update the paused state, and raise OnActivityClose. The request
 * methods send server calls and, on success only, raise their event and then the caller's
 * callback. Task and chest lists are filtered from config by the public GroupID and TabID fields,
 * and states come from the player's DB records, so these fields must be set before any query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxneLix.BlackFriday;
using UnityEngine;
using UI;

public class KRActivityManager
{
    public KRActivityManager() { }
   
    /// <summary>
    /// The instance is created on first access, with no locking.
    /// </summary>
    public static KRActivityManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new KRActivityManager();
            }
            return _instance;
        }
    }

    public void Initialize()
    {
        MessageHub.inst.GetPortByAction("kingdom_revival_cmd").AddEvent(OnPushActivity);
    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("kingdom_revival_cmd").RemoveEvent(OnPushActivity);
    }

    /// <summary>
    /// On a failed request, complete is not called. The response data is not read here.
    /// </summary>
    public void RequestGetData(System.Action complete)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        RequestManager.inst.SendRequest("kingdomRevival:getUserDetail", postData,
            (bool ret, object orgData) =>
            {
                if (!ret) return;
                if (complete != null) complete();
            }, true);
    }

    public void RequestClaim(long taskID, System.Action complete)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["quest_id"] = taskID;
        RequestManager.inst.SendRequest("kingdomRevival:receiveReward", postData,
            (bool ret, object orgData) =>
            {
                if (!ret) return;
                // The manager event fires before the caller's callback, so listeners update before
                // the callback's reward animation starts.
                if (OnRequestClaim != null) OnRequestClaim();
                if (complete != null) complete();
            }, true);
    }

    public void RequestClaimStage(long chestID, System.Action complete)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        // The chest is claimed within the current GroupID.
        postData["group_id"] = GroupID;
        postData["chest_id"] = chestID;
        RequestManager.inst.SendRequest("kingdomRevival:receiveStageReward", postData,
            (bool ret, object orgData) =>
            {
                if (!ret) return;
                if (OnRequestClaimStage != null) OnRequestClaimStage();
                if (complete != null) complete();
            }, true);
    }

    private void OnPushActivity(object obj)
    {
        Hashtable input = obj as Hashtable;
        if (input == null)
            return;
        // Every push is decoded before its op is read, so krData is updated whatever the op is.
        ActivityManager.Instance.krData.Decode(input);

        string op = input["op"].ToString();
        switch (op)
        {
            // "open" needs nothing beyond the decode. "pause" also raises OnActivityClose, and
            // "close" raises it without changing IsPaused. Unknown ops are ignored.
            case "open":
                break;
            case "resume":
                ActivityManager.Instance.krData.IsPaused = false;
                break;
            case "pause":
                ActivityManager.Instance.krData.IsPaused = true;
                if (OnActivityClose != null) OnActivityClose();
                break;
            case "close":
                if (OnActivityClose != null) OnActivityClose();
                break;
        }
    }

    public ActivitySevenDayGroup Group { get{ return ConfigManager.inst.DB_ActivitySevenDayGroup.GetData(GroupID); } }
    public ActivitySevenDayQuestTab Tab { get { return ConfigManager.inst.DB_ActivitySevenDayQuestTab.GetData(TabID); } }

    /// <summary>
    /// Returns the config quests whose group and tab match GroupID and TabID, ordered for display.
    /// </summary>
    public List<ActivitySevenDayQuestMain> GetTaskList()
    {
        List<ActivitySevenDayQuestMain> list = new List<ActivitySevenDayQuestMain>();
        List<ActivitySevenDayQuestMain> configList = ConfigManager.inst.DB_ActivitySevenDayQuestMain.InfoList;
        for (int i = 0; i < configList.Count; i++)
        {
            ActivitySevenDayQuestMain info = configList[i];
            if (info.groupInterId != GroupID || info.tabInterId != TabID)//group不匹配或者tab不匹配
                continue;
            list.Add(info);
        }

        // 可领取的放最前
        list.Sort((a, b) =>
        {
            // Done tasks get sort key 0 and all others 1, so they come first. Ties are broken by
            // state enum order, then by sequence. For example, a Done task with sequence 5 comes
            // before a Doing task with sequence 1. States are looked up again on each comparison.
            DB.KRTaskState stateA = GetTaskState(a.internalId);
            DB.KRTaskState stateB = GetTaskState(b.internalId);
            int faceStateA = (stateA == DB.KRTaskState.Done ? 0 : 1);
            int faceStateB = (stateB == DB.KRTaskState.Done ? 0 : 1);
            if (faceStateA != faceStateB)
                return Math.Sign(faceStateA - faceStateB);
            if (stateA != stateB)
                return Math.Sign(stateA - stateB);
            return Math.Sign(a.sequence - b.sequence);
        });

        return list;
    }

    public List<ActivitySevenDayQuestChest> GetChestList()
    {
        List<ActivitySevenDayQuestChest> list = new List<ActivitySevenDayQuestChest>();
        List<ActivitySevenDayQuestChest> configList = ConfigManager.inst.DB_ActivitySevenDayQuestChest.InfoList;
        for (int i = 0; i < configList.Count; i++)
        {
            ActivitySevenDayQuestChest info = configList[i];
            if (info.groupInterId != GroupID)//group不匹配
                continue;
            list.Add(info);
        }

        // Chests of the current group are sorted by chest_sequence, lowest first.
        list.Sort((a, b) =>
        {
            return Math.Sign(a.chest_sequence - b.chest_sequence);
        });
        return list;
    }

    public long GetCompletedTaskCount()
    {
        DB.KingdomRevolutionChestData data = DB.DBManager.inst.DB_KingdomRevolutionChest.GetMyData();
        return data.CompletedQuestAmount;
    }

    /// <summary>
    /// A chest listed in OpenedChestList is Claimed. Otherwise it is CanClaim once the completed
    /// quest count reaches quest_num_req; for example, 7 completed with a requirement of 5 gives
    /// CanClaim. In all other cases it is NotClaimed.
    /// </summary>
    public KRChestState GetChestState(long chestID)
    {
        DB.KingdomRevolutionChestData data = DB.DBManager.inst.DB_KingdomRevolutionChest.GetMyData();
        if (data.OpenedChestList.Contains(chestID))
            return KRChestState.Claimed;

        long completedCount = GetCompletedTaskCount();
        ActivitySevenDayQuestChest info = ConfigManager.inst.DB_ActivitySevenDayQuestChest.GetData(chestID);
        if (completedCount >= info.quest_num_req)
            return KRChestState.CanClaim;
        return KRChestState.NotClaimed;
    }

    public DB.KRTaskState GetTaskState(long taskID)
    {
        DB.KingdomRevolutionData data = DB.DBManager.inst.DB_KingdomRevolution.GetData(taskID);
        if (data != null)
            return data.State;
        // A task with no DB record counts as Doing.
        return DB.KRTaskState.Doing;
    }

    /// <summary>
    /// Returns true as soon as one chest of the current group is CanClaim.
    /// </summary>
    public bool CheckChestNotify()
    {
        List<ActivitySevenDayQuestChest> configList = ConfigManager.inst.DB_ActivitySevenDayQuestChest.InfoList;
        for (int i = 0; i < configList.Count; i++)
        {
            ActivitySevenDayQuestChest info = configList[i];
            if (info.groupInterId != GroupID)//group不匹配
                continue;
            KRChestState state = GetChestState(info.internalId);
            if (state == KRChestState.CanClaim)
                return true;
        }

        return false;
    }

    private static KRActivityManager _instance;
    // Public events
    public System.Action OnRequestClaim;
    public System.Action OnRequestClaimStage;
    public System.Action OnActivityClose;
    /// <summary>
    /// GroupID and TabID select the config rows used by the list, state and claim methods.
    /// </summary>
    public long GroupID;
    public long TabID;
}
