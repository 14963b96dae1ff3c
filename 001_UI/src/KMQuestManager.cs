/*
 * Singleton client for the kingdom activity's server traffic. Initialize registers four push
 * handlers on MessageHub, and Dispose removes the same four. The request methods send through
 * RequestManager or MessageHub and parse each reply into the shared KMShowData, the release
 * counters or the rank lists. They then raise the matching System.Action so open views can
 * refresh. Listeners read state back through ShowData and the release properties, so each parse
 * step runs before its event fires.
 */
using System.Collections;
using System.Collections.Generic;
using DB;


public class KMQuestManager
{
    private static KMQuestManager _instance;
    public List<long> KingdomBuff = new List<long>();
    public Dictionary<long, long> UserReward = new Dictionary<long, long>();
    public List<Rank> KingdomRanks = new List<Rank>();

    /// <summary>
    /// Events are plain delegate fields, and each invocation checks for null first. Subscribers
    /// must remove themselves, as KMForecastDialog does in OnHide.
    /// </summary>
    public System.Action<Hashtable> OnRequestGetData;
    public System.Action<List<Rank>> OnResponseGetGroupKingdomRank;
    public System.Action<bool> OnRequestAccept;
    public System.Action OnRequestAbort;
    public System.Action<Hashtable> OnRequestSubmit;
    public System.Action OnRequestBuyTimes;
    public System.Action<List<PersonRankData>> OnResponsePersonRankData;
    public System.Action OnResponseGetRecord;
    /// <summary>
    /// This is the push action value that triggers OnPushCloseActivity; other actions on the
    /// command port are ignored.
    /// </summary>
    private const string ACTION_CLOSE_ACTIVITY = "close_activity";
    public System.Action OnPushCloseActivity;
    public System.Action<long> OnQuestReleaseSuccessed;
    public System.Action OnShowDataUpdated;
    /// <summary>
    /// 任务发布为多个任务使用
    /// </summary>
    public const string RELEASE_TASK_IMAGE_PATH = "Texture/kingdomEvent/kd_activity_randomtask";

    #region 成员变量
    /// <summary>
    /// This single instance is shared with every view through ShowData. Both the getShowData push
    /// and RequestGetQuestData decode into it.
    /// </summary>
    private KMShowData _showData = new KMShowData();
    private long _questReleaseAvailableTimes;//剩余可发布任务次数
    private long _questReleaseCooldownTime;//剩余cd时间
    private long _questReleaseScore;//当前积分值
    /// <summary>
    /// Group id from the release info. ParseReleaseData uses it to look up the group's maximum
    /// score.
    /// </summary>
    private long _questGroupId;
    private bool _authority;//true:玩家可点击发布任务
    #endregion 成员变量

