/*
 * Client-side hub for the alliance 1v1 activity, kept as a lazily created singleton. Initialize
 * hooks a server push port and a once-per-second tick. Pushes whose action is in the update list
 * trigger SyncActivityData, which decodes the reply into ActivityManager's shared alliance1v1Data
 * and raises OnActivityDataUpdated for views such as the main dialog. The tick decides whether to
 * show a one-time fight-start popup. It also sends signup, cancel and quit requests, connects to
 * the battle room from the map manager's domain, turns match results into per-alliance stats, and
 * stores one-time UI flags per user through PlayerPrefsEx.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Wrpc;
using UI;

public class Alliance1v1ActivityPayload
{
    private static Alliance1v1ActivityPayload _instance = null;
    /// <summary>
    /// Created on first access; _instance is assigned nowhere else, so every caller shares the same
    /// events and handlers.
    /// </summary>
    public static Alliance1v1ActivityPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Alliance1v1ActivityPayload();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Push actions that make the client refetch activity info; a match must be exact and
    /// case-sensitive.
    /// </summary>
    public static readonly string[] AVA_1V1_ACTIVITY_UPDATE_ACTION = new string[] { "match_booking", "match_prepare", "match_start", "matching_done", "match_failure", "cancel_sign_up", "sign_up" };
    
    private const string AVA_HELP_GUIDE_FLAG = "ava_help_guide_flag";
    public const string AVA_CHAT_MEGAPHONE_ITEM_NAME = "item_alliance_1v1_megaphone_permanent";
    public const string AVA_HELP_FIRST_TIME_SHOW = "ava_help_first_time_show";
    public const string AVA_HELP_FIRST_TIME_ROUND_SHOW = "ava_help_first_time_round_show";
    public const string AVA_HELP_FIRST_TIME_HOSPITAL_SHOW = "ava_help_first_time_hospital_show";
    public const string IGNORE_KEY_PREPARE_TO_FIGHTING = "alliance_1v1_war_start_flag";  //添加key后跟seasonid加round_id
    public const string IGNORE_KEY_WAR_CHAT = "alliance_1v1_war_chat_flag";
    public const string IGNORE_KEY_ENTER_MAP = "alliance_1v1_enter_map_flag";
    public const string IGNORE_KEY_ENTER_BATTLE_AREA = "alliance_1v1_enter_battle_area_flag";
    public const string IGNORE_KEY_HOSPITAL_HEAL = "alliance_1v1_hospital_heal_flag";
    public const string IGNORE_KEY_HOSPITAL_HEAL_FINISH = "alliance_1v1_hospital_heal_finish_flag";
    public const string IGNORE_KEY_CLICK_MAIL = "alliance_1v1_click_mail_flag";
    public const string IGNORE_KEY_SIDE_PANEL_FOLD = "alliance_1v1_side_panel_fold_flag";

    /// <summary>
    /// Returns an empty string when no watcher connection exists.
    /// </summary>
    public string ServerIP
    {
        get {
            if (NewNetworkManager.Instance.WatcherConnection != null)
            {
                return NewNetworkManager.Instance.WatcherConnection.ResolvedIPAddress.ToString();
            }
            else
            {
                return string.Empty;
            }
            
        }
    }

    public System.Action<List<Chat.ChatMessage>> OnAlliance1v1HistoryLoaded;
    public System.Action<Chat.ChatMessage> OnAlliance1v1MessageReceived;
    public System.Action<bool> OnVerifyUserCallback;
    /// <summary>
    /// Raised only after a successful sync has decoded new data into alliance1v1Data, so handlers
    /// read the fresh state.
    /// </summary>
    public System.Action OnActivityDataUpdated;

    #region Common method
    /// <summary>
    /// Must be paired with Dispose, because both the push port and the per-second tick hold this
    /// instance's handlers.
    /// </summary>
    public void Initialize()
    {
        MessageHub.inst.GetPortByAction("ava_cmd").AddEvent(OnActivityDataPush);
        Oscillator.Instance.secondEvent += OnActivityInfoUpdated;
    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("ava_cmd").RemoveEvent(OnActivityDataPush);
        // Unsubscribing from the tick is skipped when Oscillator reports that it is not available.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnActivityInfoUpdated;
        }
    }
    #endregion

    #region Event handler
    /// <summary>
    /// Ignores payloads that are not a Hashtable or have no action key. Any listed action triggers
    /// a full resync instead of applying the push contents.
    /// </summary>
    private void OnActivityDataPush(object data)
    {
        Hashtable result = data as Hashtable;
        if (result != null && result.ContainsKey("action"))
        {
            string pushAction = result["action"].ToString();
            if (AVA_1V1_ACTIVITY_UPDATE_ACTION.Contains(pushAction))
            {
                SyncActivityData();
            }
        }
    }

    private void OnActivityInfoUpdated(int time)
    {
        CheckTip();
    }
    #endregion

    /// <summary>
    /// Runs every second. Two flags gate the fight-start popup: the base key, which is handed to
    /// the popup as its ignoreKey, and a per-round key built by appending the season id and round
    /// id, so season 3 and round 2 give the suffix 32. The popup opens only while both flags are 0,
    /// the player is fighting inside the 1v1 map, no splash screen is showing and the public HUD is
    /// visible. Setting the per-round key afterwards stops the popup from reopening on the next
    /// tick of the same round.
    /// </summary>
    private void CheckTip()
    {
        string ignoreKey = IGNORE_KEY_PREPARE_TO_FIGHTING;
        string realIgnoreKey = IGNORE_KEY_PREPARE_TO_FIGHTING + ActivityManager.Instance.alliance1v1Data.SignupData.SeasonId + ActivityManager.Instance.alliance1v1Data.RoundId;
        int ignoreFlag = PlayerPrefsEx.GetIntByUid(ignoreKey, 0);
        int realFlag = PlayerPrefsEx.GetIntByUid(realIgnoreKey, 0);
        if (ignoreFlag == 0 && realFlag == 0 && ActivityManager.Instance.alliance1v1Data.IsSelfFighting && PlayerData.inst.IsInAlliance1v1 && !UIManager.inst.splashScreen.showing && UIManager.inst.publicHUD.IsShow)
        {
            Alliance1v1ConfirmPopup.Parameter p = new Alliance1v1ConfirmPopup.Parameter();
            p.title = Utils.XLAT("id_help");
            p.content = Utils.XLAT("event_alliance_fight_round_start_hint");
            p.confirmText = Utils.XLAT("id_okay");
            p.ignoreKey = ignoreKey;
            p.imagePath = "Texture/AllianceVersus/tutorial_1v1_3";
            p.onConfirmCallback = null;
            UIManager.inst.OpenPopup("Alliance1v1/AllianceVersusConfirmPopup", p);
            PlayerPrefsEx.SetIntByUid(realIgnoreKey, 1);
        }
    }

    #region Request data methods
    /// <summary>
    /// Sends the player's uid with the chosen round; the optional callback receives the request's
    /// success flag and reply object.
    /// </summary>
    public void Signup(long round, System.Action<bool, object> callback = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", PlayerData.inst.uid);
        data.Add("round", round);
        MessageHub.inst.GetPortByAction("Ava:signUp").SendRequest(data, callback, true);
    }

    /// <summary>
    /// Works like Signup but sends only the uid.
    /// </summary>
    public void CancelSignup(System.Action<bool, object> callback = null)
    {
        Hashtable data = new Hashtable();
        data.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("Ava:cancelSignUp").SendRequest(data, callback, true);
    }

    public void JoinRoom()
    {
        string domain = Alliance1v1MapManager.Instance.Domain;
        domain = domain.Replace("http://", string.Empty);
        domain = domain.Replace("https://", string.Empty);
        string[] ipPortStr = domain.Split(':');
        if (ipPortStr != null && ipPortStr.Length == 2)
        {
            int port = 0;
            int.TryParse(ipPortStr[1], out port);
            NewNetworkManager.Instance.Initialize(ipPortStr[0], port);
            NetWorkDetector.Instance.SaveRUMData("wrpc_conn_domain", "domain " + ipPortStr[0] + " &port " + port, "200", 0, 0, 0);
        }
        else
        {
            LogException("[1v1]JoinRoom: ip or port error!");
            NetWorkDetector.Instance.SaveRUMData("wrpc_join_room_fail", "ip or port err.", "200", 0, 0, 0);
        }
    }

    /// <summary>
    /// A serverHash that does not parse as a ulong is sent as 0. On reply, the per-call callback
    /// runs before the shared OnVerifyUserCallback event, and errCallback is passed through
    /// unchanged.
    /// </summary>
    public void VerifyUser(string serverHash, ulong uid, uint roomId, string password, System.Action<bool> callback = null, System.Action<string> errCallback = null)
    {
        ulong hash = 0;
        ulong.TryParse(serverHash, out hash);
        NewNetworkManager.Instance.ClientStub.VerifyUser(hash, uid, roomId, password, NewNetworkManager.Instance.FingerPrint, (ret) =>
        {
            D.Log(new Color32(255, 0, 0, 255), "Alliance 1v1 VerifyUser " + ret);
            if (callback != null)
            {
                callback(ret);
            }
            if (OnVerifyUserCallback != null)
            {
                OnVerifyUserCallback(ret);
            }
        }, errCallback);
    }

    /// <summary>
    /// Sends the request with no body. On success the reply is decoded into the shared activity
    /// data before OnActivityDataUpdated fires. The optional callback runs last, on success and on
    /// failure, with the success flag.
    /// </summary>
    public void SyncActivityData(System.Action<bool> callback = null)
    {
        MessageHub.inst.GetPortByAction("ava:getActivityInfo").SendRequest((Hashtable)null, (ret, data) =>
        {
            if (ret)
            {
                ActivityManager.Instance.alliance1v1Data.Decode(data as Hashtable);
                if (OnActivityDataUpdated != null)
                {
                    OnActivityDataUpdated();
                }
            }

            if (callback != null)
            {
                callback(ret);
            }
        }, true);
    }

    /// <summary>
    /// Every errno first goes through the toast switch. Two specific errnos also send a quitRoom
    /// request after the toast, one with force false and the other with force true; all other
    /// errnos send nothing.
    /// </summary>
    public void CheckActivityError(Hashtable data)
    {
        if (data != null && data.ContainsKey("errno"))
        {
            var paramHashtable = new Hashtable();
            if (data["errno"].ToString() == "4700170")
            {
                paramHashtable.Add("force", false);
            }
            else if (data["errno"].ToString() == "4700180")
            {
                paramHashtable.Add("force", true);
            }

            CheckActivityError(data["errno"].ToString());
            if (paramHashtable.Count > 0)
            {
                MessageHub.inst.GetPortByAction("ava:quitRoom").SendRequest(paramHashtable, null, true);
            }
        }
    }

    /// <summary>
    /// Four errnos map to toasts whose parameter 0 is the matching minimum from game config; any
    /// other errno, and an empty one, shows nothing.
    /// </summary>
    private void CheckActivityError(string errno)
    {
        if (!string.IsNullOrEmpty(errno))
        {
            switch (errno)
            {
                case "4800011":
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_alliance_level_join", "0", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_alliance_level_min").ToString()));
                    break;

                case "4800021":
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_alliance_power_join", "0", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_alliance_power_min").ToString()));
                    break;

                case "4800031":
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_alliance_members_join", "0", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_alliance_active_number_min").ToString()));
                    break;

                case "4800041":
                    UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_kingdom_rank_low", "0", ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_alliance_rank_min").ToString()));
                    break;
            }
        }
    }
    #endregion

    #region Public method
    /// <summary>
    /// Linear scan by Type, used to keep the building entries unique.
    /// </summary>
    private bool IsListContainType(List<Alliance1v1AllianceVsData> list, long type)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Type == type)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Builds the rows for the alliance comparison: one BUILDINGS entry per distinct building type
    /// in config order, followed by one MONSTERS entry per monster config row with a positive
    /// score. Monsters are not deduplicated, so building types 1, 1, 2 and monster scores 0, 5, 5
    /// give two building rows and two monster rows.
    /// </summary>
    public List<Alliance1v1AllianceVsData> GetMatchVsDataList()
    {
        List<Alliance1v1AllianceVsData> result = new List<Alliance1v1AllianceVsData>();
                
        List<Alliance1v1BuildingsInfo> buildings = ConfigManager.inst.DB_Alliance1v1Buildings.GetInfoList();
        for (int i = 0; i < buildings.Count; i++)
        {
            if (!IsListContainType(result, buildings[i].type))
            {
                Alliance1v1AllianceVsData temp = new Alliance1v1AllianceVsData();
                temp.VsType = Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS;
                temp.Type = buildings[i].type;
                result.Add(temp);
            }
        }

        List<Alliance1v1MonsterInfo> monsters = ConfigManager.inst.DB_Alliance1v1Monster.GetInfoList();
        for (int i = 0;i < monsters.Count; i++)
        {
            if (monsters[i].monster_score <= 0)
            {
                continue;
            }
            Alliance1v1AllianceVsData temp = new Alliance1v1AllianceVsData();
            temp.VsType = Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.MONSTERS;
            temp.Type = monsters[i].type;
            result.Add(temp);
        }
        

        return result;
    }

    /// <summary>
    /// Returns false when the id is not in the building config or when its type differs.
    /// </summary>
    public bool IsBuildingType(long id, long type)
    {
        Alliance1v1BuildingsInfo info = ConfigManager.inst.DB_Alliance1v1Buildings.Get(id);
        if (info != null && info.type == type)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Type 1 reads the throne base speed and type 2 reads the tower base speed from game config,
    /// each defaulting to 0; any other type returns 0.
    /// </summary>
    public float GetBuildingBaseSpeed(long type)
    {
        if (type == 1)
        {
            return (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_throne_basic_speed", 0);
        }
        else if (type == 2)
        {
            return (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_tower_basic_speed", 0);
        }

        return 0;
    }

    public void ShowPersonalScoreRankView()
    {
        UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1PersonalRankDetailDialog", null, true, true, false);
    }

    public void ShowActivityLeaveView()
    {
        UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1ActivityLeavePopup", null);
    }

    /// <summary>
    /// Null stats or a null building map give an empty dictionary; for a repeated key only the
    /// first entry is kept.
    /// </summary>
    private Dictionary<long, Alliance1v1ActivityData.MatchAllianceStatusBuildingData> ConvertBuildingDataFromMatchResult(AllianceStats status)
    {
        Dictionary<long, Alliance1v1ActivityData.MatchAllianceStatusBuildingData> result = new Dictionary<long, Alliance1v1ActivityData.MatchAllianceStatusBuildingData>();
        if(status != null && status.currentBuildings != null)
        {
            foreach(var item in status.currentBuildings)
            {
                if (!result.ContainsKey(item.Key))
                {
                    var data = new Alliance1v1ActivityData.MatchAllianceStatusBuildingData();
                    data.Duration = item.Value.duration;
                    data.Score = item.Value.score;
                    result.Add(item.Key, data);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same shape as the building conversion, copying damage, kill and score for each monster key.
    /// </summary>
    private Dictionary<long, Alliance1v1ActivityData.MatchAllianceStatusMonsterData> ConvertMonsterDataFromMatchResult(AllianceStats status)
    {
        Dictionary<long, Alliance1v1ActivityData.MatchAllianceStatusMonsterData> result = new Dictionary<long, Alliance1v1ActivityData.MatchAllianceStatusMonsterData>();
        if (status != null && status.monsterStats != null)
        {
            foreach (var item in status.monsterStats)
            {
                if (!result.ContainsKey(item.Key))
                {
                    var data = new Alliance1v1ActivityData.MatchAllianceStatusMonsterData();
                    data.Damage = item.Value.damage;
                    data.Kill = item.Value.kill;
                    data.Score = item.Value.score;
                    result.Add(item.Key, data);
                }
            }
        }

        return result;
    }


    /// <summary>
    /// matchResult without uid check
    /// </summary>
    public Alliance1v1ActivityData.MatchAllianceData GetMatchDataFromMatchResult(bool isSelf, MatchResult matchResult)
    {
        // Starts from the cached self or opponent alliance data, deep-copied so that writing match
        // stats does not change alliance1v1Data, and sets IsWin by comparing winnerId with that
        // alliance id. Score, player count and the building and monster maps are overwritten only
        // when the stats contain that alliance id. If the id is not found, or the result or its
        // stats are null, a new empty MatchAllianceData is returned.
        Alliance1v1ActivityData.MatchAllianceData matchData = new Alliance1v1ActivityData.MatchAllianceData();
        if (matchResult != null && matchResult.allianceStats != null)
        {
            AllianceStats correctStatus = null;
            var activityData = ActivityManager.Instance.alliance1v1Data;
            if (isSelf && matchResult.allianceStats.ContainsKey((ulong)activityData.SelfAllianceData.AllianceId))
            {
                correctStatus = matchResult.allianceStats[(ulong)activityData.SelfAllianceData.AllianceId];
                matchData = Utils.DeepCopy<Alliance1v1ActivityData.MatchAllianceData>(activityData.SelfAllianceData);
                matchData.MatchStatusData.IsWin = (long)matchResult.winnerId == activityData.SelfAllianceData.AllianceId;
            }
            else if(!isSelf && matchResult.allianceStats.ContainsKey((ulong)activityData.OppAllianceData.AllianceId))
            {
                correctStatus = matchResult.allianceStats[(ulong)activityData.OppAllianceData.AllianceId];
                matchData = Utils.DeepCopy<Alliance1v1ActivityData.MatchAllianceData>(activityData.OppAllianceData);
                matchData.MatchStatusData.IsWin = (long)matchResult.winnerId == activityData.OppAllianceData.AllianceId;
            }

            if(correctStatus != null)
            {
                matchData.MatchStatusData.Score = correctStatus.score;
                matchData.MatchStatusData.PlayerNum = correctStatus.playerNum;
                matchData.MatchStatusData.BuildingDataDict = ConvertBuildingDataFromMatchResult(correctStatus);
                matchData.MatchStatusData.MonsterDataDict = ConvertMonsterDataFromMatchResult(correctStatus);
            }
            
        }

        return matchData;
    }

    #endregion

    /// <summary>
    /// If return true, need show remind ui
    /// </summary>
    public bool IsHelpGuideAvailable
    {
        get
        {
            // Per-user flag; this stays true until SetHelpGuideFlag writes 1.
            int guideFlag = PlayerPrefsEx.GetIntByUid(AVA_HELP_GUIDE_FLAG, 0);
            return guideFlag == 0;
        }
    }

    public void SetHelpGuideFlag()
    {
        PlayerPrefsEx.SetIntByUid(AVA_HELP_GUIDE_FLAG, 1);
    }


    /// <summary>
    /// The player always sees the same cannot-enter confirmation whatever content holds; content is
    /// written only to the error log.
    /// </summary>
    public void LogException(string content)
    {
        UIManager.inst.ShowSystemBlocker("CommonBlocker", new CommonBlocker.Parameter()
        {
            type = CommonBlocker.CommonBlockerType.confirmation,
            displayType = 11,
            title = Utils.XLAT("exception_title"),
            buttonEventText = Utils.XLAT("exception_button"),
            descriptionText = Utils.XLAT("toast_alliance_fight_cannot_enter"),
            buttonEvent = null
        });
        D.Error(content);
    }
}
