/*
 * Client-side controller for the alliance 1v1 battle map. It reads tuning values from game config
 * and drives a multi-step entry into a battle room, using requests and a separate server
 * connection. It also answers area, teleport cost, building score and march questions for the UI.
 * Entry runs Enter, condition checks, room details, user verification, a landing lookup, and
 * finally a teleport that loads asset bundles and switches the game mode. Server pushes and
 * connection events update shared fields such as entry coordinates, monster timers and tile
 * caches, and delegate fields tell listeners. Initialize must run before use, and Dispose undoes
 * its subscriptions.
 */
using DB;
using DragonKnightAssetLoader;
using Newtonsoft.Json;
using System.Collections;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// Holds all per-session state in one instance. Tuning values live in static fields that InitConfig
/// fills, so they are shared across instances and survive Dispose.
/// </summary>
public class Alliance1v1MapManager
{
    /// <summary>
    /// Backing field for the singleton; the getter creates it on first access, with no locking.
    /// </summary>
    private static Alliance1v1MapManager instance;

    public static Alliance1v1MapManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Alliance1v1MapManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Starts true and becomes false after a verification attempt finishes, whether it succeeds or
    /// fails. It decides whether room details go through SendRequest or SendLoader. It also decides
    /// whether a successful verification continues to the landing lookup and teleport.
    /// </summary>
    private bool _isFirstTime = true;
    /// <summary>
    /// Set by a disconnect and cleared by a connect. While set, OnSecond counts ticks and
    /// periodically calls RetryEnter again.
    /// </summary>
    private bool _startRetry = false;
    /// <summary>
    /// Counts OnSecond ticks while retrying. It is reset to 0 on reconnect and each time a retry
    /// fires.
    /// </summary>
    private int _retryCounter = 0;

    /// <summary>
    /// Reset by Enter(true) and set by CheckFallenKnight before it prompts or continues. The second
    /// pass through CheckCondition therefore skips the prompt and goes on to the room checks.
    /// </summary>
    private bool _fallenKnightChecked = false;

    /// <summary>
    /// Rebuilt whole by each successful RequestMiniMapData; stays null until the first one.
    /// </summary>
    private Alliance1v1MiniMapCity[] _miniMapCityList;
    /// <summary>
    /// Holds only non-low monsters, because low ones are filtered out while parsing.
    /// </summary>
    private Alliance1v1MiniMapMonster[] _miniMapMonsterList;
    /// <summary>
    /// Cached by HighMonsterInfo after its first config lookup.
    /// </summary>
    private Alliance1v1MonsterInfo _highMonsterInfo;

    /// <summary>
    /// Invoked only after both the city and monster lists of a mini-map response were parsed. An
    /// early return on missing data skips it.
    /// </summary>
    public System.Action OnRequestMiniMapData;

    /// <summary>
    /// Compared against EnterRegion. CheckInMySafeArea treats region A's safe strip as the low-x
    /// edge and region B's as the high-x edge.
    /// </summary>
    public const string REGION_A = "ARegion";
    public const string REGION_B = "BRegion";

    /// <summary>
    /// Width in tiles of each safe strip at the two x edges of the kingdom. It is static and set by
    /// InitConfig.
    /// </summary>
    public static long SAFE_AREA_WIDTH;

    /// <summary>
    /// The numeric value is what RequestSwitchScene sends as "state".
    /// </summary>
    public enum Alliance1v1Scene
    {
        City = 1,
        Map = 2,
    }

    /// <summary>
    /// Copies every 1v1 tuning value from the game config table into the static fields. Initialize
    /// calls it last, after all subscriptions. Until it runs, the static longs are 0 and the march
    /// ratios keep their 1f defaults.
    /// </summary>
    public void InitConfig()
    {
        // Both basic building speeds are scaled by 60 here, so GetBuildingBasicSpeed returns the
        // scaled value.
        BASIC_THRONE_SPEED = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_throne_basic_speed") * 60;
        BASIC_TOWER_SPEED = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_tower_basic_speed") * 60;
        // The score step length is 60 times the config value; a config value of 5 gives
        // ADD_DURATION = 300. GetBuildingScoreLeftTime uses it as a modulus and a divisor, so it
        // must not end up 0.
        ADD_DURATION = 60 * ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_add_score_rate1");
        ADD_RATIO = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_add_score_rate2");

        SAFE_AREA_WIDTH = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_safety_zone_width");

        TELEPORT_FREE_TIMES = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_migrate_free_times");
        TELEPORT_INIT_ITEM_COST = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_migrate_consume_item_value");
        TELEPORT_INCR_ITEM_COST = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_migrate_consume_item_increment_num");
        TELEPORT_MAX_ITEM_COST = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_migrate_consume_item_max");

        TELEPORT_INIT_GOLD_COST = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_migrate_cost_gold");
        TELEPORT_INCR_GOLD_COST = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_migrate_increment_gold");
        TELEPORT_MAX_GOLD_COST = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_migrate_cost_gold_max");

        TELEPORT_ITEM_ID = ConfigManager.inst.DB_GameConfig.GetStringValue("alliance_1v1_migrate_consume_item_id");
        TELEPORT_ITEM_ID_PERMANENT = ConfigManager.inst.DB_GameConfig.GetStringValue("alliance_1v1_migrate_consume_item_id_permanent");

        MEDIUM_REFRESH_TIME = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_mid_monster_refresh_time");
        MEDIUM_REFRESH_INTERVAL_TIME = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_mid_monster_refresh_interval_time");
        MEDIUM_EXIST_TIME = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_mid_monster_exist_time");

        MEDIUM_MONSTER_AX = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_monster_fire_coordinate_x");
        MEDIUM_MONSTER_AY = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_monster_fire_coordinate_y");
        MEDIUM_MONSTER_BX = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_monster_water_coordinate_x");
        MEDIUM_MONSTER_BY = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_monster_water_coordinate_y");

        HIGH_MONSTER_AX = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_high_monster_1_coordinate_x");
        HIGH_MONSTER_AY = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_high_monster_1_coordinate_y");
        HIGH_MONSTER_BX = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_high_monster_2_coordinate_x");
        HIGH_MONSTER_BY = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_high_monster_2_coordinate_y");

        MONSTER_ATTACK_RADIUS = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_attack_zone_radius");
        MONSTER_AREA_CD = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_attack_zone_tile_cd_time");

        MARCH_SPEED_RATIO_1 = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_march_ratio_1");
        MARCH_SPEED_RATIO_2 = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_march_ratio_2");
        MARCH_SPEED_RATIO_3 = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_march_ratio_3");
        MARCH_SPEED_RATIO_4 = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_march_ratio_4");
        MARCH_SPEED_RATIO_5 = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_march_ratio_5");
        MARCH_SPEED_RATIO_6 = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_march_ratio_6");

        // Ratios 1 and 3 to 6 are raised to at least 1f, so a config value of 0.5 becomes 1. Ratio
        // 2 is used as read.
        MARCH_SPEED_RATIO_1 = Math.Max(1f, MARCH_SPEED_RATIO_1);
        MARCH_SPEED_RATIO_3 = Math.Max(1f, MARCH_SPEED_RATIO_3);
        MARCH_SPEED_RATIO_4 = Math.Max(1f, MARCH_SPEED_RATIO_4);
        MARCH_SPEED_RATIO_5 = Math.Max(1f, MARCH_SPEED_RATIO_5);
        MARCH_SPEED_RATIO_6 = Math.Max(1f, MARCH_SPEED_RATIO_6);

        // The rally times are read as longs and narrowed to int.
        RALLY_TIME_1 = (int)ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_rally_time1");
        RALLY_TIME_2 = (int)ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_rally_time2");
        RALLY_TIME_3 = (int)ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_rally_time3");
        RALLY_TIME_4 = (int)ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_rally_time4");
    }

    /// <summary>
    /// Resets the entry flags and subscribes every handler this class relies on. Each subscription
    /// has a matching removal in Dispose, so the two should be kept in step. Calling Initialize
    /// twice without Dispose would add each handler twice.
    /// </summary>
    public void Initialize()
    {
        _isPushEnterDataReady = false;
        IsInAlliance1v1Teleport = false;

        // Server push actions for teleport notices, leaving the map, attack-zone closing, entry
        // data and monster cooldown refresh.
        MessageHub.inst.GetPortByAction("ava_teleport").AddEvent(OnTeleport);
        MessageHub.inst.GetPortByAction("leave_ava_map").AddEvent(OnLeaveAVAMap);
        MessageHub.inst.GetPortByAction("closeAttackZone").AddEvent(OnAttackZoneClosed);
        MessageHub.inst.GetPortByAction("avaPushEnterData").AddEvent(OnEnterData);
        MessageHub.inst.GetPortByAction("avaMonsterRefreshCoolDown").AddEvent(OnRefreshMonsterCD);

        // Connection events for the 1v1 server. Connect triggers verification; disconnect starts
        // the retry loop.
        NewNetworkManager.Instance.OnServerConnected += OnServerConnected;
        NewNetworkManager.Instance.OnServerDisconnected += OnServerDisconnected;
        NewNetworkManager.Instance.OnEntityCreated += OnEntityCreated;
        NewNetworkManager.Instance.OnEntityUpdated += OnEntityUpdated;

        RequestManager.inst.WithOutPopupEvent += OnServerExeptionHandler;
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
        Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated += OnActivityDataUpdated;
        ActivityManager.Instance.onActivityDataUpdate += OnActivityDataUpdate;

        // If Oscillator is not available at this point, the per-second retry and the per-frame
        // cache notification are never hooked up.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent += OnUpdate;
        }