    /// <summary>
    /// The instance is created lazily on first access and is never reset here.
    /// </summary>
    public static KMQuestManager Instance {
        get {
            if (_instance == null) {
                _instance = new KMQuestManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Must run before pushes can update ShowData. Dispose undoes it with the same handler
    /// references.
    /// </summary>
    public void Initialize() {
        MessageHub.inst.GetPortByAction("kingdom_quest_cmd").AddEvent(OnPushAction);
        MessageHub.inst.GetPortByAction("kingdom_quest_update").AddEvent(OnPushUpdate);
        MessageHub.inst.GetPortByAction("kingdomQuest:getShowData").AddEvent(OnShowDataUpdate);
        MessageHub.inst.GetPortByAction("kingdomQuest:releaseQuests").AddEvent(OnQuestReleaseSuccess);
    }

    public void Dispose() {
        MessageHub.inst.GetPortByAction("kingdom_quest_cmd").RemoveEvent(OnPushAction);
        MessageHub.inst.GetPortByAction("kingdom_quest_update").RemoveEvent(OnPushUpdate);
        MessageHub.inst.GetPortByAction("kingdomQuest:getShowData").RemoveEvent(OnShowDataUpdate);
        MessageHub.inst.GetPortByAction("kingdomQuest:releaseQuests").RemoveEvent(OnQuestReleaseSuccess);
    }

    #region 请求相关
    public void RequestGetQuestData(long uid) {
        Hashtable postData = new Hashtable();
        postData["uid"] = uid;
        RequestManager.inst.SendRequest("kingdomQuest:getQuestData", postData, (bool ret, object obj) => {
            // On success the reply is parsed into ShowData and the release info first, so
            // OnRequestGetData listeners see updated state along with the raw table. A failed
            // request raises nothing.
            if (ret) { 
                Hashtable orgData = obj as Hashtable;
                ParseGetData(orgData);
                if (null != OnRequestGetData) { OnRequestGetData(orgData); }
            }
        }, true);
    }

    public void RequestGetGroupKingdomRank() {
        RequestManager.inst.SendRequest("kingdomQuest:getGroupKingdomRank", null, (bool ret, object obj) => {
            // The ranking is parsed only when a listener is set, so KingdomRanks is not refreshed
            // if nobody subscribes.
            if (ret && OnResponseGetGroupKingdomRank != null) {
                ParseGroupKingdomData(obj as ArrayList);
                OnResponseGetGroupKingdomRank(KingdomRanks);
            }
        }, true);
    }

    public void RequestAccept(long slotID, long questID, long rewardID, System.Action callback = null) {
        Hashtable postData = new Hashtable();
        postData["slot"] = slotID;
        postData["quest_id"] = questID;
        postData["reward_id"] = rewardID;

        RequestManager.inst.SendRequest("kingdomQuest:accept", postData, (bool ret, object obj) => {
            if (ret) {
                Hashtable data = obj as Hashtable;
                bool success = false;
                // success defaults to false when the reply lacks the key. OnRequestAccept fires
                // before the caller's callback, and neither fires on a failed request.
                DB.DatabaseTools.UpdateData(data, "success", ref success);
                if (null != OnRequestAccept) { OnRequestAccept(success); }
                if (null != callback) { callback(); }
            }

        }, true);
    }

    public void RequestAbort() {
        RequestManager.inst.SendRequest("kingdomQuest:abort", null, (bool ret, object obj) => {
            // The abort and buy-times replies pass no data to listeners; the events only signal
            // success.
            if (ret && OnRequestAbort != null) {
                OnRequestAbort();
            }
        }, true);
    }

    public void RequestSubmit(System.Action<Hashtable> callback) {
        RequestManager.inst.SendRequest("kingdomQuest:submit", null, (bool ret, object obj) => {
            if (ret) {
                Hashtable data = obj as Hashtable;
                // KingdomScore in ShowData is refreshed from the reply before the callback and the
                // event run, so both see the new score.
                DB.DatabaseTools.UpdateData(data, "kingdom_score", ref _showData.KingdomScore);
                if (callback != null) {
                    callback(data);
                }
                if (OnRequestSubmit != null) {
                    OnRequestSubmit(data);
                }
            }
        }, true);
    }

    public void RequestBuyTimes() {
        RequestManager.inst.SendRequest("kingdomQuest:buyTimes", null, (bool ret, object obj) => {
            if (ret && OnRequestBuyTimes != null) {
                OnRequestBuyTimes();
            }
        }, true);
    }

    public void RequestGetAllianceUserRank() {
        Hashtable postData = new Hashtable();
        // The three rank requests share one pattern. Each reply list is parsed by
        // ParsePersonRankData with the matching type and passed to OnResponsePersonRankData. One
        // listener therefore receives all three kinds and tells them apart by PersonRankData.type.
        MessageHub.inst.GetPortByAction("kingdomQuest:getAllianceUserRank")
            .SendRequest(postData, (ret, data) => {
                if (ret && OnResponsePersonRankData != null) {
                    OnResponsePersonRankData(ParsePersonRankData(PersonRankData.Type.AllianceUserRank, data));
                }
            }, true);
    }

    public void RequestGetKingdomUserRank() {
        Hashtable postData = new Hashtable();
        MessageHub.inst.GetPortByAction("kingdomQuest:getKingdomUserRank")
            .SendRequest(postData, (ret, data) => {
                if (ret && OnResponsePersonRankData != null) {
                    OnResponsePersonRankData(ParsePersonRankData(PersonRankData.Type.KingdomUserRank, data));
                }
            }, true);
    }

    public void RequestGetKingdomAllianceRank() {
        Hashtable postData = new Hashtable();
        MessageHub.inst.GetPortByAction("kingdomQuest:getKingdomAllianceRank")
            .SendRequest(postData, (ret, data) => {
                if (ret && OnResponsePersonRankData != null) {
                    OnResponsePersonRankData(ParsePersonRankData(PersonRankData.Type.KingdomAllianceRank, data));
                }
            }, true);
    }
    
    public void RequestKingdomQuestGetRecord() {
        // The local log table is emptied before sending, so old entries are gone even if the
        // request fails. The response handler passes nothing on to the listener.
        DBManager.inst.DB_KingdomQuestLog.Clear();
        Hashtable postData = new Hashtable();
        MessageHub.inst.GetPortByAction("kingdomQuest:getRecord")
            .SendRequest(postData, (ret, data) => {
                if (ret && OnResponseGetRecord != null) {
                    OnResponseGetRecord();
                }
            }, true);
    }
    #endregion 请求相关

    #region 推送相关
    void OnPushAction(object obj) {
        Hashtable orgData = obj as Hashtable;
        if (orgData == null) { return; }
        // Only the close-activity action is handled.
        string action = orgData["action"].ToString();
        if (action == ACTION_CLOSE_ACTIVITY) {
            if (null != OnPushCloseActivity) { OnPushCloseActivity(); }
        }
    }

    void OnPushUpdate(object obj) {
        Hashtable orgData = obj as Hashtable;
        // Pushed updates go straight into the activity data that KMForecastDialog reads for its
        // start time.
        ActivityManager.Instance.kingdomQuestData.Decode(orgData);
    }

    void OnQuestReleaseSuccess(object obj) {
        Hashtable hashtable = obj as Hashtable;
        // A release push goes through ParseReleaseData with notify true, so
        // OnQuestReleaseSuccessed fires.
        ParseReleaseData(hashtable);
    }

    void OnShowDataUpdate(object data) {
        Hashtable hashtable = data as Hashtable;
        // ShowData is decoded in place, and OnShowDataUpdated then lets views rebuild.
        _showData.Decode(hashtable);
        if (null != OnShowDataUpdated) { OnShowDataUpdated(); }
    }

    public KMShowData ShowData {
        get { return _showData; }
    }

    public long QuestReleaseTotalCount {
        get {
            // This is read from the game config on every access.
            return ConfigManager.inst.DB_GameConfig.GetLongValue("kd_activity_refresh_random_storage_limit");
        }
    }

    public long QuestReleaseAvailableTimes {
        get { return _questReleaseAvailableTimes; }
    }

    public long QuestReleaseCooldownTime {
        get { return _questReleaseCooldownTime; }
    }

    public long QuestReleaseScore {
        get { return _questReleaseScore; }
    }

    public long QuestGroupId { get { return _questGroupId; } }

    public bool Authority { get { return _authority; } }

    #endregion 推送相关

    #region Parse Data
    void ParseGetData(Hashtable hashtable) {
        if (hashtable == null) {
            return;
        }
        // The summary fields are decoded into ShowData first, and the optional release_info
        // sub-table follows.
        _showData.Decode(hashtable);

        //解析任务发布
        if (hashtable.ContainsKey("release_info") && hashtable["release_info"] != null) {
            // notify is false here, so loading quest data never raises OnQuestReleaseSuccessed and
            // never adjusts the score.
            ParseReleaseData(hashtable["release_info"] as Hashtable, false);
        }
    }

    void ParseReleaseData(Hashtable hashtable, bool notify = true) {
        if (null == hashtable) { return; }

        // err stays 0 unless the reply carries an error value. It is passed to
        // OnQuestReleaseSuccessed in both cases, so listeners must check it.
        long err = 0;
        if (hashtable != null) {
            DB.DatabaseTools.UpdateData(hashtable, "times", ref _questReleaseAvailableTimes);
            DB.DatabaseTools.UpdateData(hashtable, "cd", ref _questReleaseCooldownTime);
            DB.DatabaseTools.UpdateData(hashtable, "error", ref err);
            DB.DatabaseTools.UpdateData(hashtable, "group", ref _questGroupId);
            DB.DatabaseTools.UpdateData(hashtable, "authority", ref _authority);
            DB.DatabaseTools.UpdateData(hashtable, "score", ref _questReleaseScore);
            // When a notifying reply has no score, the group's maximum score is subtracted
            // locally. For example, a score of 500 and a maximum of 200 leave 300.
            if (notify && !hashtable.ContainsKey("score")) {
                _questReleaseScore -= ConfigManager.inst.DB_KDActivityRefreshRelease.GetMaxScoreByInternalId(QuestGroupId);
            }
        }

        //成功后的处理
        if (notify && OnQuestReleaseSuccessed != null) {
            OnQuestReleaseSuccessed(err);
        }
    }

    void ParseGroupKingdomData(ArrayList arrayList) {
        if (arrayList == null) { return; }

        // The list is replaced only when a reply array arrives; a null reply keeps the previous
        // ranking.
        KingdomRanks.Clear();
        long id = 0;
        for (int i = 0; i < arrayList.Count; i++) {
            string str = string.Empty;
            Hashtable hashtable = arrayList[i] as Hashtable;
            Rank rank = new Rank();

            DB.DatabaseTools.UpdateData(hashtable, "world_id", ref id);
            rank.WorldID = id;

            DB.DatabaseTools.UpdateData(hashtable, "score", ref id);
            rank.KingdomScore = id;

            DB.DatabaseTools.UpdateData(hashtable, "kingdom_flag", ref str);
            rank.KingdomFlag = str;

            DB.DatabaseTools.UpdateData(hashtable, "kingdom_name", ref str);
            rank.KingdomName = str;

            KingdomRanks.Add(rank);
        }
    }

    public List<PersonRankData> ParsePersonRankData(PersonRankData.Type type, object data) {
        List<PersonRankData> list = new List<PersonRankData>();
        ArrayList dataList = data as ArrayList;
        if (dataList != null) {
            for (int i = 0, count = dataList.Count; i < count; i++) {
                // Entries that are not Hashtables are skipped, so the result can be shorter than
                // the reply.
                if (dataList[i] is Hashtable hashtable) {
                    long id = 0;
                    switch (type)
                    {
                        // User ranks read the id from uid, and the alliance rank reads it from
                        // alliance_id.
                        case PersonRankData.Type.AllianceUserRank:
                        case PersonRankData.Type.KingdomUserRank:
                            DB.DatabaseTools.UpdateData(hashtable, "uid", ref id);
                            break;
                        case PersonRankData.Type.KingdomAllianceRank:
                            DB.DatabaseTools.UpdateData(hashtable, "alliance_id", ref id);
                            break;
                    }
                    // name is null when the entry has no name table.
                    var name = GetKingdomQuestNameData(hashtable, "name");
                    long score = 0;
                    DB.DatabaseTools.UpdateData(hashtable, "score", ref score);
                    // accept and commit stay -1 for every kind except AllianceUserRank, because
                    // only that kind reads them.
                    long accept = -1;
                    long commit = -1;
                    switch (type)
                    {
                        case PersonRankData.Type.AllianceUserRank:
                            DatabaseTools.UpdateData(hashtable, "accept", ref accept);
                            DatabaseTools.UpdateData(hashtable, "commit", ref commit);
                            break;
                    }
                    list.Add(new PersonRankData(type, id, name, score, accept, commit));
                }
            }
        }
        
        return list;
    }

    public KingdomQuestNameData GetKingdomQuestNameData(Hashtable htData, string key = "name") {
        DB.KingdomQuestNameData kingdomData = null;
        // htData must not be null. A missing key, or a value that is not a table, yields null
        // rather than an empty name.
        if (htData.ContainsKey(key) && htData[key] != null) {
            Hashtable nameHashtable = htData[key] as Hashtable;
            if (nameHashtable != null) {
                kingdomData = new DB.KingdomQuestNameData();
                DB.DatabaseTools.UpdateData(nameHashtable, "name", ref kingdomData.name);
                DB.DatabaseTools.UpdateData(nameHashtable, "icon", ref kingdomData.icon);
                DB.DatabaseTools.UpdateData(nameHashtable, "lord_title", ref kingdomData.lordTitle);
                DB.DatabaseTools.UpdateData(nameHashtable, "portrait", ref kingdomData.portrait);
                DB.DatabaseTools.UpdateData(nameHashtable, "acronym", ref kingdomData.acronym);
                DB.DatabaseTools.UpdateData(nameHashtable, "symbol_code", ref kingdomData.symbolCode);
            }
        }
        return kingdomData;
    }

    #endregion Parse Data

    #region 操作相关
    public List<KMRankData> GetRankDataList() {
        return _showData.RankDataList;
    }

    public void SyncShowData() {
        // The callback is empty. ShowData changes through OnShowDataUpdate, which Initialize
        // registers on the same action.
        MessageHub.inst.GetPortByAction("kingdomQuest:getShowData").SendRequest(null, (ret, data) => { }, true);
    }

    public void ReleaseQuests() {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        // No callback is given here; the outcome is handled by OnQuestReleaseSuccess, which is
        // registered on this action.
        MessageHub.inst.GetPortByAction("kingdomQuest:releaseQuests").SendRequest(postData, null, true);
    }

    public string GetQuestDescription(KDActivityTaskInfo taskInfo, bool isRandom) {
        // Random quests use one fixed text and skip the value parsing.
        if (isRandom)
            return Utils.XLAT("toast_random_quest");

        string text = null;
        // The required value is rounded up for display. Item quests also fill placeholder "1" with
        // the item's name.
        double value = ParseTaskValue(taskInfo.RequireValue, taskInfo, false);
        if (taskInfo.ItemID > 0) {
            text = Utils.XLAT(taskInfo.Description, "0", value.ToString(), "1", taskInfo.ItemInfo.LocName);
        } else {
            text = Utils.XLAT(taskInfo.Description, "0", value.ToString());
        }
        return text;
    }

    public double ParseTaskValue(double value, KDActivityTaskInfo taskInfo, bool toFloor) {
        // Only the all_speedup_hours_cost type is scaled, by dividing by 3600. For example, 5400
        // gives 1.5, shown as 2 when rounding up or 1 when rounding down. Other types are only
        // rounded.
        switch (taskInfo.Type) {
            case "all_speedup_hours_cost":
                value /= 3600;
                break;
        }
        return toFloor ? System.Math.Floor(value) : System.Math.Ceiling(value);
    }

    public long GetBuyTimesGold() {
        var myQuest = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
        long cost = ConfigManager.inst.DB_GameConfig.GetLongValue("kg_activity_buy_times_gold_cost");
        long cost_increase = ConfigManager.inst.DB_GameConfig.GetLongValue("kg_activity_buy_times_gold_increase");
        // The price grows linearly with purchases: a base of 100, a step of 50 and two earlier
        // purchases give 200. This assumes GetMyQuest returns a record.
        return cost + myQuest.BuyTimes * cost_increase;
    }

    public bool IsInfinityTime(long time) {
        //不早于该时间戳，认定为无限时长
        return time >= 1720916670;
    }

    public KDActivityAllianceLevelInfo GetCurrentAllianceLevelInfo() {
        // Uses the current level from the last ShowData decode.
        KDActivityAllianceLevelInfo info =  ConfigManager.inst.DB_KDActivityAllianceLevel.GetByLevel(_showData.AllianceCurLevel);
        return info;
    }

    //检查是否已提醒该状态倒计时结束
    public bool CheckStateNotify(long state, long newTime) {
        // The key is per state and is stored per user by PlayerPrefsEx. A missing or unreadable
        // value parses to 0, so any positive newTime returns true.
        string key = "kingdom_quest_state_notify_" + state;
        long time = 0;
        long.TryParse(PlayerPrefsEx.GetStringByUid(key), out time);
        return newTime > time;
    }

    //保存当前状态已提醒
    public void SetStateNotify(long state, long time) {
        // Saving time here makes CheckStateNotify return false for this state until a later time
        // is passed.
        string key = "kingdom_quest_state_notify_" + state;
        PlayerPrefsEx.SetStringByUid(key, time.ToString());
    }
    #endregion 操作相关

}

/// <summary>
/// Kingdom ranking entry built by ParseGroupKingdomData and handed to OnResponseGetGroupKingdomRank
/// listeners.
/// </summary>
public class Rank
{
    public long WorldID;
    public long KingdomScore;
    public string KingdomFlag;
    public string KingdomName;

    public Rank() {
    }

    public Rank(long worldID, long kingdomScore, string kingdomFlag, string kingdomName) {
        WorldID = worldID;
        KingdomScore = kingdomScore;
        KingdomFlag = kingdomFlag;
        KingdomName = kingdomName;
    }
}

/// <summary>
/// One row of a player or alliance ranking. accept and commit hold -1 unless type is
/// AllianceUserRank, and rankDataName may be null.
/// </summary>
public struct PersonRankData {
    public enum Type {
        AllianceUserRank,
        KingdomUserRank,
        KingdomAllianceRank
    }

    public Type type;
    public long id;
    public DB.KingdomQuestNameData rankDataName;
    public long score;
    public long accept;
    public long commit;

    public PersonRankData(Type type, long id, DB.KingdomQuestNameData rankDataName, long score, long accept, long commit) {
        this.type = type;
        this.id = id;
        this.rankDataName = rankDataName;
        this.score = score;
        this.accept = accept;
        this.commit = commit;
    }
}
