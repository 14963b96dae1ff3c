/*
 * Holds the client state of an alliance invasion mode as a lazily created singleton. Server pushes
 * registered in Initialize and replies from the Invasion request ports are decoded into shared
 * lists and dictionaries, which UI code reads and learns about through the C# events. Job lists
 * from the server are sorted by event type into monster, fortress and special-monster march
 * records, and FindNewMonstersToSpawn then picks out the monsters still waiting to start. User
 * syncs track which players are stationed in a fortress and which are marching. RequestEnter
 * caches the mode's bundles behind a loading screen before switching game mode, OnEnter and OnExit
 * create and destroy the DemonInvasionSystem object, and Dispose unsubscribes and clears the
 * cached invasion data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using I2.Loc;


public class DemonInvasionManager
{
    #region Const
    /// <summary>
    /// Suffix stripped from loaded bundle names in OnBundleLoaded so they can be matched against
    /// the names in RequiredOatBundleNames.
    /// </summary>
    const string EXTENSION = ".assetbundle";
    /// <summary>
    /// Event types of server jobs handled by DecodeJobs. Only values from JOB_MONSTER_APPEAR to
    /// JOB_ATTACK_SPECIAL_MONSTER_BACK pass its range check, and a value inside that range with no
    /// matching constant, such as 83, falls through the switch unhandled.
    /// </summary>
    const long JOB_MONSTER_APPEAR = 79;
    const long JOB_MONSTER_ATTACK = 80;
    const long JOB_MONSTER_PASS_FORTRESS = 81;
    const long JOB_USER_FORTRESS = 82;
    const long JOB_ATTACK_SPECIAL_MONSTER = 84;
    const long JOB_ATTACK_SPECIAL_MONSTER_BACK = 85;
    #endregion
    //-----------------Static Instance-----------------
    private static DemonInvasionManager _instance;

    //-----------------System-----------------
    public DemonInvasionSystem demonInvasionSystem;

    //-----------------Variable-----------------
    readonly string[] RequiredOatBundleNames = new string[] 
    { 
        "ota+demon_invasion",
    };

    /// <summary>
    /// Bundles still pending during RequestEnter. It is filled from RequiredOatBundleNames only
    /// when assets load from bundles and is drained by OnBundleLoaded, so its count drives the
    /// loading-screen progress.
    /// </summary>
    List<string> AllOtaBundles = new List<string>();
    /// <summary>
    /// Battle log entries, replaced as a whole by DecodeLogData on each successful log-list
    /// request.
    /// </summary>
    public List<DemonBattleLogData> logDatas = new List<DemonBattleLogData>();
    /// <summary>
    /// Monsters whose invasion start time was still ahead of server time at the last job sync.
    /// DecodeJobs clears this list and FindNewMonstersToSpawn refills it.
    /// </summary>
    public List<MonsterBehaviourData> toBeSpawnMonsterDatas = new List<MonsterBehaviourData>();
    /// <summary>
    /// Monsters heading from a fortress to the portal, rebuilt from pass-fortress jobs on every job
    /// list.
    /// </summary>
    public List<MonsterBehaviourData> moving2PortalMonsters = new List<MonsterBehaviourData>();
    /// <summary>
    /// Monsters from attack jobs, each carrying its start and fortress-arrival times; this is the
    /// list FindNewMonstersToSpawn filters.
    /// </summary>
    public List<MonsterBehaviourData> waitingAndMoving2FortressMonsters = new List<MonsterBehaviourData>();
    /// <summary>
    /// Monster ids; RemoveDestoryedMonster takes ids out of this list.
    /// </summary>
    public List<long> monstersPassedFortress = new List<long>();
    /// <summary>
    /// Fortress marches from user-fortress jobs, rebuilt on each job list; GetMyTroop searches it
    /// for the local player.
    /// </summary>
    public List<UserFortressData> userHasFortressedData = new List<UserFortressData>();
    public List<AttckingSpecialMonsterData> attackingSpecialMonsterDatas = new List<AttckingSpecialMonsterData>();
    public List<AttckingSpecialMonsterBackData> attackingSpecialMonsterBackDatas = new List<AttckingSpecialMonsterBackData>();
    /// <summary>
    /// Troops table per player id, taken from the first user sync that reports that player and kept
    /// until Dispose. GetAllUserInFortress sums its values.
    /// </summary>
    Dictionary<long, Hashtable> userTroopMap = new Dictionary<long, Hashtable>();
    /// <summary>
    /// Maps a player id to the fortress id the player is stationed in, meaning a castleId reported
    /// with no job id. The entry is removed once a sync reports a job id for that player.
    /// </summary>
    Dictionary<long, long> userCurrentFortress = new Dictionary<long, long>();
    /// <summary>
    /// Maps a player id to the job id of a march in progress; rebuilt from scratch on every user
    /// sync.
    /// </summary>
    Dictionary<long, long> userMarchingMap = new Dictionary<long, long>();
    /// <summary>
    /// End time of the last monster-appear job decoded.
    /// </summary>
    long monsterAppearTime;
    /// <summary>
    /// Start time of the last monster-attack job, reset to 0 when an appear job comes after it in
    /// the same list.
    /// </summary>
    long monsterBeginAttackTime;
    /// <summary>
    /// Set by the close push; only Dispose or the IsClosed setter clears it.
    /// </summary>
    bool isClosed = false;
    /// <summary>
    /// Written and read by callers through HasNewLog; Dispose resets it.
    /// </summary>
    bool hasNewLog = false;

    //-----------------Event-----------------
    public event System.Action MonsterArrivingAtPortalEvent;
    /// <summary>
    /// Raised only through FireMonsterHpChangedEvent. It carries no data, so listeners read the
    /// shared lists.
    /// </summary>
    public event System.Action MonsterHpChangedEvent;
    /// <summary>
    /// Raised by FindNewMonstersToSpawn when the waiting list holds exactly five monsters, or by
    /// any caller of FireMonsterAppearEvent.
    /// </summary>
    public event System.Action MonsterAppearPush;
    /// <summary>
    /// Raised from OnSyncUserInfo each time a player is newly recorded as stationed in a fortress.
    /// </summary>
    public event System.Action UserFortressedEvent;
    /// <summary>
    /// Raised after a job sync whenever at least one monster is moving to the portal.
    /// </summary>
    public event System.Action MonsterPassFortressPush;
    public event System.Action MonsterAttackPush;
    public event System.Action OpenCountChangedEvent;
    /// <summary>
    /// These three are raised by SyncUserMarches, each only when its record list is not empty.
    /// </summary>
    public event System.Action SyncUserToFortressMarchEvent;
    public event System.Action SyncUserToSpecialMonsterMarchEvent;
    public event System.Action SyncUserFromSpecialMonsterMarchEvent;
    /// <summary>
    /// The per-item events below fire inside DecodeJobs as each job is decoded, so a listener sees
    /// each record before the rest of the list has been processed.
    /// </summary>
    public event System.Action<MonsterBehaviourData> newArriveAtPortalEvent;
    public event System.Action<UserFortressData> newUserMarchToFortressEvent;
    public event System.Action<AttckingSpecialMonsterData> newUserMarchToSpecialMosterEvent;
    public event System.Action<AttckingSpecialMonsterBackData> newUserMarchFromSpecialMonsterEvent;
    /// <summary>
    /// Battle events carry data supplied by callers of FireSpecialMonsterBattleEvent and
    /// FireNormalMonsterBattleEvent; this class raises them nowhere else.
    /// </summary>
    public event System.Action<MonsterBattleData> specialMonsterBattleEvent;
    public event System.Action<MonsterBattleData> normalMonsterBattleEvent;
    #region Public Properties

    /// <summary>
    /// Created on first access; Initialize still has to be called before server pushes are
    /// received.
    /// </summary>
    public static DemonInvasionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DemonInvasionManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Travel time of a player march, read from game config on every access and 0 when the key is
    /// missing. UpdateFortressHUD uses it as the timer duration.
    /// </summary>
    public int PlayerMoveTime
    {
        get
        {
            int result = 0;
            GameConfigInfo gameInfo = ConfigManager.inst.DB_GameConfig.GetData("demon_invade_player_move_time");
            if (gameInfo != null)
            {
                result = gameInfo.ValueInt;
            }
            return result;
        }
    }

    /// <summary>
    /// Read from config on every access; 0 when the key is missing.
    /// </summary>
    public int MonsterMoveTime2Portal
    {
        get
        {
            int result = 0;
            GameConfigInfo gameInfo = ConfigManager.inst.DB_GameConfig.GetData("demon_invade_monster_castle_to_portal_time");
            if (gameInfo != null)
            {
                result = gameInfo.ValueInt;
            }
            return result;
        }
    }

    /// <summary>
    /// Read from config on every access, with the same 0 fallback.
    /// </summary>
    public int MonsterStartMovingTime
    {
        get
        {
            int result = 0;
            GameConfigInfo gameInfo = ConfigManager.inst.DB_GameConfig.GetData("demon_invade_start_move_time");
            if (gameInfo != null)
            {
                result = gameInfo.ValueInt;
            }
            return result;
        }
    }

    /// <summary>
    /// Difficulty of the current invade group from the group table; 1 when the group id has no row.
    /// </summary>
    public long DifficultLevel
    {
        get
        {
            long result = 1;
            long groupID = ActivityManager.Instance.alliancePveData.InvadeGroupID;
            DemonInvadeGroupInfo groupInfo = ConfigManager.inst.DB_demonInvadeGroup.Get(groupID);
            if (groupInfo != null)
            {
                result = groupInfo.difficultLevel;
            }
            return result;
        }
    }

    /// <summary>
    /// Portal hit points from the same group row; 1000 when there is no row.
    /// </summary>
    public long PortalTotalHp
    {
        get
        {
            long result = 1000;
            long groupID = ActivityManager.Instance.alliancePveData.InvadeGroupID;
            DemonInvadeGroupInfo groupInfo = ConfigManager.inst.DB_demonInvadeGroup.Get(groupID);
            if (groupInfo != null)
            {
                result = groupInfo.portalHp;
            }
            return result;
        }
    }

    /// <summary>
    /// Round number from the shared activity data. It also selects the wave row used by
    /// InvadeMainInfo.
    /// </summary>
    public long CurrentWave
    {
        get
        {
            return ActivityManager.Instance.alliancePveData.Round;
        }
    }

    /// <summary>
    /// Number of wave rows configured for the current invade group.
    /// </summary>
    public int MaxWave
    {
        get
        {
            int maxWave = 0;
            long groupID = ActivityManager.Instance.alliancePveData.InvadeGroupID;
            List<DemonInvadeMainInfo> infoGroup = ConfigManager.inst.DB_demonInvadeMain.GetList(groupID);
            maxWave = infoGroup.Count;
            return maxWave;
        }
    }

    /// <summary>
    /// Interval to the next stage for the current wave; 50 when the wave has no row.
    /// </summary>
    public int WaveInterval
    {
        get
        {
            int result = 50;
            DemonInvadeMainInfo info = InvadeMainInfo;
            if (info != null)
            {
                result = info.nextStageInterval;
            }
            return result;
        }
    }

    /// <summary>
    /// Monster level from the current wave's row; 0 when there is no row.
    /// </summary>
    public int MonsterLevel
    {
        get
        {
            int result = 0;
            DemonInvadeMainInfo invadeInfo = InvadeMainInfo;
            if (invadeInfo != null)
            {
                result = invadeInfo.monsterLevel;
            }
            return result;
        }
    }

    public long MonsterAppearTime
    {
        get { return monsterAppearTime; }
        set { monsterAppearTime = value; }
    }

    public long MonsterBeginAttackTime
    {
        get { return monsterBeginAttackTime; }
        set { monsterBeginAttackTime = value; }
    }

    /// <summary>
    /// Row of the main invade table for the current group and CurrentWave. It is null when the
    /// lookup misses, and callers then fall back to their own defaults.
    /// </summary>
    private DemonInvadeMainInfo InvadeMainInfo
    {
        get
        {
            long groupID = ActivityManager.Instance.alliancePveData.InvadeGroupID;
            DemonInvadeMainInfo invadeInfo = ConfigManager.inst.DB_demonInvadeMain.GetByGroupId(groupID, CurrentWave);
            return invadeInfo;
        }
    }

    public bool GameOver
    {
        get
        {
            return ActivityManager.Instance.alliancePveData.GameOver;
        }
    }

    /// <summary>
    /// True only while the activity status is 1 and the game is not over.
    /// </summary>
    public bool IsInvasionActivated
    {
        get
        {
            return ActivityManager.Instance.alliancePveData.Status == 1 && !GameOver;
        }
    }

    public bool IsClosed
    {
        get
        {
            return isClosed;
        }
        set
        {
            isClosed = value;
        }
    }

    public bool HasNewLog
    {
        get
        {
            return hasNewLog;
        }
        set
        {
            hasNewLog = value;
        }
    }

    /// <summary>
    /// True when the local player has an entry in userCurrentFortress, meaning the player is
    /// stationed rather than marching.
    /// </summary>
    public bool HasSendMarchToForetress
    {
        get
        {
            bool result = false;
            foreach (var item in userCurrentFortress)
            {
                if (item.Key == PlayerData.inst.uid)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// True when the castle-to-user map lists at least one player for this fortress; a missing key
    /// counts as empty.
    /// </summary>
    public bool HasTroopInFortress(long fortressID)
    {
        bool result = false;
        if (ActivityManager.Instance.alliancePveData.CastleUserMap.ContainsKey(fortressID))
        {
            List<long> list = ActivityManager.Instance.alliancePveData.CastleUserMap[fortressID];
            if (list.Count > 0)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// These accessors hand out the live dictionaries, so changes made by callers change this
    /// manager's state.
    /// </summary>
    public Dictionary<long, Hashtable> UserTroopMap
    {
        get
        {
            return userTroopMap;
        }
    }

    public Dictionary<long, long> UserCurrentFortress
    {
        get
        {
            return userCurrentFortress;
        }
    }

    public Dictionary<long, long> UserMarchingMap
    {
        get
        {
            return userMarchingMap;
        }
    }

    #endregion
    #region Initialization

    /// <summary>
    /// Subscribes the three push handlers. Dispose removes them, so the two calls belong in pairs.
    /// </summary>
    public void Initialize()
    {
        MessageHub.inst.GetPortByAction("sync_invasion").AddEvent(OnSyncInvasionJobsHandler);
        MessageHub.inst.GetPortByAction("sync_invasion_user").AddEvent(OnSyncUserInfo);
        MessageHub.inst.GetPortByAction("close_invasion").AddEvent(OnClosePushed);
    }

    /// <summary>
    /// Tears down the scene object first when one exists, then unsubscribes. It also clears the
    /// lists, dictionaries, times and flags so a later session starts empty.
    /// </summary>
    public void Dispose()
    {
        if (demonInvasionSystem)
        {
            OnExit();
        }

        MessageHub.inst.GetPortByAction("sync_invasion").RemoveEvent(OnSyncInvasionJobsHandler);
        MessageHub.inst.GetPortByAction("sync_invasion_user").RemoveEvent(OnSyncUserInfo);
        MessageHub.inst.GetPortByAction("close_invasion").RemoveEvent(OnClosePushed);
        logDatas.Clear();
        toBeSpawnMonsterDatas.Clear();
        userHasFortressedData.Clear();
        attackingSpecialMonsterDatas.Clear();
        attackingSpecialMonsterBackDatas.Clear();
        moving2PortalMonsters.Clear();
        monstersPassedFortress.Clear();
        waitingAndMoving2FortressMonsters.Clear();
        monsterBeginAttackTime = 0;
        monsterAppearTime = 0;
        isClosed = false;
        hasNewLog = false;
        userTroopMap.Clear();
        userCurrentFortress.Clear();
        userMarchingMap.Clear();

    }

    public void FireMonsterPassFortressEvent()
    {
        if(MonsterPassFortressPush != null)
        {
            MonsterPassFortressPush();
        }
    }

    /// <summary>
    /// Lets callers notify listeners that the open count changed; nothing else in this class raises
    /// the event.
    /// </summary>
    public void TriggerOpenCountChangeEvent()
    {
        if(OpenCountChangedEvent != null)
        {
            OpenCountChangedEvent();
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// True when the local player has a march in userMarchingMap; the loop gives the same answer as
    /// a key lookup.
    /// </summary>
    public bool IsMarching
    {
        get
        {
            bool result = false;
            foreach (var item in userMarchingMap)
            {
                if (item.Key == PlayerData.inst.uid)
                {
                    result = true;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Join count of the local player from the activity data; 0 when the player has not joined.
    /// </summary>
    public long CurrentJoinCount
    {
        get
        {
            long result = 0;
            if (ActivityManager.Instance.alliancePveData.UserJoinData.ContainsKey(PlayerData.inst.uid))
            {
                result = ActivityManager.Instance.alliancePveData.UserJoinData[PlayerData.inst.uid];
            }
            return result;
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Only marks the mode closed; what follows is left to readers of IsClosed.
    /// </summary>
    void OnClosePushed(object data)
    {
        isClosed = true;
    }

    /// <summary>
    /// Reads a 'users' table keyed by player id. It rebuilds the marches and adds stationed
    /// players. userMarchingMap is cleared first, but userCurrentFortress and userTroopMap are only
    /// ever added to here. That is why SendEnterInvasionRequest clears userCurrentFortress before
    /// calling this.
    /// </summary>
    void OnSyncUserInfo(object data)
    {
        Hashtable content = data as Hashtable;
        if (content == null)
            return;

        // Marches are re-derived from each sync, so a player absent from the sync drops out of the
        // map.
        userMarchingMap.Clear();
        if (content.ContainsKey("users"))
        {
            Hashtable users = content["users"] as Hashtable;
            if (users != null)
            {
                var etr = users.GetEnumerator();
                while (etr.MoveNext())
                {
                    long playerID;
                    // A key that does not parse leaves playerID at 0.
                    long.TryParse(etr.Key.ToString(), out playerID);
                    Hashtable info = etr.Value as Hashtable;
                    if (info != null && info.ContainsKey("troops")) 
                    {
                        Hashtable troops = info["troops"] as Hashtable;
                        // The first troops table seen for a player is kept; later syncs do not
                        // replace it.
                        if (!userTroopMap.ContainsKey(playerID))
                        {
                            userTroopMap.Add(playerID, troops);
                        }
                    }

                    if (info != null && info.ContainsKey("castleId"))
                    {
                        long fortressID = Utils.TryParseLong(info, "castleId");
                        long jobID = Utils.TryParseLong(info, "jobId");

                        // A castle with no job means the troop is stationed there. A castle id of
                        // 0 with no job records nothing.
                        if (jobID == 0 && fortressID != 0)
                        {
                            // The event fires only the first time a player is recorded, so a
                            // repeated sync for the same station raises nothing.
                            if (!userCurrentFortress.ContainsKey(playerID))
                            {
                                //fortress troop
                                userCurrentFortress.Add(playerID, fortressID);
                                if (UserFortressedEvent != null)
                                {
                                    UserFortressedEvent();
                                }
                            }
                        }
                        else if (jobID != 0)
                        {
                            // Any job id means the player has left on a march. The station entry
                            // is dropped and the job is kept in userMarchingMap.
                            if (userCurrentFortress.ContainsKey(playerID))
                            {
                                userCurrentFortress.Remove(playerID);
                            }

                            if (!userMarchingMap.ContainsKey(playerID))
                            {
                                userMarchingMap.Add(playerID, jobID);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Push handler for job syncs. It updates the shared activity data, rebuilds the job lists,
    /// picks out monsters still to spawn, and then raises the pass-fortress event if any monster is
    /// moving to the portal. FindNewMonstersToSpawn must run after DecodeJobs because it reads the
    /// list DecodeJobs just rebuilt.
    /// </summary>
    void OnSyncInvasionJobsHandler(object data)
    {
        Hashtable table = data as Hashtable;
        if (table == null)
            return;

        // Decoding into the shared activity data first keeps CurrentWave and the other properties
        // in step with the jobs decoded next.
        ActivityManager.Instance.alliancePveData.Decode(table);
        DecodeJobs(data);

        FindNewMonstersToSpawn();

        //Fire monsters pass the fortress
        if (moving2PortalMonsters.Count > 0)
        {
            FireMonsterPassFortressEvent();
        }
    }

    /// <summary>
    /// Adds every attack-job monster whose start time is still ahead of server time, skipping any
    /// the list already contains. The appear event fires only when the list ends up with exactly
    /// five entries. Five future attack jobs fire it; four or six do not.
    /// </summary>
    void FindNewMonstersToSpawn()
    {
        for (int i = 0; i < waitingAndMoving2FortressMonsters.Count; ++i)
        {
            if (NetServerTime.inst.ServerTimestamp < waitingAndMoving2FortressMonsters[i].startInvasionTime)
            {
                if (!toBeSpawnMonsterDatas.Contains(waitingAndMoving2FortressMonsters[i]))
                {
                    toBeSpawnMonsterDatas.Add(waitingAndMoving2FortressMonsters[i]);
                }
            }
        }

        if (toBeSpawnMonsterDatas.Count == 5)
        {
            FireMonsterAppearEvent();
        }
    }

    public void FireMonsterArriveAtPortalEvent()
    {
        if (MonsterArrivingAtPortalEvent != null)
        {
            MonsterArrivingAtPortalEvent();
        }
    }

    public void FireMonsterHpChangedEvent()
    {
        if (MonsterHpChangedEvent != null)
        {
            MonsterHpChangedEvent();
        }
    }

    /// <summary>
    /// Removes the first occurrence of the id; an id not in the list is ignored.
    /// </summary>
    public void RemoveDestoryedMonster(long monsterID)
    {
        if (monstersPassedFortress.Contains(monsterID))
        {
            monstersPassedFortress.Remove(monsterID);
        }
    }

    public void FireMonsterAppearEvent()
    {
        if(MonsterAppearPush != null)
        {
            MonsterAppearPush();
        }
    }

    public void FireNormalMonsterBattleEvent(MonsterBattleData battleData)
    {
        if(normalMonsterBattleEvent != null)
        {
            normalMonsterBattleEvent(battleData);
        }
    }

    public void FireSpecialMonsterBattleEvent(MonsterBattleData battleData)
    {
        if(specialMonsterBattleEvent != null)
        {
            specialMonsterBattleEvent(battleData);
        }
    }

    #endregion

    #region Threat Cache

    /// <summary>
    /// Callback for BundleManager while RequestEnter is loading. A successful load strips the
    /// extension and removes the name from the pending list, which advances the loading bar. A
    /// failure is only logged, and the name stays pending.
    /// </summary>
    public void OnBundleLoaded(string bundleName, bool success)
    {
        if (success)
        {
            bundleName = bundleName.Replace(EXTENSION, string.Empty);
            if (AllOtaBundles.Contains(bundleName))
            {
                AllOtaBundles.Remove(bundleName);
            }
        }
        else
        {
            Debug.LogError(string.Format("cache asset bundle failed: {0}", bundleName));
        }
    }

    #endregion

    #region User Info

    /// <summary>
    /// First fortress march belonging to the local player, or null when none was decoded.
    /// </summary>
    public UserFortressData GetMyTroop()
    {
        foreach(var item in userHasFortressedData)
        {
            if(item.uid == PlayerData.inst.uid)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Fortress id the local player is stationed in; 0 when not stationed.
    /// </summary>
    public long IsInFortress()
    {
        if(userCurrentFortress.ContainsKey(PlayerData.inst.uid))
        {
            return userCurrentFortress[PlayerData.inst.uid];
        }
        return 0;
    }

    #endregion

    #region Enter And Exit

    /// <summary>
    /// Does nothing when the game is already in the invasion mode. Otherwise it queues the required
    /// bundles, subscribes OnBundleLoaded, starts caching and shows the loading screen. The game
    /// mode switches, and the subscription is removed, in the loading screen's completion callback.
    /// </summary>
    public void RequestEnter()
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();

        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.AlliancePveMode)
        {
            // When assets are not loaded from bundles the pending list stays empty, so the
            // progress function reports 1 at once.
            AllOtaBundles.Clear();
            if (AssetManager.IsLoadAssetFromBundle)
            {
                AllOtaBundles.AddRange(RequiredOatBundleNames);
            }

            BundleManager.Instance.onBundleLoaded += OnBundleLoaded;
            foreach (var item in RequiredOatBundleNames)
            {
                BundleManager.Instance.CacheBundle(item);
            }
            //Show the loading screen while threat loading.
            LoadingScreen.Instance.Show(2, () =>
            {
                if (AllOtaBundles.Count <= 0)
                {
                    return 1f;
                }

                // With one required bundle, one pending gives 1 - 0/1 - 0.1 = 0.9, and zero
                // pending takes the branch above and gives 1. For any pending count the result is
                // at most 0.9, so the bar only reaches full once nothing is pending.
                return 1f - (float)((AllOtaBundles.Count - 1)) / RequiredOatBundleNames.Length - 0.1f;
            }, () =>
            {
                //Switch to the invasion mode after the bundles are loaded.
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.AlliancePveMode;
                BundleManager.Instance.onBundleLoaded -= OnBundleLoaded;
            });
            LoadingScreen.Instance.SetTip(Utils.XLAT("load_scene_tip"));
            LoadingScreen.Instance.MarkHide();
        }
    }

    /// <summary>
    /// Acts only in the invasion mode. The cloud cover runs, and inside its callback the caller's
    /// action runs before the mode switches back to city mode.
    /// </summary>
    public void RequestExit(System.Action callback = null)
    {
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.AlliancePveMode)
        {
            UIManager.inst.Cloud.CoverCloud(() =>
            {
                if(callback != null ) callback();
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            });
        }
    }

    /// <summary>
    /// Loads the system prefab, instantiates it and calls Setup. The HUD and focus methods check
    /// this component before using it.
    /// </summary>
    public void OnEnter()
    {
        var demonInvasionSystemResource = AssetManager.Instance.HandyLoad("Prefab/UI/Dialogs/Activity/DemonInvasionSystem", null);
        var demonInvasionSystemGO = Object.Instantiate(demonInvasionSystemResource) as GameObject;
        demonInvasionSystem = demonInvasionSystemGO.GetComponent<DemonInvasionSystem>();
        demonInvasionSystem.Setup();
    }

    /// <summary>
    /// Shuts down and destroys the system object when one exists, then closes popups and the dialog
    /// in either case.
    /// </summary>
    public void OnExit()
    {
        if (demonInvasionSystem)
        {
            demonInvasionSystem.Shutdown();
            Object.Destroy(demonInvasionSystem.gameObject);
            demonInvasionSystem = null;
        }
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
    }
    #endregion

    #region Data Coding

    /// <summary>
    /// Rebuilds the job-driven lists only when the payload has a 'jobs' key; without one, every
    /// list keeps its old contents. Each job is decoded, filtered to the handled event types and
    /// routed by type. Appear jobs only set times, and attack and pass-fortress jobs become monster
    /// records. The three march types become records that also raise their per-item event and
    /// refresh the local player's HUD.
    /// </summary>
    void DecodeJobs(object data)
    {
        Hashtable source = data as Hashtable;
        if (source != null && source.ContainsKey("jobs"))
        {
            // Cleared together so the lists match the new job list exactly; an empty 'jobs' array
            // leaves all six empty.
            toBeSpawnMonsterDatas.Clear();
            userHasFortressedData.Clear();
            moving2PortalMonsters.Clear();
            waitingAndMoving2FortressMonsters.Clear();
            attackingSpecialMonsterBackDatas.Clear();
            attackingSpecialMonsterDatas.Clear();
            ArrayList jobList = source["jobs"] as ArrayList;
            if (jobList != null && jobList.Count > 0)
            {
                for (int i = 0; i < jobList.Count; i++)
                {
                    AlliancePVEJob jobItem = new AlliancePVEJob();
                    jobItem.Decode(jobList[i] as Hashtable);

                    long eventType = jobItem.eventType;
                    // Types outside the handled range are ignored before reaching the switch.
                    if (eventType >= JOB_MONSTER_APPEAR && eventType <= JOB_ATTACK_SPECIAL_MONSTER_BACK)
                    {
                        switch (eventType)
                        {
                            case JOB_MONSTER_APPEAR:
                                MonsterAppearTime = jobItem.endTime;
                                MonsterBeginAttackTime = 0;
                                break;
                            case JOB_MONSTER_ATTACK:
                                MonsterBehaviourData m = CreateMonsterData(jobItem);
                                m.startInvasionTime = jobItem.startTime;
                                m.arriveAtFortressTime = jobItem.endTime;
                                m.jobEvent = AlliancePVEJobEvent.JOB_INVASION_MONSTER_SPAWN;
                                // Each attack job overwrites this value, so the last one in the
                                // list wins.
                                MonsterBeginAttackTime = jobItem.startTime;
                                waitingAndMoving2FortressMonsters.Add(m);
                                break;
                            case JOB_MONSTER_PASS_FORTRESS:
                                MonsterBehaviourData m2 = CreateMonsterData(jobItem);
                                m2.beginMove2PortalTime = jobItem.startTime;
                                m2.arriveAtPortalTime = jobItem.endTime;
                                m2.jobEvent = AlliancePVEJobEvent.JOB_INVASION_MONSTER_PASS_FORTRESS;
                                moving2PortalMonsters.Add(m2);

                                if (newArriveAtPortalEvent != null)
                                {
                                    newArriveAtPortalEvent(m2);
                                }
                                break;
                            case JOB_USER_FORTRESS:
                                UserFortressData info = new UserFortressData();
                                info.Decode(jobItem.trace);
                                info.startTime = jobItem.startTime;
                                info.endTime = jobItem.endTime;
                                info.jobID = jobItem.jobID;
                                info.jobEvent = AlliancePVEJobEvent.JOB_USER_FORTRESS;

                                userHasFortressedData.Add(info);

                                if (newUserMarchToFortressEvent != null)
                                {
                                    newUserMarchToFortressEvent(info);
                                }

                                // The HUD refresh applies only to the local player and only while
                                // the system object exists.
                                UpdateFortressHUD(info);
                                break;
                            case JOB_ATTACK_SPECIAL_MONSTER:
                                AttckingSpecialMonsterData aInfo = new AttckingSpecialMonsterData();
                                aInfo.Decode(jobItem.trace);
                                aInfo.startTime = jobItem.startTime;
                                aInfo.endTime = jobItem.endTime;
                                aInfo.jobID = jobItem.jobID;
                                aInfo.jobEvent = AlliancePVEJobEvent.JOB_ATTACK_SPECIAL_MOSNTER;
                                attackingSpecialMonsterDatas.Add(aInfo);

                                if(newUserMarchToSpecialMosterEvent != null)
                                {
                                    newUserMarchToSpecialMosterEvent(aInfo);
                                }

                                UpdateSpecialMonsterHUD(aInfo);
                                break;
                            case JOB_ATTACK_SPECIAL_MONSTER_BACK:
                                AttckingSpecialMonsterBackData bInfo = new AttckingSpecialMonsterBackData();
                                bInfo.Decode(jobItem.trace);
                                bInfo.startTime = jobItem.startTime;
                                bInfo.endTime = jobItem.endTime;
                                bInfo.jobID = jobItem.jobID;
                                bInfo.jobEvent = AlliancePVEJobEvent.JOB_ATTACK_SPECIAL_MONSTER_BACK;
                                attackingSpecialMonsterBackDatas.Add(bInfo);

                                if(newUserMarchFromSpecialMonsterEvent != null)
                                {
                                    newUserMarchFromSpecialMonsterEvent(bInfo);
                                }

                                UpdateSpecialMonsterBackHUD(bInfo);
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Asks listeners to resync march visuals, raising one event per record kind and skipping kinds
    /// with no records.
    /// </summary>
    public void SyncUserMarches()
    {
        if (userHasFortressedData.Count > 0 && SyncUserToFortressMarchEvent != null)
        {
            SyncUserToFortressMarchEvent();
        }

        if(attackingSpecialMonsterDatas.Count > 0 && SyncUserToSpecialMonsterMarchEvent != null)
        {
            SyncUserToSpecialMonsterMarchEvent();
        }

        if(attackingSpecialMonsterBackDatas.Count > 0 && SyncUserFromSpecialMonsterMarchEvent != null)
        {
            SyncUserFromSpecialMonsterMarchEvent();
        }
    }

    /// <summary>
    /// Builds a monster record from the job's trace table. Absent keys leave the record's defaults,
    /// and a null trace gives an empty record.
    /// </summary>
    MonsterBehaviourData CreateMonsterData(AlliancePVEJob jobItem)
    {
        Hashtable tempHash = jobItem.trace;
        MonsterBehaviourData monsterData = new MonsterBehaviourData();
        if (tempHash != null)
        {
            if (tempHash.ContainsKey("castle"))
            {
                monsterData.fortressID = Utils.TryParseLong(tempHash, "castle");
            }

            if (tempHash.Contains("monsterId"))
            {
                monsterData.monsterID = Utils.TryParseLong(tempHash, "monsterId");
            }

            if (tempHash.ContainsKey("monsterAmount"))
            {
                monsterData.monsterCount = Utils.TryParseLong(tempHash, "monsterAmount");
            }

            if (tempHash.ContainsKey("stage"))
            {
                monsterData.stage = Utils.TryParseLong(tempHash, "stage");
            }
        }
        return monsterData;
    }

    /// <summary>
    /// Replaces logDatas with one decoded entry per element of the array. Null or non-array data
    /// leaves the old log in place.
    /// </summary>
    void DecodeLogData(object data)
    {
        if (data == null)
            return;

        ArrayList source = data as ArrayList;
        if (source == null)
            return;

        logDatas.Clear();
        for (int i = 0; i < source.Count; i++)
        {
            DemonBattleLogData item = new DemonBattleLogData();
            item.Decode(source[i] as Hashtable);
            logDatas.Add(item);
        }
    }

    #endregion

    #region Public Requests

    /// <summary>
    /// Each request below handles its reply the same way: on success it decodes what it needs and
    /// then calls back. The callback runs only when ret is true, so a failed request never reaches
    /// it.
    /// </summary>
    public void SendPresetOpenTimeRequest(Hashtable param, System.Action<bool, object> callback, bool blockScreen = true)
    {
        MessageHub.inst.GetPortByAction("Invasion:setPreOpenTime").SendRequest(param, (ret, data) =>
        {
            if (ret)
            {
                ActivityManager.Instance.alliancePveData.Decode(data as Hashtable);
                if (callback != null) callback(ret, data);
            }
        }, blockScreen);
    }

    /// <summary>
    /// Activate the invasion.
    /// </summary>
    /// <param name="param"></param>
    /// <param name="callback"></param>
    /// <param name="blockScreen"></param>
    public void SendActivateInvasionRequest(Hashtable param, System.Action<bool, object> callback, bool blockScreen = true)
    {
        MessageHub.inst.GetPortByAction("Invasion:openActivity").SendRequest(param, (ret, data) =>
        {
            if (ret)
            {
                ActivityManager.Instance.alliancePveData.Decode(data as Hashtable);
                if (callback != null) callback(ret, data);
            }
        }, blockScreen);
    }

    /// <summary>
    /// Get all base information when enter the map
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="blockScreen"></param>
    public void SendEnterInvasionRequest(System.Action<bool, object> callback, bool blockScreen = true)
    {
        // Entry sync. It decodes the shared activity data, clears stationed players, then reads
        // 'users' and 'jobs' from the same reply. The clear matters because OnSyncUserInfo only
        // adds station entries, so stale entries from earlier would otherwise remain.
        MessageHub.inst.GetPortByAction("Invasion:enter").SendRequest(null, (ret, data) =>
        {
            if (ret)
            {
                ActivityManager.Instance.alliancePveData.Decode(data as Hashtable);

                userCurrentFortress.Clear();

                OnSyncUserInfo(data);

                DecodeJobs(data);

                if (callback != null) callback(ret, data);
            }
        }, blockScreen);
    }

    public void SendGetLogListRequest(System.Action<bool, object> callback, bool blockScreen = true)
    {
        // Log data is decoded before the callback, so the callback can read logDatas.
        MessageHub.inst.GetPortByAction("Invasion:getLogList").SendRequest(null, (ret, data) =>
        {
            if (ret)
            {
                DecodeLogData(data);
                if (callback != null) callback(ret, data);
            }
        }, blockScreen);
    }

    public void SendGetFortressDataRequest(Hashtable param, System.Action<bool, object> callback, bool blockScreen = true)
    {
        // The reply is passed to the callback raw; nothing is cached here.
        MessageHub.inst.GetPortByAction("Invasion:getCastleDetail").SendRequest(param, (ret, data) =>
        {
            if (ret)
            {
                if (callback != null) callback(ret, data);
            }
        }, blockScreen);
    }

    public void SendAttackSpecialMonsterRequest(Hashtable param, System.Action<bool, object> callback, bool blockScreen = true)
    {
        // The reply goes into the shared activity data before the callback runs.
        MessageHub.inst.GetPortByAction("Invasion:attackGoldMonster").SendRequest(param, (ret, data) =>
         {
             if (ret)
             {
                 ActivityManager.Instance.alliancePveData.Decode(data as Hashtable);
                 if (callback != null) callback(ret, data);
             }
        }, blockScreen);
    }

    public void SendMarchRequest(Hashtable param, System.Action<bool, object> callback, bool blockScreen = true)
    {
        MessageHub.inst.GetPortByAction("Invasion:sendReinforce").SendRequest(param, (ret, data) =>
        {
            if (ret)
            {
                ActivityManager.Instance.alliancePveData.Decode(data as Hashtable);

                if (callback != null) callback(ret, data);
            }
        }, blockScreen);
    }

    /// <summary>
    /// Close time minus server time, clamped at 0. A close time of 1000 with server time 1200 gives
    /// -200, which is returned as 0.
    /// </summary>
    public long GetRemainTime()
    {
        long result = 0;
        if (ActivityManager.Instance.alliancePveData != null)
        {
            result = ActivityManager.Instance.alliancePveData.CloseTime - NetServerTime.inst.ServerTimestamp;
        }

        if (result < 0)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Alliance score from the activity data; 0 when that data is null.
    /// </summary>
    public long CurrentScore
    {
        get
        {
            long result = 0;
            if (ActivityManager.Instance.alliancePveData != null)
            {
                result = ActivityManager.Instance.alliancePveData.AllianceScore;
            }

            return result;
        }
    }

    /// <summary>
    /// Builds one display entry per configured reward tier, in table order. A tier is finished when
    /// its target is at or below the score, and finishing a tier clears the flag on the entry
    /// before it. With targets 100, 200, 300 and a score of 250, only the second entry ends up
    /// finished.
    /// </summary>
    public List<GroupRewardData> GetGroupRewardData()
    {
        List<GroupRewardData> grdList = new List<GroupRewardData>();

        long groupID = 58500001;

        if (ActivityManager.Instance.alliancePveData != null)
        {
            groupID = ActivityManager.Instance.alliancePveData.InvadeGroupID;
        }

        if (groupID == 0)
        {
            groupID = 58500001;
        }
        List<DemonInvadeRewardsInfo> infoList = ConfigManager.inst.DB_DemonInvadeRewards.GetList();
        for (int i = 0; i < infoList.Count; i++)
        {
            DemonInvadeRewardsInfo info = infoList[i];
            GroupRewardData data = new GroupRewardData();
            data.IsFinish = info.TargetScore <= CurrentScore;
            if (data.IsFinish && grdList.Count > 0)//Change the last node to false
            {
                grdList[grdList.Count - 1].IsFinish = false;
            }
            // Titles number the tiers from one in Roman numerals.
            data.Title = Utils.XLAT("event_fallen_knight_points_reward", 0, Utils.GetRomaNumeralsBelowTen(i + 1));
            data.Rewards = info.GetIconData();
            data.TargetScore = Utils.XLAT("event_fallen_knight_required_alliance_points", 0, info.TargetScore);
            grdList.Add(data);
        }

        return grdList;
    }

    /// <summary>
    /// Update the timer HUD which indicates current march status.
    /// </summary>
    /// <param name="info"></param>
    public void UpdateFortressHUD(UserFortressData info)
    {
        // Only the local player's march is shown. The duration comes from the configured
        // PlayerMoveTime rather than the job's end time, and troopType 1 marks a fortress march.
        if(null != demonInvasionSystem && info.uid == PlayerData.inst.uid)
        {
            DemonInvasionHUD.TimerHUDData hudData = new DemonInvasionHUD.TimerHUDData();
            hudData.startTime = info.startTime;
            hudData.duration = PlayerMoveTime;
            hudData.troopType = 1;
            
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", info.toFortressID.ToString());
            // The fortress id fills parameter '0' of the localized text.
            hudData.content = ScriptLocalization.GetWithPara("demon_invade_stronghold_num", para);

            demonInvasionSystem.UpdateHUD(hudData);
        }
    }

    /// <summary>
    /// Shows the local player's march to a special monster, with troopType 2 and the duration taken
    /// from the job's own times.
    /// </summary>
    public void UpdateSpecialMonsterHUD(AttckingSpecialMonsterData info)
    {
        if (null != demonInvasionSystem && info.uid == PlayerData.inst.uid)
        {
            DemonInvasionHUD.TimerHUDData hudData = new DemonInvasionHUD.TimerHUDData();
            hudData.startTime = info.startTime;
            hudData.duration = info.endTime - info.startTime;
            hudData.troopType = 2;

            // Returns without updating the HUD when the special-monster table or the slot entry is
            // missing. The slot is looked up by toSlotID as a string key.
            Hashtable source = ActivityManager.Instance.alliancePveData.SpecialMonsters;
            if (source == null)
                return;
            Hashtable data = source[info.toSlotID.ToString()] as Hashtable;
            if (data == null)
                return;
            int id = int.Parse(data["monster_id"].ToString());
            DemonInvadeMonsterMainInfo monsterMainInfo = ConfigManager.inst.DB_demonInvadeMonsterMain.Get(id);
            DemonInvadeMonsterTypeInfo monsterTypeInfo = monsterMainInfo != null ? ConfigManager.inst.DB_demonInvadeMonsterType.GetByType(monsterMainInfo.type, monsterMainInfo.bossType) : null;
            // The name is set only when both config rows are found; otherwise the HUD gets no
            // content text.
            if (monsterMainInfo != null && monsterTypeInfo != null)
            {
                hudData.content = monsterTypeInfo.LocName;
            }

            demonInvasionSystem.UpdateHUD(hudData);
        }
    }

    /// <summary>
    /// Shows the local player's return march, with troopType 3 and the duration from the job's
    /// times.
    /// </summary>
    public void UpdateSpecialMonsterBackHUD(AttckingSpecialMonsterBackData info)
    {
        if(null != demonInvasionSystem && info.uid == PlayerData.inst.uid)
        {
            DemonInvasionHUD.TimerHUDData hudData = new DemonInvasionHUD.TimerHUDData();
            hudData.startTime = info.startTime;
            hudData.duration = info.endTime - info.startTime;
            hudData.troopType = 3;
            // A target castle id of 0 means the return march goes to the portal.
            if (info.toCastleID == 0)
            {
                hudData.content = Utils.XLAT("battle_report_demon_invade_portal");
            }
            else
            {
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("0", info.toCastleID.ToString());
                hudData.content = ScriptLocalization.GetWithPara("demon_invade_stronghold_num", para);
            }

            demonInvasionSystem.UpdateHUD(hudData);
        }
    }

    /// <summary>
    /// Focus my troop when click HUD.
    /// </summary>
    public void FocusMyTroop()
    {
        if(null != demonInvasionSystem)
        {
            demonInvasionSystem.FocusMyTroop();
        }
    }

    /// <summary>
    /// Focus my city when click HUD.
    /// </summary>
    public void FocusMyCity()
    {
        // Focus happens only while the local player is stationed, and uses that fortress id.
        if (null != demonInvasionSystem && userCurrentFortress.ContainsKey(PlayerData.inst.uid))
        {
            demonInvasionSystem.FocusMyCity(userCurrentFortress[PlayerData.inst.uid]);
        }
    }

    /// <summary>
    /// Number of players listed for the fortress; 0 when the map is null, empty or lacks the id.
    /// </summary>
    public int GetUserAccountInFortress(int fortressID)
    {
        int result = 0;
        Dictionary<long, List<long>> dictData = ActivityManager.Instance.alliancePveData.CastleUserMap;
        if (dictData != null && dictData.Count > 0 && dictData.ContainsKey(fortressID))
        {
            result = dictData[fortressID].Count;
        }
        return result;
    }


    /// <summary>
    /// The defenders of a fortress, each with the size of its troops (0 when unknown).
    /// </summary>
    public Dictionary<long, long> GetAllUserInFortress(long fortressID)
    {
        // Returns null, not an empty dictionary, when the fortress has no entry. For each listed
        // player the numeric troop values are summed and other values are skipped, so troops of
        // '10' and '5' give 15.
        Dictionary<long, List<long>> dictData = ActivityManager.Instance.alliancePveData.CastleUserMap;
        if (dictData == null || !dictData.ContainsKey(fortressID))
            return null;
        Dictionary<long, long> result = new Dictionary<long, long>();
        foreach (long uid in dictData[fortressID])
        {
            long count = 0;
            Hashtable troops;
            if (userTroopMap.TryGetValue(uid, out troops) && troops != null)
            {
                foreach (DictionaryEntry troop in troops)
                {
                    long value;
                    if (troop.Value != null && long.TryParse(troop.Value.ToString(), out value))
                        count += value;
                }
            }
            result[uid] = count;
        }
        return result;
    }

    /// <summary>
    /// True only when the fortress entry exists and lists this player id.
    /// </summary>
    public bool IsUserInFortress(long uid, int fortressID)
    {
        Dictionary<long, List<long>> dictData = ActivityManager.Instance.alliancePveData.CastleUserMap;
        return dictData != null && dictData.ContainsKey(fortressID) && dictData[fortressID].Contains(uid);
    }

    #endregion
}