        InitConfig();
    }

    /// <summary>
    /// Clears the current medium monster and the entry flags, then removes every subscription made
    /// by Initialize. The static config values and the tile caches are left untouched.
    /// </summary>
    public void Dispose()
    {
        CurrentMediumMonsterInfo = null;

        _isPushEnterDataReady = false;
        IsInAlliance1v1Teleport = false;

        MessageHub.inst.GetPortByAction("ava_teleport").RemoveEvent(OnTeleport);
        MessageHub.inst.GetPortByAction("leave_ava_map").RemoveEvent(OnLeaveAVAMap);
        MessageHub.inst.GetPortByAction("closeAttackZone").RemoveEvent(OnAttackZoneClosed);
        MessageHub.inst.GetPortByAction("avaPushEnterData").RemoveEvent(OnEnterData);
        MessageHub.inst.GetPortByAction("avaMonsterRefreshCoolDown").RemoveEvent(OnRefreshMonsterCD);

        NewNetworkManager.Instance.OnServerConnected -= OnServerConnected;
        NewNetworkManager.Instance.OnServerDisconnected -= OnServerDisconnected;
        NewNetworkManager.Instance.OnEntityCreated -= OnEntityCreated;
        NewNetworkManager.Instance.OnEntityUpdated -= OnEntityUpdated;

        RequestManager.inst.WithOutPopupEvent -= OnServerExeptionHandler;
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
        // This handler is added in OnGameModeReady, not in Initialize, but it is removed here with
        // the rest.
        Alliance1v1MapData.MapData.OnEnterKingdomBlock -= OnEnterKingdomBlock;
        Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated -= OnActivityDataUpdated;
        ActivityManager.Instance.onActivityDataUpdate -= OnActivityDataUpdate;

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= OnUpdate;
        }

        // Dropping the cached ground makes the next MapGround access look it up again in the new
        // map.
        _mapGround = null;
    }

    /// <summary>
    /// On each successful connect it verifies the user again and hides the retry indicator. It also
    /// stops the retry loop and resets its counter.
    /// </summary>
    private void OnServerConnected()
    {
        EnterVerify();
        NewNetworkManager.Instance.HideNetworkRetry();
        NetWorkDetector.Instance.SaveRUMData("wrpc_connect_server_success", "[1v1]connect success, server ip: " + Alliance1v1ActivityPayload.Instance.ServerIP, "200", 0, 0, 0);
        _startRetry = false;
        _retryCounter = 0;
    }

    /// <summary>
    /// Tries to re-enter right away and then arms the retry loop. The connected flag only affects
    /// logging: false adds an error log and a connection-failure metric.
    /// </summary>
    private void OnServerDisconnected(bool connected)
    {
        RetryEnter();
        _startRetry = true;

        if(!connected)
        {
            D.Error("[1v1]connect server failed, server ip: " + Alliance1v1ActivityPayload.Instance.ServerIP);
            NetWorkDetector.Instance.SaveRUMData("wrpc_connect_server_fail", "[1v1]connect server failed, server ip: " + Alliance1v1ActivityPayload.Instance.ServerIP, "200", 0, 0, 0);
        }
    }

    /// <summary>
    /// While retrying, each tick adds 1 and the counter is compared with 5. On the sixth tick it
    /// exceeds 5, resets to 0 and retries, so a retry happens about every six ticks.
    /// </summary>
    private void OnSecond(int time)
    {
        if(_startRetry)
        {
            _retryCounter++;
            if(_retryCounter > 5)
            {
                _retryCounter = 0;
                RetryEnter();
            }
        }
    }

    /// <summary>
    /// Coalesces cache changes. UpdateTileData and RemoveTileData only set the dirty flag, and
    /// listeners get at most one OnCacheRefreshed call per update tick. The flag is cleared even
    /// when nobody listens.
    /// </summary>
    private void OnUpdate(double t)
    {
        if(_isCacheDirty)
        {
            if(OnCacheRefreshed != null)
            {
                OnCacheRefreshed();
            }
            _isCacheDirty = false;
        }
    }

    /// <summary>
    /// Re-enters only when city data is loaded, the player is in a 1v1 match, the 1v1 server is
    /// disconnected, and the device has a connection. It uses Enter(false), which skips the
    /// condition checks and landing lookup.
    /// </summary>
    private void RetryEnter()
    {
        if(PlayerData.inst != null && PlayerData.inst.CityData.IsMyCityDataAvailable && PlayerData.inst.IsInAlliance1v1)
        {
            if (!NewNetworkManager.Instance.IsConnected && NetWorkDetector.Instance.IsConnectionAvailable)
            {
                Enter(false);
                NewNetworkManager.Instance.ShowNetworkRetry();
            }
        }
    }

    /// <summary>
    /// Creation and update are handled the same way.
    /// </summary>
    private void OnEntityCreated(Lanroren.IEntity entity)
    {
        OnEntityUpdated(entity);
    }

    /// <summary>
    /// Keeps the latest match entity and ignores every other entity type.
    /// </summary>
    private void OnEntityUpdated(Lanroren.IEntity entity)
    {
        if (entity is data.MatchEntity)
        {
            MatchEntity = entity as data.MatchEntity;
        }
    }

    /// <summary>
    /// Maps three server error numbers to toasts about monster troop limits. Every other error
    /// number is ignored here.
    /// </summary>
    private void OnServerExeptionHandler(long errorNum)
    {
        switch(errorNum)
        {
            case 4800191://idx_junior_monster_num_reach
                UI.UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_junior_monster_one_troops"));
                break;
            case 4800201://idx_mid_monster_num_reach
                UI.UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_mid_monster_one_troops"));
                break;
            case 4800211://idx_senior_monster_num_reach
                UI.UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_senior_monster_one_troops"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs after every game mode load while the player is in a 1v1 match. A reload that follows
    /// RequestEnter, or one that happens while disconnected, re-runs the entry chain without
    /// first-time steps. Otherwise it only reports the current scene to the server.
    /// </summary>
    private void OnGameModeReady()
    {
        if (PlayerData.inst.IsInAlliance1v1)
        {
            //进入地图
            if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
            {
                //第一次进入地图，监听大地块进入的事件
                Alliance1v1MapData.MapData.OnEnterKingdomBlock += OnEnterKingdomBlock;
            }

            // IsEntering is set by a successful RequestEnter and cleared only by a successful
            // verification, so a failed verification makes the next reload try again.
            if(IsEntering || !NewNetworkManager.Instance.IsConnected)
            {
                Enter(false);
            }
            else
            {
                SwitchScene();
            }
        }
    }

    /// <summary>
    /// Shows the preparation banner during the preparation phase and the battle banner at other
    /// times.
    /// </summary>
    private void OnEnterKingdomBlock()
    {
        var preparing = CheckInPreparationPhase();
        ShowSafeAreaBorder(preparing);
    }

    /// <summary>
    /// Switches the safe-area banner to its battle state whenever activity data reports that this
    /// player is fighting.
    /// </summary>
    private void OnActivityDataUpdated()
    {
        if(ActivityManager.Instance.alliance1v1Data.IsSelfFighting)
        {
            //显示战斗状态的横幅
            ShowSafeAreaBorder(false);
        }
    }

    /// <summary>
    /// Overwrites EnterRegion from signup data on every activity update. It can therefore replace
    /// the region that the landing lookup stored.
    /// </summary>
    private void OnActivityDataUpdate()
    {
        EnterRegion = ActivityManager.Instance.alliance1v1Data.SignupData.AvaRegion;
    }

    // 发起进入AVA地图的请求，当前位于城内时
    public void RequestEnter(long x, long y)
    {
        // Asks the server to let the player into the room at the given tile. On success it marks
        // the session as entering and schedules a lite restart. The rest of entry continues from
        // OnGameModeReady after the restart; on failure nothing changes.
        Hashtable postData = Utils.Hash(
            "x", x,
            "y", y
        );

        RequestManager.inst.SendRequest("Ava:enterRoom", postData, (bool ret, object data) =>
        {
            if (ret)
            {
                IsEntering = true;
                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
                // 以下逻辑在RestartGame后进入OnGameModeReady进行
            }
        }, true);
    }

    public void RequestLeave(bool force = false)
    {
        // The force flag is sent as a boolean here, while RequestQuit sends it as 1 or 0.
        Hashtable postData = new Hashtable();
        postData.Add("force", force);

        // On success it reports the City scene, stores a flag in per-user prefs, and schedules a
        // lite restart. On failure nothing happens.
        RequestManager.inst.SendRequest("Ava:leaveRoom", postData, (bool ret, object data) =>
        {
            if (ret)
            {
                RequestSwitchScene(Alliance1v1Scene.City);
                PlayerPrefsEx.SetIntByUid("alliance_1v1_war_start_flag", 1);

                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            }
        }, true);
    }

    /// <summary>
    /// Sends the teleport with a mode string, one of the TELEPORT_MODE_* values. On success the
    /// returned migrateTimes count is stored, and the cost getters use it. onComplete runs only
    /// when the request succeeds.
    /// </summary>
    public void RequestTeleport(long x, long y, string mode, System.Action<bool, object> onComplete)
    {
        Hashtable postData = Utils.Hash(
            "x", x,
            "y", y,
            "migrateMode", mode
        );

        RequestManager.inst.SendRequest("Ava:relocateCity", postData, (bool ret, object data) =>
        {
            if (ret)
            {
                if(data != null)
                {
                    Hashtable retData = data as Hashtable;

                    // Starts at 0, so a response without migrateTimes resets the stored count, as
                    // far as UpdateData leaves the default in place.
                    long teleportTimes = 0;
                    DatabaseTools.UpdateData(retData, "migrateTimes", ref teleportTimes);

                    ActivityManager.Instance.alliance1v1Data.TmpStashData.TeleportTimes = teleportTimes;
                }

                if (onComplete != null)
                {
                    onComplete(ret, data);
                }
            }
        }, true);
    }

    public void RequestQuit(bool force)
    {
        Hashtable postData = Utils.Hash(
            "force", force ? 1 : 0
        );

        // On success it only schedules a lite restart, without the scene switch or the pref flag
        // that RequestLeave sets.
        RequestManager.inst.SendRequest("ava:quitRoom", postData, (bool ret, object data) =>
        {
            if (ret)
            {
                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            }
        }, true);
    }

    public void RequestBuildingInfo(Coordinate coord, System.Action<object> callback)
    {
        // Sends the kingdom id along with x and y. The raw response goes to callback only on
        // success.
        Hashtable postData = Utils.Hash(
            "kingdom_id", coord.K,
            "x", coord.X,
            "y", coord.Y
        );

        RequestManager.inst.SendRequest("ava:getBuildingInfo", postData, (bool ret, object data) =>
        {
            if (ret && callback != null)
            {
                callback(data);
            }
        }, true);
    }

    /// <summary>
    /// Fetches positional arrays for cities and monsters under "payload" and rebuilds both mini-map
    /// lists. A missing table or list ends parsing silently. If "monsters" is missing, the city
    /// list has already been replaced while the monster list keeps its old value.
    /// </summary>
    public void RequestMiniMapData()
    {
        RequestManager.inst.SendRequest("ava:getMiniMapData", null, (bool ret, object data) =>
        {
            if (ret)
            {
                Hashtable hashtable = data as Hashtable;
                if (hashtable == null)
                {
                    return;
                }

                Hashtable payloadData = hashtable["payload"] as Hashtable;
                if (payloadData == null)
                {
                    return;
                }

                #region City

                // Each city record is an array [x, y, allianceID, safeFlag]; any safeFlag above 0
                // means the city is marked safe.
                ArrayList cities = payloadData["cities"] as ArrayList;
                if (cities == null)
                {
                    return;
                }

                // The array is sized to the record count, so its indexes match the response order.
                _miniMapCityList = new Alliance1v1MiniMapCity[cities.Count];

                for (int i = 0; i < cities.Count; i++)
                {
                    ArrayList recordData = cities[i] as ArrayList;

                    long x = 0;
                    DatabaseTools.UpdateData(recordData[0].ToString(), ref x);

                    long y = 0;
                    DatabaseTools.UpdateData(recordData[1].ToString(), ref y);

                    long allianceID = 0;
                    DatabaseTools.UpdateData(recordData[2].ToString(), ref allianceID);

                    long safeFlag = 0;
                    DatabaseTools.UpdateData(recordData[3].ToString(), ref safeFlag);

                    Alliance1v1MiniMapCity cityInfo = new Alliance1v1MiniMapCity(
                        allianceID,
                        x,
                        y,
                        safeFlag > 0
                    );

                    _miniMapCityList[i] = cityInfo;
                }
                #endregion City

                #region Monster

                // Each monster record is an array [monsterID, x, y].
                ArrayList monsters = payloadData["monsters"] as ArrayList;
                if (monsters == null)
                {
                    return;
                }

                List<Alliance1v1MiniMapMonster> miniMapMonsterList = new List<Alliance1v1MiniMapMonster>();

                for (int i = 0; i < monsters.Count; i++)
                {
                    ArrayList recordData = monsters[i] as ArrayList;

                    long monsterID = 0;
                    DatabaseTools.UpdateData(recordData[0].ToString(), ref monsterID);

                    long x = 0;
                    DatabaseTools.UpdateData(recordData[1].ToString(), ref x);

                    long y = 0;
                    DatabaseTools.UpdateData(recordData[2].ToString(), ref y);

                    // Low monsters are dropped, so the resulting array can be shorter than the
                    // response list.
                    if (IsLowMonster(monsterID))
                    {
                        continue;
                    }

                    Alliance1v1MiniMapMonster monsterInfo = new Alliance1v1MiniMapMonster(
                        monsterID,
                        x,
                        y
                    );

                    miniMapMonsterList.Add(monsterInfo);
                }

                _miniMapMonsterList = miniMapMonsterList.ToArray();
                #endregion Monster

                if (OnRequestMiniMapData != null)
                {
                    OnRequestMiniMapData();
                }
            }
        }, true);
    }

    /// <summary>
    /// Reports the scene state to the server. The callback runs whether or not the request
    /// succeeded.
    /// </summary>
    public void RequestSwitchScene(Alliance1v1Scene scene, System.Action callback = null)
    {
        Hashtable postData = new Hashtable();
        postData["state"] = (int)scene;

        RequestManager.inst.SendRequest("ava:switchScene", postData, (bool ret, object data) =>
        {
            if (callback != null)
            {
                callback();
            }
        }, true);
    }

    /// <summary>
    /// Asks the server for the nearest monster of a type. On success the callback gets the found
    /// flag and a coordinate in EnterWorldID; when found is false, x and y default to 0. A failed
    /// request or a non-table response never calls back.
    /// </summary>
    public void RequestNearestMonster(long monsterType, System.Action<bool, Coordinate> callback)
    {
        Hashtable postData = new Hashtable();
        postData["monsterType"] = monsterType;

        RequestManager.inst.SendRequest("ava:getNearestMonster", postData, (bool ret, object data) =>
        {
            if (!ret) return;

            Hashtable retData = data as Hashtable;
            if (retData == null)
            {
                return;
            }

            bool found = false;
            DatabaseTools.UpdateData(retData, "found", ref found);

            long x = 0;
            DatabaseTools.UpdateData(retData, "mapX", ref x);

            long y = 0;
            DatabaseTools.UpdateData(retData, "mapY", ref y);

            if (callback != null)
            {
                callback(found, new Coordinate(EnterWorldID, x, y));
            }

        }, true);
    }

    public void RequestTileInfos(List<Coordinate> coordList, System.Action<TileData[]> callback)
    {
        // Each coordinate is sent as a {mapX, mapY} table. The kingdom is not sent; the replies
        // are assigned EnterWorldID.
        var coord = new ArrayList();

        for (int i = 0; i < coordList.Count; i++)
        {
            var t = new Hashtable();
            t["mapX"] = coordList[i].X;
            t["mapY"] = coordList[i].Y;
            coord.Add(t);
        }

        var postData = new Hashtable();
        postData["coords"] = coord;

        // Results keep the server's order and count, which need not match coordList. Callers match
        // tiles by location, not by index. On failure the callback never runs.
        RequestManager.inst.SendRequest("ava:getTileInfos", postData, (bool ret, object obj) =>
        {
            if (!ret) return;

            ArrayList tileList = obj as ArrayList;
            if (tileList == null)
            {
                return;
            }

            TileData[] results = new TileData[tileList.Count];

            for (int i = 0; i < tileList.Count; i++)
            {
                Hashtable hash = tileList[i] as Hashtable;
                var tile = new TileData();
                tile.UpdateServerData(hash);

                // Location is filled after UpdateServerData, so these keys decide the stored
                // position.
                tile.Location.K = EnterWorldID;
                DatabaseTools.UpdateData(hash, "map_x", ref tile.Location.X);
                DatabaseTools.UpdateData(hash, "map_y", ref tile.Location.Y);

                results[i] = tile;
            }

            if (callback != null)
            {
                callback(results);
            }

        }, true);
    }

    /// <summary>
    /// Any teleport notice while in PVP or 1v1 mode forces a map refresh, even for other players. A
    /// popup follows only when the notice's uid is this player's.
    /// </summary>
    private void OnTeleport(object data)
    {
        if(GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode || GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
        {
            PVPSystem.Instance.Map.ForceUpdate = true;
        }

        Hashtable ntf = data as Hashtable;
        if (ntf == null)
        {
            return;
        }

        // The type key is read without a null check, so a notice without "type" fails here.
        string type = ntf["type"].ToString();

        long uid = 0;
        DatabaseTools.UpdateData(ntf, "uid", ref uid);

        switch (type)
        {
            case "return_safe_region":
                if (uid == PlayerData.inst.uid)
                {
                    var parameter = new CommonConfirmPopup.Parameter();
                    parameter.title = Utils.XLAT("event_title_alliance_fight_force_return_safe_area");
                    parameter.content = Utils.XLAT("event_subject_alliance_fight_force_quit");
                    parameter.confirmButtonText = Utils.XLAT("id_uppercase_okay");
                    UIManager.inst.OpenPopup("Marksman/CommonConfirmPopup", parameter);
                }
                break;

            case "batch_return_safe_region":
                if (uid == PlayerData.inst.uid)
                {
                    var parameter = new CommonConfirmPopup.Parameter();
                    parameter.title = Utils.XLAT("mail_title_sensitive_words_warning");
                    parameter.content = Utils.XLAT("event_alliance_fight_mid_monster_area_close");
                    parameter.confirmButtonText = Utils.XLAT("id_uppercase_okay");
                    UIManager.inst.OpenPopup("Marksman/CommonConfirmPopup", parameter);
                }
                break;
        }
    }

    /// <summary>
    /// Always tells the server the player is back in the City scene. A lite restart follows only
    /// for the listed clear modes; an empty or unknown mode triggers no restart.
    /// </summary>
    private void OnLeaveAVAMap(object data)
    {
        RequestSwitchScene(Alliance1v1Scene.City);

        Hashtable hashtable = data as Hashtable;
        if (hashtable == null)
        {
            return;
        }

        string clearMode = string.Empty;
        DatabaseTools.UpdateData(hashtable, "clear_mode", ref clearMode);

        switch (clearMode)
        {
            case CLEAR_MODE_MATCH_END:
            case CLEAR_MODE_MATCH_ABNORMAL:
            case CLEAR_MODE_USER_LEAVE_ALLIANCE:
            case CLEAR_MODE_USER_LEAVE_TEMP:
            case CLEAR_MODE_USER_LEAVE_FORCE:
                GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
                break;
        }
    }

    /// <summary>
    /// Updates the medium-monster borders for the monster whose attack zone closed. An id of 0
    /// shows both borders.
    /// </summary>
    private void OnAttackZoneClosed(object data)
    {
        Hashtable hashtable = data as Hashtable;
        if (hashtable == null)
        {
            return;
        }

        long monsterInternalId = 0;
        DatabaseTools.UpdateData(hashtable, "monsterInternalId", ref monsterInternalId);

        ShowMediumMonsterBorder(monsterInternalId);
    }

    /// <summary>
    /// Handles the first push of monster timers and marks entry data as ready. The server gives
    /// relative intervals, and the code adds a base time to turn them into absolute timestamps.
    /// Listeners are then told through OnMonsterCDRefreshed.
    /// </summary>
    private void OnEnterData(object data)
    {
        _isPushEnterDataReady = true;

        Hashtable hashtable = data as Hashtable;
        DatabaseTools.UpdateData(hashtable, "lowLevelGenerateInterval", ref LowMonsterRefreshTime);
        DatabaseTools.UpdateData(hashtable, "lowLevelMonsterNum", ref LowNormalMonsterCount);
        DatabaseTools.UpdateData(hashtable, "eliteLowLevelMonsterNum", ref LowEliteMonsterCount);
        DatabaseTools.UpdateData(hashtable, "midLevelGenerateInterval", ref MediumMonsterRefreshTime);
        DatabaseTools.UpdateData(hashtable, "midLevelGenerateNextId", ref MediumMonsterNextInternalID);
        DatabaseTools.UpdateData(hashtable, "midLevelVanishInterval", ref MediumMonsterVanishTime);
        DatabaseTools.UpdateData(hashtable, "midLevelGenerateCurrentId", ref MediumMonsterCurrentInternalID);

        // During preparation the base is the round start time, so timers count from when the fight
        // begins. Otherwise the base is the current server time.
        var refreshtime = CheckInPreparationPhase() ? ActivityManager.Instance.alliance1v1Data.SignupRoundData.StartTime : NetServerTime.inst.ServerTimestamp;

        // Example: an interval of 120 with a server time of 5000 gives LowMonsterRefreshTime =
        // 5120. The two ID fields and the two counts are stored as received, without offset.
        LowMonsterRefreshTime += refreshtime;
        MediumMonsterRefreshTime += refreshtime;
        MediumMonsterVanishTime += refreshtime;

        if(OnMonsterCDRefreshed != null)
        {
            OnMonsterCDRefreshed();
        }
    }

    /// <summary>
    /// Same parsing and offsetting as OnEnterData, but it leaves the ready flag alone.
    /// </summary>
    private void OnRefreshMonsterCD(object data)
    {
        Hashtable hashtable = data as Hashtable;
        DatabaseTools.UpdateData(hashtable, "lowLevelGenerateInterval", ref LowMonsterRefreshTime);
        DatabaseTools.UpdateData(hashtable, "lowLevelMonsterNum", ref LowNormalMonsterCount);
        DatabaseTools.UpdateData(hashtable, "eliteLowLevelMonsterNum", ref LowEliteMonsterCount);
        DatabaseTools.UpdateData(hashtable, "midLevelGenerateInterval", ref MediumMonsterRefreshTime);
        DatabaseTools.UpdateData(hashtable, "midLevelGenerateNextId", ref MediumMonsterNextInternalID);
        DatabaseTools.UpdateData(hashtable, "midLevelVanishInterval", ref MediumMonsterVanishTime);
        DatabaseTools.UpdateData(hashtable, "midLevelGenerateCurrentId", ref MediumMonsterCurrentInternalID);

        var refreshtime = CheckInPreparationPhase() ? ActivityManager.Instance.alliance1v1Data.SignupRoundData.StartTime : NetServerTime.inst.ServerTimestamp;

        LowMonsterRefreshTime += refreshtime;
        MediumMonsterRefreshTime += refreshtime;
        MediumMonsterVanishTime += refreshtime;

        if(OnMonsterCDRefreshed != null)
        {
            OnMonsterCDRefreshed();
        }
    }

    /// <summary>
    /// Set once the bundles have loaded and the teleport has been issued; cleared by ExitTeleport,
    /// Initialize and Dispose.
    /// </summary>
    public bool IsInAlliance1v1Teleport { get; set; }

    public bool IsEntering { get; private set; }

    /// <summary>
    /// Server hash, room id, user pass and domain come from the room-detail response and are sent
    /// on to user verification.
    /// </summary>
    public string ServerHash { get; private set; }
    public long RoomID { get; private set; }
    public string UserPass { get; private set; }
    public string Domain { get; private set; }

    /// <summary>
    /// EnterWorldID is the kingdom id for every coordinate this class builds. EnterX and EnterY
    /// come from the landing lookup.
    /// </summary>
    public long EnterWorldID { get; private set; }
    public long EnterX { get; private set; }
    public long EnterY { get; private set; }
    /// <summary>
    /// A new Coordinate is built on each read from the three stored parts.
    /// </summary>
    public Coordinate EnterCoord { get { return new Coordinate(EnterWorldID, EnterX, EnterY); } }
    public string EnterRegion { get; private set; }
    public data.MatchEntity MatchEntity { get; private set; }

    /// <summary>
    /// 进入Ava
    /// </summary>
    /// <param name="isFirstTime">是否为第一次进入，第一次进入的时候也会附加进入战场的相关操作</param>
    public void Enter(bool isFirstTime)
    {
        // The first-time path runs the fallen-knight prompt and room-entry checks before fetching
        // room details. The retry path skips them and fetches details, or verifies straight away
        // when already connected.
        _isFirstTime = isFirstTime;

        if (_isFirstTime)
        {
            _fallenKnightChecked = false;
            CheckCondition(); // 流程起点
        }
        else
        {
            EnterGetRoomDetail();
        }
    }

    /// <summary>
    /// Runs twice on the first-time path. The first pass delegates to CheckFallenKnight with itself
    /// as the continuation. The second pass, with the flag set, runs the room checks and stops
    /// silently if one fails, because each failing check shows its own toast.
    /// </summary>
    private void CheckCondition()
    {
        if (!_fallenKnightChecked)
        {
            CheckFallenKnight(CheckCondition);
            return;
        }

        if (!CheckCanEnterRoom())
        {
            return;
        }

        EnterGetRoomDetail();
    }

    /// <summary>
    /// When disconnected it fetches room details, stores the credentials and joins the room. When
    /// already connected it verifies directly with the stored credentials.
    /// </summary>
    private void EnterGetRoomDetail()
    {
        if (!NewNetworkManager.Instance.IsConnected)
        {
            System.Action<bool, object> getRoomDetailCallback = (bool ret, object data) =>
            {
                if (!ret)
                {
                    Alliance1v1ActivityPayload.Instance.LogException("[1v1]EnterGetRoomDetail: return false! 1st&" + _isFirstTime + " data " + Utils.Object2Json(data));
                    NetWorkDetector.Instance.SaveRUMData("wrpc_get_room_detail_fail", "return false! 1st&" + _isFirstTime, "200", 0, 0, 0);
                    return;
                }

                Hashtable payload = data as Hashtable;
                if (payload == null)
                {
                    return;
                }

                // UserPass is stored before the later checks, so a response missing "domains" or
                // "room" still updates it while leaving the other fields unchanged.
                string userPass = string.Empty;
                DatabaseTools.UpdateData(payload, "user_pass", ref userPass);
                UserPass = userPass;

                if (!payload.ContainsKey("domains"))
                {
                    return;
                }

                var domainList = payload["domains"] as ArrayList;
                if (domainList == null || domainList.Count == 0)
                {
                    return;
                }

                // Only the first listed domain is kept.
                Domain = domainList[0].ToString();

                if (!payload.ContainsKey("room"))
                {
                    return;
                }

                var roomInfo = payload["room"] as Hashtable;
                if (roomInfo == null)
                {
                    return;
                }

                string serverHash = string.Empty;
                DatabaseTools.UpdateData(roomInfo, "server_hash", ref serverHash);
                ServerHash = serverHash;

                long roomID = 0;
                DatabaseTools.UpdateData(roomInfo, "id", ref roomID);
                RoomID = roomID;

                long worldID = 0;
                DatabaseTools.UpdateData(roomInfo, "world_id", ref worldID);
                EnterWorldID = worldID;

                // Called only after the hash, room id and world id are stored, so the join uses
                // the new values.
                Alliance1v1ActivityPayload.Instance.JoinRoom();
                NetWorkDetector.Instance.SaveRUMData("wrpc_get_domain", Domain, "200", 0, 0, 0);
            };

            // The first entry uses SendRequest, and retries use SendLoader with an extra false
            // argument; both get the same callback.
            if (_isFirstTime)
            {
                RequestManager.inst.SendRequest("Ava:getRoomDetails", null, getRoomDetailCallback, true);
            }
            else
            {
                RequestManager.inst.SendLoader("Ava:getRoomDetails", null, getRoomDetailCallback, true, false);
            }
        }
        else
        {
            EnterVerify();
        }
    }

    /// <summary>
    /// Verifies this player against the 1v1 server with the stored hash, uid, room id and pass. On
    /// the first entry, success continues to the landing lookup; in map mode it also reports the
    /// Map scene. Success clears IsEntering, while an error leaves it set so a later game mode
    /// reload enters again.
    /// </summary>
    private void EnterVerify()
    {
        Alliance1v1ActivityPayload.Instance.VerifyUser(
            ServerHash,
            (UInt64)PlayerData.inst.uid,
            (UInt32)RoomID,
            UserPass,
            (bool ret) =>
            {
                if (!ret)
                {
                    Alliance1v1ActivityPayload.Instance.LogException("[1v1]VerifyUser: return false! 1st&" + _isFirstTime);
                    return;
                }

                // The landing lookup runs only on the first successful verification, because
                // _isFirstTime is cleared a few lines below.
                if (_isFirstTime)
                {
                    EnterGetPosition();
                }

                if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
                {
                    RequestSwitchScene(Alliance1v1Scene.Map);
                    NetWorkDetector.Instance.SaveRUMData("wrpc_enter_alliance_1v1_map", "[1v1]enter alliance 1v1 map success.", "200", 0, 0, 0);
                }
                IsEntering = false;
                _isFirstTime = false;
            },
            (string err) =>
            {
                // On error only _isFirstTime is cleared, so later retries skip the first-time
                // steps.
                string logStr = "[1v1]VerifyUser: 1st&" + _isFirstTime + " " + err;
                Alliance1v1ActivityPayload.Instance.LogException(logStr);
                NetWorkDetector.Instance.SaveRUMData("wrpc_verify_user_fail", logStr, "200", 0, 0, 0);
                _isFirstTime = false;
            }
        );
    }

    /// <summary>
    /// Fetches the landing tile and region, stores them, and teleports there. A failed request or a
    /// non-table payload ends the chain with nothing stored.
    /// </summary>
    private void EnterGetPosition()
    {
        RequestManager.inst.SendRequest("Ava:lookupLandingPlace", null, (bool ret, object data) =>
        {
            if (!ret)
            {
                return;
            }

            Hashtable payload = data as Hashtable;
            if (payload == null)
            {
                return;
            }

            long x = 0;
            DatabaseTools.UpdateData(payload, "x", ref x);
            EnterX = x;

            long y = 0;
            DatabaseTools.UpdateData(payload, "y", ref y);
            EnterY = y;

            string region = string.Empty;
            DatabaseTools.UpdateData(payload, "region", ref region);
            EnterRegion = region;

            EnterTeleport(EnterCoord);
        }, true);
    }

    /// <summary>
    /// Leaving goes through RequestLeave without force.
    /// </summary>
    public void Exit()
    {
        RequestLeave();
    }

    /// <summary>
    /// Shows a loading screen sized to the bundle count and loads the 1v1 bundles. Once they are
    /// ready it switches to 1v1 mode, teleports to the location and marks the teleport as active.
    /// </summary>
    public void EnterTeleport(Coordinate location)
    {
        LoadingScreenDivide.Instance.Show(_bundles.Length, null);
        DragonKnightAssetLoader.DragonKnightAssetLoader.Instance.Initialize(_bundles, () =>
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.Alliance1v1Mode;

            PVPSystem.Instance.Controller.Alliance1v1Teleport(location);
            IsInAlliance1v1Teleport = true;
        });
    }

    /// <summary>
    /// Ends the teleport state and puts the map back to normal mode, then shows the coordinate HUD
    /// if one exists. On the first entry it also covers the screen, switches to city mode inside
    /// the cloud callback, and disconnects right away without waiting for the cloud.
    /// </summary>
    public void ExitTeleport(bool isFirstEnter)
    {
        IsInAlliance1v1Teleport = false;

        PVPSystem.Instance.Map.EnterNormalMode();

        if (isFirstEnter)
        {
            UIManager.inst.Cloud.CoverCloud(() =>
            {
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            });
            NewNetworkManager.Instance.Disconnect();
        }

        MapCoordinateHud hud = UIManager.inst.publicHUD.CoordinateHud;
        if (hud != null)
        {
            hud.ShowHUD();
        }
    }

    /// <summary>
    /// 对于Ava来说，和平期包含时间最久的是和平盾和免战期的最长的那个
    /// </summary>
    public JobHandle GetAlliance1v1ShieldJob()
    {
        // Returns whichever of the peace shield job and the activity shield job has more time
        // left. A tie or a missing peace shield returns the activity job, and null comes back only
        // when both are null.
        var handle1 = JobManager.Instance.GetJob(PlayerData.inst.playerCityData.peaceShieldJobId);
        var handle2 = JobManager.Instance.GetJob(PlayerData.inst.playerCityData.activityShieldJobId);
        if (handle1 != null && (handle2 == null || handle1.LeftTime() > handle2.LeftTime()))
        {
            handle2 = handle1;
        }
        return handle2;
    }

    /// <summary>
    /// Mirrors regions around EnterRegion. In region A your own alliance maps to A and any other to
    /// B. Any other EnterRegion value, null included, takes the swapped branch.
    /// </summary>
    public string GetRegionByAllianceID(long allianceID)
    {
        if(EnterRegion == REGION_A)
        {
            return allianceID == PlayerData.inst.allianceId ? REGION_A : REGION_B;
        }
        else
        {
            return allianceID == PlayerData.inst.allianceId ? REGION_B : REGION_A;
        }
    }

    /// <summary>
    /// Only x matters. With TilesPerKingdom.x = 100 and SAFE_AREA_WIDTH = 10, x &lt;= 10 or x &gt;=
    /// 90 is safe, and both edges are inclusive.
    /// </summary>
    public bool CheckInSafeArea(long x, long y)
    {
        return x <= SAFE_AREA_WIDTH || x >= Alliance1v1MapData.MapData.TilesPerKingdom.x - SAFE_AREA_WIDTH;
    }

    /// <summary>
    /// Picks only the strip of the player's own region. An EnterRegion that is neither A nor B
    /// gives false.
    /// </summary>
    public bool CheckInMySafeArea(long x, long y)
    {
        return ((EnterRegion == REGION_A && x <= SAFE_AREA_WIDTH) || (EnterRegion == REGION_B && x >= Alliance1v1MapData.MapData.TilesPerKingdom.x - SAFE_AREA_WIDTH));
    }

    /// <summary>
    /// The mirror of CheckInMySafeArea: it picks the opponent's strip.
    /// </summary>
    public bool CheckInOthersSafeArea(long x, long y)
    {
        return ((EnterRegion == REGION_B && x <= SAFE_AREA_WIDTH) || (EnterRegion == REGION_A && x >= Alliance1v1MapData.MapData.TilesPerKingdom.x - SAFE_AREA_WIDTH));
    }

    /// <summary>
    /// The strict complement of CheckInSafeArea for the same x. With width 10 and map width 100, x
    /// from 11 to 89 is battle area.
    /// </summary>
    public bool CheckInBattleArea(long x, long y)
    {
        return SAFE_AREA_WIDTH < x && x < Alliance1v1MapData.MapData.TilesPerKingdom.x - SAFE_AREA_WIDTH;
    }

    /// <summary>
    /// True only while a medium monster is spawned and the point lies within MONSTER_ATTACK_RADIUS
    /// of it, as judged by CheckInDiamond.
    /// </summary>
    public bool CheckInMediumUnlockedArea(long x, long y)
    {
        if (CurrentMediumMonsterInfo == null)
        {
            return false;
        }

        DynamicMapData mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);

        return mapData.CheckInDiamond(new Coordinate(0, x, y), MONSTER_ATTACK_RADIUS, CurrentMediumMonsterCoord);
    }

    /// <summary>
    /// With no medium monster spawned, the zones around both spawn points count as locked. Once one
    /// has spawned, only the zone of the other spawn point is locked.
    /// </summary>
    public bool CheckInMediumLockedArea(long x, long y)
    {
        DynamicMapData mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);

        if (CurrentMediumMonsterInfo == null)
        {
            return mapData.CheckInDiamond(new Coordinate(0, x, y), MONSTER_ATTACK_RADIUS, MediumMonsterACoord) ||
                   mapData.CheckInDiamond(new Coordinate(0, x, y), MONSTER_ATTACK_RADIUS, MediumMonsterBCoord);
        }

        return mapData.CheckInDiamond(new Coordinate(0, x, y), MONSTER_ATTACK_RADIUS, OtherMediumMonsterCoord);
    }

    /// <summary> "准备阶段"
    /// 包含：报名开启->报名开始
    /// </summary>
    public bool CheckInPreparationPhase()
    {
        // Missing activity or signup data counts as not in preparation.
        var alliance1v1Data = ActivityManager.Instance.alliance1v1Data;
        if (alliance1v1Data == null)
        {
            return false;
        }

        if (alliance1v1Data.SignupRoundData == null)
        {
            return false;
        }

        var now = NetServerTime.inst.ServerTimestamp;
        // Half-open window from OpenTime to StartTime. At now == StartTime this returns false and
        // CheckInFightPhase returns true, so the two phases never overlap.
        return alliance1v1Data.SignupRoundData.OpenTime <= now && now < alliance1v1Data.SignupRoundData.StartTime;
    }

    /// <summary> "匹配战斗期"
    /// 包含：报名开始->本期结束
    /// </summary>
    public bool CheckInFightPhase()
    {
        // Missing activity or signup data counts as not in the fight phase.
        var alliance1v1Data = ActivityManager.Instance.alliance1v1Data;
        if (alliance1v1Data == null)
        {
            return false;
        }

        if (alliance1v1Data.SignupRoundData == null)
        {
            return false;
        }

        var now = NetServerTime.inst.ServerTimestamp;
        // Half-open window from StartTime to EndTime; at EndTime both phase checks are false.
        return alliance1v1Data.SignupRoundData.StartTime <= now && now < alliance1v1Data.SignupRoundData.EndTime;
    }

    /// <summary> 安全区横幅
    /// 横幅为"准备阶段"时的icon和文字
    /// </summary>
    public void ShowSafeAreaBorder(bool show)
    {
        // The preparation and battle banners are toggled as a pair on both sides. Nothing happens
        // when no map ground is found.
        if (MapGround != null)
        {
            Utils.SetActive(MapGround.BorderSafePrepareA, show);
            Utils.SetActive(MapGround.BorderSafePrepareB, show);

            Utils.SetActive(MapGround.BorderSafeBattleA, !show);
            Utils.SetActive(MapGround.BorderSafeBattleB, !show);
        }
    }

    /// <summary>
    /// Outside both phases any target passes. During preparation the target must lie in the
    /// player's own safe strip.
    /// </summary>
    public bool CheckCanTeleport(long x, long y)
    {
        if (CheckInPreparationPhase())
        {
            if (!CheckInMySafeArea(x, y))
            {
                return false;
            }
        }

        // During the fight the target must avoid the opponent's strip and the locked
        // medium-monster zones. An AVAMonsterLock tile passes only when it belongs to another
        // alliance.
        if (CheckInFightPhase())
        {
            if (CheckInOthersSafeArea(x, y))
            {
                return false;
            }

            DynamicMapData mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);

            if (CurrentMediumMonsterInfo != null)
            {
                if (mapData.CheckInDiamond(new Coordinate(0, x, y), MONSTER_ATTACK_RADIUS, OtherMediumMonsterCoord))
                {
                    return false;
                }
            }
            else if (mapData.CheckInDiamond(new Coordinate(0, x, y), MONSTER_ATTACK_RADIUS,
                         MediumMonsterACoord) ||
                     mapData.CheckInDiamond(new Coordinate(0, x, y), MONSTER_ATTACK_RADIUS,
                         MediumMonsterBCoord))
            {
                return false;
            }

            TileData tile = mapData.GetTileAt(new Coordinate(EnterWorldID, x, y));
            if (tile != null && tile.TileType == TileType.AVAMonsterLock)
            {
                return tile.TileAllianceID != PlayerData.inst.allianceId;
            }
        }

        return true;
    }

    /// <summary>
    /// Shows at most one confirmation, checked in order: moving from your own safe area into
    /// battle, leaving a held or rallied building, then leaving the active medium-monster zone.
    /// Confirming sends the request; otherwise the request goes out directly. It does not call
    /// CheckCanTeleport.
    /// </summary>
    public void Teleport(long x, long y, string mode, System.Action<bool, object> onComplete)
    {
        Coordinate myCoord = PlayerData.inst.CityData.Location;
        // Skipped once the per-user pref under this key equals 1. The key is passed to the popup
        // as its ignoreKey.
        if (CheckInMySafeArea(myCoord.X, myCoord.Y) && CheckInBattleArea(x, y) && PlayerPrefsEx.GetIntByUid("alliance_1v1_enter_battle_area_flag", 0) != 1)
        {
            var parameter = new Alliance1v1ConfirmPopup.Parameter();
            parameter.title = Utils.XLAT("id_uppercase_notice");
            parameter.content = Utils.XLAT("event_alliance_fight_transfer_fight_area_hint");
            parameter.confirmText = Utils.XLAT("id_okay");
            parameter.ignoreKey = "alliance_1v1_enter_battle_area_flag";
            parameter.imagePath = string.Format("Texture/AllianceVersus/tutorial_1v1_{0}", 2);
            parameter.onConfirmCallback = () =>
            {
                RequestTeleport(x, y, mode, onComplete);
            };
            UIManager.inst.OpenPopup("Alliance1v1/AllianceVersusConfirmPopup", parameter);
            return;
        }

        if (HasMarchHoldingAVABuilding() || HasRallyToAVABuilding())
        {
            MessageBoxWith2Buttons.Parameter parameter = new MessageBoxWith2Buttons.Parameter();
            parameter.title = Utils.XLAT("id_uppercase_notice");
            parameter.content = Utils.XLAT("event_alliance_fight_transfer_hint");
            parameter.yes = Utils.XLAT("id_uppercase_yes");
            parameter.no = Utils.XLAT("id_uppercase_no");
            parameter.yesCallback = () => { RequestTeleport(x, y, mode, onComplete); };
            parameter.noCallback = () => { };
            parameter.style = MessageBoxWith2Buttons.Style.BlueRed;
            UIManager.inst.OpenPopup("MessageBoxWith2Buttons", parameter);
            return;
        }

        DynamicMapData mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);
        if(CurrentMediumMonsterInfo != null && mapData.CheckInDiamond(myCoord, MONSTER_ATTACK_RADIUS, CurrentMediumMonsterCoord))
        {
            MessageBoxWith2Buttons.Parameter parameter = new MessageBoxWith2Buttons.Parameter();
            parameter.title = Utils.XLAT("id_uppercase_notice");
            // MONSTER_AREA_CD is passed to the text as its second argument, after "0".
            parameter.content = Utils.XLAT("alliance_fight_mid_monster_block_transfer_hint", "0", MONSTER_AREA_CD.ToString());
            parameter.yes = Utils.XLAT("id_uppercase_yes");
            parameter.no = Utils.XLAT("id_uppercase_no");
            parameter.yesCallback = () => { RequestTeleport(x, y, mode, onComplete); };
            parameter.noCallback = () => { };
            parameter.style = MessageBoxWith2Buttons.Style.BlueRed;
            UIManager.inst.OpenPopup("MessageBoxWith2Buttons", parameter);
            return;
        }

        RequestTeleport(x, y, mode, onComplete);
    }

    /// <summary>
    /// Returns 0 when activity or stash data is missing, which makes the first teleport look free
    /// if free times exist.
    /// </summary>
    public long GetTeleporTimes()
    {
        Alliance1v1ActivityData data = ActivityManager.Instance.alliance1v1Data;
        if(data == null || data.TmpStashData == null)
        {
            return 0;
        }

        return data.TmpStashData.TeleportTimes;
    }

    public bool CanFreeTeleport()
    {
        long times = GetTeleporTimes();
        // The next teleport is number times + 1. With 2 free times, counts 0 and 1 are free and
        // count 2 is not.
        return times + 1 <= TELEPORT_FREE_TIMES;
    }

    public long GetTeleportItemCost()
    {
        long times = GetTeleporTimes();

        // Paid teleports add one increment each. Example: free 2, times 3, init 10, incr 5, max 30
        // gives 10 + (4 - 2) * 5 = 20, capped at 30, so 20.
        long cost = TELEPORT_INIT_ITEM_COST + Math.Max(times + 1 - TELEPORT_FREE_TIMES, 0) * TELEPORT_INCR_ITEM_COST;

        return Math.Min(TELEPORT_MAX_ITEM_COST, cost);
    }

    public long GetTeleportGoldCost()
    {
        long times = GetTeleporTimes();

        // Same formula as the item cost, using the gold values.
        long cost = TELEPORT_INIT_GOLD_COST + Math.Max(times + 1 - TELEPORT_FREE_TIMES, 0) * TELEPORT_INCR_GOLD_COST;

        return Math.Min(TELEPORT_MAX_GOLD_COST, cost);
    }

    public bool CanItemTeleport()
    {
        // Timed and permanent teleport items are counted together against the cost.
        long itemCount = ItemBag.Instance.GetItemCount(TELEPORT_ITEM_ID) +
                         ItemBag.Instance.GetItemCount(TELEPORT_ITEM_ID_PERMANENT);

        return itemCount >= GetTeleportItemCost();
    }

    public bool CanGoldTeleport()
    {
        return PlayerData.inst.userData.currency.gold >= GetTeleportGoldCost();
    }

    public long GetBuildingScoreLeftTime(TileData tileData)
    {
        // Time since the tile's last modification, clamped at 0 when the server clock is behind
        // Modify_Time.
        long dur = NetServerTime.inst.ServerTimestamp - tileData.Modify_Time;
        dur = Math.Max(dur, 0);
        // Seconds left in the current step. With ADD_DURATION 300 and dur 700, 700 % 300 = 100, so
        // 200 remain; right after a boundary this gives the full 300.
        long leftTime = ADD_DURATION - dur % ADD_DURATION;
        return leftTime;
    }

    /// <summary>
    /// 通过剩余秒数和总秒数，取得进度，已经进行的进度
    /// </summary>
    /// <returns></returns>
    public float GetBuildingScoreProgress(TileData tileData)
    {
        long leftTime = GetBuildingScoreLeftTime(tileData);
        // Fraction of the current step already done; 200 of 300 left gives about 0.33.
        float progress = 1 - leftTime * 1.0f / ADD_DURATION;

        return progress;
    }

    public long GetBuildingBasicSpeed(TileData tileData)
    {
        // Looks up the building by tile location. Type 1 uses the throne speed, and any other
        // known type uses the tower speed. A tile that is not a configured building gives 0.
        Alliance1v1BuildingsInfo buildingInfo = ConfigManager.inst.DB_Alliance1v1Buildings.Get(tileData.Location);
        if (buildingInfo == null)
        {
            return 0;
        }

        long basicSpeed = buildingInfo.type == 1 ? BASIC_THRONE_SPEED : BASIC_TOWER_SPEED;
        return basicSpeed;
    }

    /// <summary>
    /// next = false 是正在进行的积分
    /// next = true 是下次应获得的积分
    /// </summary>
    public long GetBuildingScoreSpeed(TileData tileData, bool next = false)
    {
        // Speed grows by ADD_RATIO per completed step. Example: basic 120, ratio 0.1, dur 700,
        // step 300 gives floor 2 and 144. With next it gives ceil 3 and 156; at an exact boundary
        // both agree.
        long basicSpeed = GetBuildingBasicSpeed(tileData);

        long dur = NetServerTime.inst.ServerTimestamp - tileData.Modify_Time;
        dur = Math.Max(dur, 0);

        long times = 0;

        if (next)
        {
            times = (long) Math.Ceiling(dur * 1.0f / ADD_DURATION);
        }
        else
        {
            times = (long) Math.Floor(dur * 1.0f / ADD_DURATION);
        }

        // The product is truncated toward zero when converted to long.
        long speed = (long) (basicSpeed * (1 + times * ADD_RATIO));
        return speed;
    }

    public bool IsAVABuilding(Coordinate coord)
    {
        // Looked up by coordinate here, while UpdateTileData looks up the same table by resource
        // id.
        Alliance1v1BuildingsInfo buildingInfo = ConfigManager.inst.DB_Alliance1v1Buildings.Get(coord);
        return buildingInfo != null;
    }

    public bool IsAVAThrone(Coordinate coord)
    {
        Alliance1v1BuildingsInfo buildingInfo = ConfigManager.inst.DB_Alliance1v1Buildings.Get(coord);

        if (buildingInfo == null)
        {
            return false;
        }

        // Type 1 is the throne, matching GetBuildingBasicSpeed.
        return buildingInfo.type == 1;
    }

    public bool IsAVATower(Coordinate coord)
    {
        Alliance1v1BuildingsInfo buildingInfo = ConfigManager.inst.DB_Alliance1v1Buildings.Get(coord);

        if (buildingInfo == null)
        {
            return false;
        }

        // Only type 2 counts as a tower here, while GetBuildingBasicSpeed gives tower speed to any
        // non-throne type.
        return buildingInfo.type == 2;
    }

    /// <summary>
    /// Both return the arrays stored by the last successful RequestMiniMapData, or null before it.
    /// </summary>
    public Alliance1v1MiniMapCity[] MiniMapCityList { get { return _miniMapCityList; } }
    public Alliance1v1MiniMapMonster[] MiniMapMonsterList { get { return _miniMapMonsterList; } }

    /// <summary>
    /// The four fixed monster spawn points come from config, placed in the entered world; they are
    /// rebuilt on each read.
    /// </summary>
    public Coordinate MediumMonsterACoord { get { return new Coordinate(EnterWorldID, MEDIUM_MONSTER_AX, MEDIUM_MONSTER_AY); } }
    public Coordinate MediumMonsterBCoord { get { return new Coordinate(EnterWorldID, MEDIUM_MONSTER_BX, MEDIUM_MONSTER_BY); } }
    public Coordinate HighMonsterACoord { get { return new Coordinate(EnterWorldID, HIGH_MONSTER_AX, HIGH_MONSTER_AY); } }
    public Coordinate HighMonsterBCoord { get { return new Coordinate(EnterWorldID, HIGH_MONSTER_BX, HIGH_MONSTER_BY); } }

    /// <summary>
    /// Type 5 marks a high monster; an unknown id gives false.
    /// </summary>
    public bool IsHighMonster(long monsterID)
    {
        Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(monsterID);
        return monsterInfo == null ? false : monsterInfo.type == 5;
    }

    public bool IsHighMonsterCoord(Coordinate coord)
    {
        return coord.Equals(HighMonsterACoord) || coord.Equals(HighMonsterBCoord);
    }

    /// <summary>
    /// Types 3 and 4 are the two medium monsters, tied to spawn points A and B by
    /// CurrentMediumMonsterCoord.
    /// </summary>
    public bool IsMediumMonster(long monsterID)
    {
        Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(monsterID);
        return monsterInfo == null ? false : monsterInfo.type == 3 || monsterInfo.type == 4;
    }

    public bool IsMediumMonsterCoord(Coordinate coord)
    {
        return coord.Equals(MediumMonsterACoord) || coord.Equals(MediumMonsterBCoord);
    }

    /// <summary>
    /// Types 1 and 2 are low monsters; an unknown id gives false.
    /// </summary>
    public bool IsLowMonster(long monsterID)
    {
        Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(monsterID);
        return monsterInfo == null ? false : monsterInfo.type == 1 || monsterInfo.type == 2;
    }

    public Alliance1v1MonsterInfo HighMonsterInfo
    {
        get
        {
            // Looked up once by a fixed config key. A null result is not cached, so the lookup
            // repeats.
            if(_highMonsterInfo == null)
            {
                _highMonsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get("alliance_1v1_high_monster");
            }

            return _highMonsterInfo;
        }
    }

    /// <summary>
    /// Chooses the high monster spawn point closer to the player's city by x only. Ties go to A.
    /// </summary>
    public Coordinate CurrentHighMonsterCoord
    {
        get
        {
            Coordinate myCoord = PlayerData.inst.CityData.Location;

            if(Math.Abs(myCoord.X - HighMonsterACoord.X) <= Math.Abs(myCoord.X - HighMonsterBCoord.X))
            {
                return HighMonsterACoord;
            }
            else
            {
                return HighMonsterBCoord;
            }
        }
    }

    /// <summary>
    /// Set by UpdateTileData when a medium monster tile arrives. Cleared by RemoveTileData and
    /// Dispose.
    /// </summary>
    public Alliance1v1MonsterInfo CurrentMediumMonsterInfo { get; private set; }

    /// <summary>
    /// Type 3 maps to spawn point A and type 4 to B. Otherwise it returns a default coordinate,
    /// which callers guard against with a null check first.
    /// </summary>
    public Coordinate CurrentMediumMonsterCoord
    {
        get
        {
            if(CurrentMediumMonsterInfo != null)
            {
                if(CurrentMediumMonsterInfo.type == 3)
                {
                    return MediumMonsterACoord;
                }
                else if(CurrentMediumMonsterInfo.type == 4)
                {
                    return MediumMonsterBCoord;
                }
            }

            return new Coordinate();
        }
    }

    /// <summary>
    /// Returns the spawn point opposite the current medium monster, the one CheckInMediumLockedArea
    /// and CheckCanTeleport treat as locked.
    /// </summary>
    public Coordinate OtherMediumMonsterCoord
    {
        get
        {
            if(CurrentMediumMonsterInfo != null)
            {
                if (CurrentMediumMonsterInfo.type == 4)
                {
                    return MediumMonsterACoord;
                }
                else if (CurrentMediumMonsterInfo.type == 3)
                {
                    return MediumMonsterBCoord;
                }
            }

            return new Coordinate();
        }
    }

    /// <summary>
    /// Type 3 shows only border B, type 4 shows only border A, and id 0 shows both. The config
    /// lookup result is used without a null check for non-zero ids.
    /// </summary>
    public void ShowMediumMonsterBorder(long monsterID)
    {
        if(monsterID != 0)
        {
            Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(monsterID);
            if(monsterInfo.type == 3)
            {
                if(MapGround != null)
                {
                    MapGround.BorderMonsterA.SetActive(false);
                    MapGround.BorderMonsterB.SetActive(true);
                }
            }
            else if(monsterInfo.type == 4)
            {
                if(MapGround != null)
                {
                    MapGround.BorderMonsterA.SetActive(true);
                    MapGround.BorderMonsterB.SetActive(false);
                }
            }
        }
        else
        {
            if(MapGround != null)
            {
                MapGround.BorderMonsterA.SetActive(true);
                MapGround.BorderMonsterB.SetActive(true);
            }
        }
    }

    public bool CheckIsFirstMediumMonster(long monsterID)
    {
        // The first medium monster appears MEDIUM_REFRESH_TIME after the round start. Example:
        // start 1000 and refresh 600 give 1600.
        long firstMonsterTime = ActivityManager.Instance.alliance1v1Data.SignupRoundData.StartTime + MEDIUM_REFRESH_TIME;
        long now = NetServerTime.inst.ServerTimestamp;

        // With exist 300 and interval 900, any id counts as first until 1900. Up to 2800 only
        // MediumMonsterNextInternalID counts, and after that nothing does.
        if(now <= firstMonsterTime + MEDIUM_EXIST_TIME)
        {
            return true;
        }
        else if(now <= firstMonsterTime + MEDIUM_EXIST_TIME + MEDIUM_REFRESH_INTERVAL_TIME)
        {
            return monsterID == MediumMonsterNextInternalID;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Lists every march, from any owner, that is holding a kingdom building at this exact
    /// location. Outside 1v1 mode it returns an empty list.
    /// </summary>
    public List<MarchData> GetMarchesInAVABuilding(Coordinate location)
    {
        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;
        List<MarchData> res = new List<MarchData>();
        if(GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.Alliance1v1Mode )
        {
            return res;
        }

        foreach (var march in MarchList.Values)
        {
            var data = march.marchData;
            if (data.state == MarchData.MarchState.holding_kingdom_building)
            {
                if (data.endLocation.Equals(location))
                {
                    res.Add(data);
                }
            }
        }
        
        return res;
    }

    /// <summary>
    /// Returns the first of this player's holding marches at the location, or null.
    /// </summary>
    public MarchData GetMyMarchToAVABuildingAt(Coordinate location)
    {
        var holdingMarchs = GetMarchesInAVABuilding(location);
        for (int i = 0; i < holdingMarchs.Count; ++i)
        {
            var holdingMarch = holdingMarchs[i];
            if (holdingMarch.ownerUid == PlayerData.inst.uid)
                return holdingMarch;
        }

        return null;
    }

    /// <summary>
    /// Reads the march database rather than the live march system. It ignores scouts and returning
    /// marches and counts a building at either end of the march.
    /// </summary>
    public bool HasMarchToAVABuilding()
    {
        if (!PlayerData.inst.IsInAlliance1v1)
        {
            return false;
        }

        List<MarchData> MarchList = DBManager.inst.DB_March.Marches;
        for (int i = 0; i < MarchList.Count; ++i)
        {
            MarchData m = MarchList[i];
            if (m.ownerUid != PlayerData.inst.uid)
                continue;

            if (m.type == MarchData.MarchType.scout)
                continue;

            if (m.IsReturn)
                continue;

            if (IsAVABuilding(m.endLocation) || IsAVABuilding(m.startLocation))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Only this player's non-scout marches that are holding a configured building count.
    /// </summary>
    public bool HasMarchHoldingAVABuilding()
    {
        if (!PlayerData.inst.IsInAlliance1v1)
        {
            return false;
        }

        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;

        foreach (var march in MarchList.Values)
        {
            var data = march.marchData;
            if (data.ownerUid != PlayerData.inst.uid)
                continue;

            if (data.type == MarchData.MarchType.scout)
                continue;

            // 驻扎
            if (IsAVABuilding(data.endLocation) && data.state == MarchData.MarchState.holding_kingdom_building)
                return true;
        }

        return false;
    }

    /// <summary>
    /// First checks this player's marches that joined a rally aimed at a building. Then it checks
    /// every known rally at a building, whoever owns it.
    /// </summary>
    public bool HasRallyToAVABuilding()
    {
        if (!PlayerData.inst.IsInAlliance1v1)
        {
            return false;
        }

        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;

        // 行军
        foreach (var march in MarchList.Values)
        {
            var data = march.marchData;
            if (data.ownerUid != PlayerData.inst.uid)
                continue;

            RallyData rallyData = DBManager.inst.DB_Rally.Get(data.rallyId);
            if (rallyData == null)
                continue;

            if (IsAVABuilding(rallyData.location))
                return true;
        }

        // 集结
        List<DB.RallyData> rallys = DBManager.inst.DB_Rally.GetAllRallyes();
        for (int i = 0; i < rallys.Count; ++i)
        {
            DB.RallyData data = rallys[i];
            if (IsAVABuilding(data.location))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Looks at the tile behind each destination, so a march into any part of a monster's area
    /// resolves to that monster. It is not limited to 1v1 mode.
    /// </summary>
    public bool HasMarchToLowMonster()
    {
        DynamicMapData mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);
        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;

        foreach (var march in MarchList.Values)
        {
            var data = march.marchData;
            if (data.ownerUid != PlayerData.inst.uid)
                continue;

            if (data.IsReturn)
                continue;

            TileData referenceTile = mapData.GetReferenceAt(data.endLocation);
            if (referenceTile != null && IsLowMonster(referenceTile.ResourceId))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Matches destinations exactly against the two fixed medium spawn points.
    /// </summary>
    public bool HasMarchToMediumMonster()
    {
        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;

        foreach (var march in MarchList.Values)
        {
            var data = march.marchData;
            if (data.ownerUid != PlayerData.inst.uid)
                continue;

            if (data.IsReturn)
                continue;

            if (IsMediumMonsterCoord(data.endLocation))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Matches destinations exactly against the two fixed high spawn points.
    /// </summary>
    public bool HasMarchToHighMonster()
    {
        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;

        foreach (var march in MarchList.Values)
        {
            var data = march.marchData;
            if (data.ownerUid != PlayerData.inst.uid)
                continue;

            if (data.IsReturn)
                continue;

            if (IsHighMonsterCoord(data.endLocation))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Stops at the first failed check and shows its toast. Foreign players are refused first.
    /// Without a peace shield, incoming rallies, own rallies and marches aimed at the city block
    /// entry. Then any of this player's own marches blocks, except a finished one at the home city,
    /// and finally a forbidden alliance spell blocks.
    /// </summary>
    private bool CheckCanEnterRoom()
    {
        if (PlayerData.inst.userData.IsForeigner)
        {
            UIManager.inst.toast.Show(Utils.XLAT("exception_2300160"));
            return false;
        }

        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;

        //自己有一个罩子可以进，没有的话就判断罩子状态
        if (!BoostManager.Instance.HadPeaceShield())
        {
            //不能进入行军到自己城市中的行军
            bool flag = DBManager.inst.DB_Rally.Predicate(data => data.targetUid == PlayerData.inst.uid);
            if (flag)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_no_enter_when_matching"));
                return false;
            }

            //不能在集结的时候进入
            flag = DBManager.inst.DB_Rally.Predicate(data => data.ownerUid == PlayerData.inst.uid);
            if (flag)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_no_enter_when_aggregation"));
                return false;
            }

            // Non-returning marches whose destination is the player's city are checked. Owners at
            // or above 1000000000 are skipped, allied reinforcements block, allied marches in
            // other states pass, and any other alliance blocks.
            foreach (var v in MarchList)
            {
                var data = v.Value.marchData;
                if (data.endLocation.Equals(PlayerData.inst.CityData.Location)
                    && !data.IsReturn)
                {
                    if (data.ownerUid >= 1000000000L)
                        continue;
                    if (data.ownerAllianceId == PlayerData.inst.allianceId)
                    {
                        if (data.state == MarchData.MarchState.reinforcing)
                        {
                            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_target_cannot_reinforce"));
                            return false;
                        }
                    }
                    else
                    {
                        UIManager.inst.toast.Show(Utils.XLAT("toast_no_enter_when_matching"));
                        return false;
                    }
                }
            }
        }

        foreach (var v in MarchList)
        {
            var data = v.Value.marchData;
            if(data.ownerUid == PlayerData.inst.uid)
            {
                if (data.endLocation.Equals(PlayerData.inst.CityData.Location)
                    && data.state == MarchData.MarchState.done)
                {
                    //自己城市中的防御部队可以进入
                    continue;
                }
                else
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_no_enter_when_troops_out"));
                    return false;
                }
            } 
        }

        bool banned = DBManager.inst.DB_AllianceMagic.HasAlliance1v1ForbiddenMagic();

        if(banned)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_aim_target_cannot_enter"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Marks the check done before acting. If the condition fails, it shows a yes/no prompt whose
    /// yes runs success and returns false. Otherwise it runs success at once and returns true, so
    /// success always runs after the popup has been answered yes or right away.
    /// </summary>
    public bool CheckFallenKnight(System.Action success)
    {
        _fallenKnightChecked = true;
        if (!FallenKnightCondition())
        {
            MessageBoxWith2Buttons.Parameter parameter = new MessageBoxWith2Buttons.Parameter();
            parameter.title = Utils.XLAT("id_uppercase_notice");
            parameter.content = Utils.XLAT("event_alliance_fight_enter_knight_hint");
            parameter.yes = Utils.XLAT("id_uppercase_yes");
            parameter.no = Utils.XLAT("id_uppercase_no");
            parameter.style = MessageBoxWith2Buttons.Style.RedBlue;
            parameter.yesCallback = success;
            parameter.noCallback = null;
            UIManager.inst.OpenPopup("MessageBoxWith2Buttons", parameter);
            return false;
        }
        else
        {
            success();
        }

        return true;
    }

    /// <summary>
    /// Fails when any non-returning march aimed at the player's city has an owner uid at or above
    /// 1000000000. The same threshold is skipped in CheckCanEnterRoom.
    /// </summary>
    public bool FallenKnightCondition()
    {
        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;
        foreach (var v in MarchList)
        {
            var data = v.Value.marchData;
            if (data.endLocation.Equals(PlayerData.inst.CityData.Location)
                && !data.IsReturn
                && data.ownerUid >= 1000000000L)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Refuses to leave, with a toast, in order: when the player owns a rally while the city is in
    /// the battle area; when another player's march or a rally targets the city; when the march
    /// database has any march of this player. Otherwise it returns true.
    /// </summary>
    public bool CanYouLeave()
    {
        bool inBattle = false;
        if (PlayerData.inst.CityData.IsMyCityDataAvailable)
        {
            inBattle = CheckInBattleArea(PlayerData.inst.CityData.Location.X, PlayerData.inst.CityData.Location.Y);
        }

        List<long> rallys = DBManager.inst.DB_Rally.rallys;
        for (int i = 0; i < rallys.Count; i++)
        {
            var rallyData = DBManager.inst.DB_Rally.Get(rallys[i]);
            if (rallyData != null && rallyData.ownerUid == PlayerData.inst.uid && inBattle)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_cannot_return_3"), null, 3, true);
                return false;
            }
        }

        bool flag = false;
        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;
        foreach (var v in MarchList.Values)
        {
            var data = v.marchData;
            // Returning marches and this player's finished marches at home are ignored; any other
            // march ending at the city blocks leaving.
            if (data.endLocation.Equals(PlayerData.inst.CityData.Location))
            {
                if (data.IsReturn)
                {
                    continue;
                }
                else if (data.ownerUid == PlayerData.inst.uid && data.state == MarchData.MarchState.done)
                {
                    //自己城市中的防御部队可以撤回
                    continue;
                }
                flag = true;
            }
        }

        //判断自己城市是否被集结
        if (!flag)
        {
            flag = DBManager.inst.DB_Rally.IsTargetUserBeRallied(PlayerData.inst.uid);
        }


        if (flag == true)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_cannot_return_1"), null, 3f, true);
            return false;
        }

        //判断是否有行军去过
        flag = DBManager.inst.DB_March.HasMarchByUid(PlayerData.inst.uid);
        if (flag == true)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_cannot_return_2"), null, 3f, true);
            return false;
        }

        return true;
    }

    // Local Data Cache

    public long LowMonsterRefreshTime;
    /// <summary>
    /// The two counts come from server pushes and are decremented by RemoveTileData. The two march
    /// ids are filled by UpdateLowMonsterMarch, where 0 means none.
    /// </summary>
    public long LowNormalMonsterCount;
    public long LowNormalMonsterMarchID;
    public long LowEliteMonsterCount;
    public long LowEliteMonsterMarchID;
    /// <summary>
    /// The refresh and vanish times are absolute timestamps after the offset in OnEnterData or
    /// OnRefreshMonsterCD; the two ids are kept as received.
    /// </summary>
    public long MediumMonsterRefreshTime;
    public long MediumMonsterNextInternalID;
    public long MediumMonsterVanishTime;
    public long MediumMonsterCurrentInternalID;

    /// <summary>
    /// OnCacheRefreshed fires from OnUpdate after a cache change. OnMonsterCDRefreshed fires after
    /// each timer push.
    /// </summary>
    public System.Action OnCacheRefreshed;
    public System.Action OnMonsterCDRefreshed;

    /// <summary>
    /// True for a kingdom that is a 1v1 world while this player is not in a 1v1 match.
    /// </summary>
    public bool CheckAlliance1v1CityFromKingdom(long k)
    {
        return !PlayerData.inst.IsInAlliance1v1 && MapUtils.IsAlliance1v1World(k);
    }

    /// <summary>
    /// Both caches are keyed by the tile's ResourceId and filled by UpdateTileData. They are not
    /// cleared by Dispose.
    /// </summary>
    private Dictionary<long, TileData> _buildingTileCache = new Dictionary<long, TileData>();
    private Dictionary<long, TileData> _monsterTileCache = new Dictionary<long, TileData>();
    private bool _isCacheDirty = false;

    // Speed

    public static float MARCH_SPEED_RATIO_1 = 1f;
    public static float MARCH_SPEED_RATIO_2 = 1f;
    public static float MARCH_SPEED_RATIO_3 = 1f;
    public static float MARCH_SPEED_RATIO_4 = 1f;
    public static float MARCH_SPEED_RATIO_5 = 1f;
    public static float MARCH_SPEED_RATIO_6 = 1f;

    /// <summary>
    /// Picks a ratio by the tile behind the destination. Low monsters use 1, high monsters 5 and
    /// other monsters 2; the throne uses 3, other buildings 4, and 1v1 cities 6. Any other or
    /// missing tile gives 1f.
    /// </summary>
    public float CalculateMarchSpeedRatio(Coordinate dest)
    {
        DynamicMapData mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);

        TileData referenceTile = mapData.GetReferenceAt(dest);
        if (referenceTile != null)
        {
            if (referenceTile.TileType == TileType.AVAMonster)
            {
                if (IsLowMonster(referenceTile.ResourceId))
                {
                    return MARCH_SPEED_RATIO_1;
                }
                if (IsHighMonster(referenceTile.ResourceId))
                {
                    return MARCH_SPEED_RATIO_5;
                }

                return MARCH_SPEED_RATIO_2;
            }

            if (referenceTile.TileType == TileType.AVABuilding)
            {
                if (IsAVAThrone(referenceTile.Location))
                {
                    return MARCH_SPEED_RATIO_3;
                }

                return MARCH_SPEED_RATIO_4;
            }


            if (referenceTile.TileType == TileType.AVACity)
            {
                return MARCH_SPEED_RATIO_6;
            }
        }

        return 1f;
    }

    public void ShowSpeedUpPopup(long marchID)
    {
        // The march lookup result is used without a null check. Marches to either medium spawn
        // point get a toast instead of the popup.
        MarchData data = DBManager.inst.DB_March.Get(marchID);
        if (data.endLocation.Equals(MediumMonsterACoord) || data.endLocation.Equals(MediumMonsterBCoord))
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_fight_mid_monster_speed_up_foebidden"));
            return;
        }

        var p = new Alliance1v1SpeedUpPopup.Parameter()
        {
            MarchID = marchID
        };

        UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1SpeedUpPopup", p);
    }

    /// <summary>
    /// Set by the first entry-data push and cleared by Initialize and Dispose; only the private
    /// setter and those methods write it.
    /// </summary>
    private bool _isPushEnterDataReady;

    public bool IsPushEnterDataReady
    {
        get { return _isPushEnterDataReady; }
        private set { _isPushEnterDataReady = value; }
    }

    /// <summary>
    /// Returns null both for unknown ids and for entries set to null by RemoveTileData.
    /// </summary>
    public TileData GetBuildingCache(long internalID)
    {
        TileData ret = null;
        _buildingTileCache.TryGetValue(internalID, out ret);
        return ret;
    }

    public TileData GetMonsterCache(long internalID)
    {
        TileData ret = null;
        _monsterTileCache.TryGetValue(internalID, out ret);
        return ret;
    }

    /// <summary>
    /// Only medium monster tiles and configured building tiles are cached. Each cached tile marks
    /// the cache dirty so OnUpdate notifies listeners once.
    /// </summary>
    public void UpdateTileData(TileData tile)
    {
        long resourceId = tile.ResourceId;

        if (tile.TileType == TileType.AVAMonster)
        {
            Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(resourceId); ;
            // Assumes one medium monster at a time: a second medium tile replaces the current info
            // and border.
            if (monsterInfo != null && monsterInfo.IsMedium)
            {
                //暂时不考虑多个中级怪的情况
                CurrentMediumMonsterInfo = monsterInfo;
                ShowMediumMonsterBorder(resourceId);

                _monsterTileCache[tile.ResourceId] = tile;
                _isCacheDirty = true;
            }
        }

        if (tile.TileType == TileType.AVABuilding)
        {
            Alliance1v1BuildingsInfo buildingInfo = ConfigManager.inst.DB_Alliance1v1Buildings.Get(resourceId);
            if (buildingInfo != null)
            {
                //不缓存建筑当前的生命值，减少缓存更新的频率
                TileData copiedTile = new TileData();
                copiedTile.Location = tile.Location;
                copiedTile.AllianceID = tile.TileAllianceID;
                copiedTile.Modify_Time = tile.Modify_Time;
                _isCacheDirty = true;
                _buildingTileCache[tile.ResourceId] = copiedTile;
            }
        }
    }

    /// <summary>
    /// Only monster tiles are handled; removing a building tile leaves its cache entry.
    /// </summary>
    public void RemoveTileData(TileData tile)
    {
        long resourceId = tile.ResourceId;

        if (tile.TileType == TileType.AVAMonster)
        {
            Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(resourceId);
            if (monsterInfo != null)
            {
                if (monsterInfo.IsMedium)
                {
                    //暂时不考虑多个中级怪的情况
                    CurrentMediumMonsterInfo = null;

                    // The key is kept with a null value, so GetMonsterCache returns null for it.
                    _monsterTileCache[resourceId] = null;
                    _isCacheDirty = true;
                }
                else if (monsterInfo.IsNormalLow)
                {
                    // Counts are decremented without a lower bound, so extra removals can drive
                    // them below 0.
                    LowNormalMonsterCount--;
                    _isCacheDirty = true;
                }
                else if (monsterInfo.IsEliteLow)
                {
                    LowEliteMonsterCount--;
                    _isCacheDirty = true;
                }
            }
        }
    }

    /// <summary>
    /// Finds which of this player's attack marches target a normal low monster and which an elite
    /// one, and stores their march ids. Without such marches the callback runs at once. Otherwise
    /// it runs after the tile lookup, and a failed lookup never calls it.
    /// </summary>
    public void UpdateLowMonsterMarch(System.Action callback = null)
    {
        // Both ids are reset first, so they read 0 until the lookup finds a match.
        LowNormalMonsterMarchID = 0L;
        LowEliteMonsterMarchID = 0L;

        bool hasMarch = false;
        Dictionary<long, March.March> MarchList = GameEngine.Instance.marchSystem.marches;
        foreach (var v in MarchList.Values)
        {
            MarchData data = v.marchData;
            if (LowMonsterMarchFilter(data))
            {
                hasMarch = true;
                break;
            }
        }

        if (!hasMarch)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        List<Coordinate> coordList = new List<Coordinate>();
        Dictionary<long, Coordinate> dic = new Dictionary<long, Coordinate>();

        // Second pass collects the filtered marches' targets, keyed by march id, for matching
        // against the returned tiles.
        foreach (var v in MarchList.Values)
        {
            MarchData data = v.marchData;
            if (LowMonsterMarchFilter(data))
            {
                coordList.Add(data.targetLocation);
                dic.Add(data.marchId, data.targetLocation);
            }
        }

        if (coordList.Count == 0)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // For each returned tile, the first march aimed at its location gets its id stored under
        // the tile's low-monster kind. A later tile of the same kind overwrites an earlier one.
        RequestTileInfos(coordList, (TileData[] tileList) =>
        {
            for (int i = 0; i < tileList.Length; i++)
            {
                TileData tile = tileList[i];
                Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(tile.ResourceId);
                if (monsterInfo != null)
                {
                    if (monsterInfo.IsNormalLow)
                    {
                        foreach (var kv in dic)
                        {
                            long marchID = kv.Key;
                            Coordinate coord = kv.Value;
                            if (tile.Location.Equals(coord))
                            {
                                LowNormalMonsterMarchID = marchID;
                                break;
                            }
                        }
                    }
                    else if (monsterInfo.IsEliteLow)
                    {
                        foreach (var kv in dic)
                        {
                            long marchID = kv.Key;
                            Coordinate coord = kv.Value;
                            if (tile.Location.Equals(coord))
                            {
                                LowEliteMonsterMarchID = marchID;
                                break;
                            }
                        }
                    }
                }
            }

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Accepts only this player's outgoing monster_attack marches whose target is none of the four
    /// fixed medium and high spawn points.
    /// </summary>
    private bool LowMonsterMarchFilter(MarchData march)
    {
        if (march.ownerUid != PlayerData.inst.uid)
        {
            return false;
        }

        if (march.IsReturn)
        {
            return false;
        }

        if (march.type == MarchData.MarchType.monster_attack)
        {
            if (march.targetLocation.Equals(HighMonsterACoord) ||
                march.targetLocation.Equals(HighMonsterBCoord) || 
                march.targetLocation.Equals(MediumMonsterACoord) || 
                march.targetLocation.Equals(MediumMonsterBCoord))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    // Init Scene

    private void SwitchScene()
    {
        // Reports Map in 1v1 mode and City in city mode; any other mode sends nothing.
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
        {
            RequestSwitchScene(Alliance1v1Scene.Map);
        }
        else if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode)
        {
            RequestSwitchScene(Alliance1v1Scene.City);
        }
    }

    /// <summary>
    /// Cached ground component of the 1v1 map; cleared by Dispose.
    /// </summary>
    private Alliance1v1MapGround _mapGround;

    public Alliance1v1MapGround MapGround
    {
        get
        {
            // The lookup runs only in 1v1 mode. In other modes it returns whatever was cached, or
            // null.
            if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode && _mapGround == null)
            {
                _mapGround = PVPSystem.Instance.Map.GetComponentInChildren<Alliance1v1MapGround>();
            }

            return _mapGround;
        }
    }

    // Resource

    private string[] _bundles = new string[]
    {
        "ota+alliance1v1_building",
        "ota+alliance1v1_map",
        "ota+alliance1v1_minimap",
    };

    /// <summary>
    /// The same array EnterTeleport loads, returned without a copy.
    /// </summary>
    public string[] BundleNames { get { return _bundles; } }

    #region Const
    private const string CLEAR_MODE_NONE = "";
    /// <summary>
    /// Clear modes from the leave-map push. Each of the five named ones triggers a lite restart in
    /// OnLeaveAVAMap.
    /// </summary>
    private const string CLEAR_MODE_MATCH_END = "match_end";
    private const string CLEAR_MODE_MATCH_ABNORMAL = "match_abnormal";
    private const string CLEAR_MODE_USER_LEAVE_TEMP = "user_leave_temp";
    private const string CLEAR_MODE_USER_LEAVE_FORCE = "user_leave_force";
    private const string CLEAR_MODE_USER_LEAVE_ALLIANCE = "user_leave_alliance";
    private const string BUNDLE_CONFIG_PATH = "TextAsset/Alliance1v1Bundles";

    /// <summary>
    /// Values sent as migrateMode by RequestTeleport.
    /// </summary>
    public const string TELEPORT_MODE_FREE = "free";
    public const string TELEPORT_MODE_ITEM = "item";
    public const string TELEPORT_MODE_GOLD = "gold";

    #endregion

    #region InitConfig
    /// <summary>
    /// Teleport pricing inputs read by InitConfig and used by the cost getters.
    /// </summary>
    public static long TELEPORT_FREE_TIMES;
    public static long TELEPORT_INIT_ITEM_COST;
    public static long TELEPORT_INCR_ITEM_COST;
    public static long TELEPORT_MAX_ITEM_COST;
    public static long TELEPORT_INIT_GOLD_COST;
    public static long TELEPORT_INCR_GOLD_COST;
    public static long TELEPORT_MAX_GOLD_COST;
    public static string TELEPORT_ITEM_ID;
    public static string TELEPORT_ITEM_ID_PERMANENT;

    public static long BASIC_THRONE_SPEED;
    public static long BASIC_TOWER_SPEED;
    /// <summary>
    /// ADD_DURATION is the step length and ADD_RATIO the per-step speed increase in
    /// GetBuildingScoreSpeed.
    /// </summary>
    public static long ADD_DURATION;
    public static double ADD_RATIO;

    /// <summary>
    /// Medium monster timing used by CheckIsFirstMediumMonster, and the fixed coordinates of its
    /// two spawn points.
    /// </summary>
    public static long MEDIUM_REFRESH_TIME;
    public static long MEDIUM_REFRESH_INTERVAL_TIME;
    public static long MEDIUM_EXIST_TIME;
    public static long MEDIUM_MONSTER_AX;
    public static long MEDIUM_MONSTER_AY;
    public static long MEDIUM_MONSTER_BX;
    public static long MEDIUM_MONSTER_BY;

    public static long HIGH_MONSTER_AX;
    public static long HIGH_MONSTER_AY;
    public static long HIGH_MONSTER_BX;
    public static long HIGH_MONSTER_BY;

    /// <summary>
    /// The radius sizes every medium-monster zone check. The cooldown is only shown in the teleport
    /// prompt text.
    /// </summary>
    public static long MONSTER_ATTACK_RADIUS;
    public static long MONSTER_AREA_CD;

    public static int RALLY_TIME_1;
    public static int RALLY_TIME_2;
    public static int RALLY_TIME_3;
    public static int RALLY_TIME_4;

    #endregion
}
