/*
 * Runs the Alliance 1v1 screens against a local game server and match server. The constructor
 * copies the repo's data folder into a fresh temp folder. LogIn starts GameServer.Server on a free
 * port, points AppSetting.json there, and creates a GameEngine, then waits for city mode. Activity
 * builds the "ava:getActivityInfo" payload for one round, and each test adjusts the server or
 * login data before logging in. Dispose undoes it all in order: config, match server, network,
 * engine, UI, game server, data folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The Alliance 1v1 activity: its main dialog follows the stages the game server gives,
// the fighting view enters the battle over the match server, and the rules the views rest on.
public class Alliance1v1Tests : IDisposable
{
    /// <summary>
    /// Set only by LogIn; tests that never log in leave it null, and Dispose checks for that.
    /// </summary>
    private GameServer.Server _server;
    /// <summary>
    /// A per-test temp copy, so the tests can write AppSetting.json and match.json without touching
    /// the repo's data.
    /// </summary>
    private readonly string _dataDir;
    /// <summary>
    /// Resolved from this source file's path at compile time, not from the working directory.
    /// </summary>
    private readonly string _repoData = RepoData();

    /// <summary>
    /// xUnit creates a new instance for each test, so this constructor and Dispose wrap every
    /// single test.
    /// </summary>
    public Alliance1v1Tests()
    {
        TestGame.Reset();
        // The "N" format gives a GUID with no dashes, so parallel runs get separate folders.
        _dataDir = Path.Combine(Path.GetTempPath(), "a1v1-tests-" + Guid.NewGuid().ToString("N"));
        CopyDir(_repoData, _dataDir);
    }

    public void Dispose()
    {
        // Restores the config tables that tests replace with their own rows.
        TestGame.FreshConfig();
        GameServer.MatchServer.Stop();
        if (NewNetworkManager.Instance.IsConnected)
        {
            NewNetworkManager.Instance.Disconnect();
        }
        if (GameEngine.Instance != null)
        {
            // off the battle map as the game leaves it, so that its HUD is put away with it
            if (PVPSystem.Instance.Map.gameObject.activeSelf)
            {
                // Checked before the engine is destroyed; afterwards there is no engine whose mode
                // could change.
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            }
            UnityEngine.Object.Destroy(GameEngine.Instance.gameObject);
        }
        // Popups are closed first, then dialogs, then one tick so the deferred Destroy calls take
        // effect.
        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.CloseDlg();
        PlayerLoop.Tick(0.02f);
        if (_server != null)
        {
            // Stopped only after the client has disconnected and the engine is gone.
            _server.Stop();
        }
        // Pointed back at the repo before the temp folder it used is deleted.
        Resources.DataFolder = _repoData;
        Directory.Delete(_dataDir, true);
    }

    private static string RepoData([CallerFilePath] string here = "")
    {
        // For …/tests/Game.Tests/Alliance1v1Tests.cs, this gives …/data.
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "data"));
    }

    private static long Now()
    {
        // Whole seconds, the unit of every time in the activity data.
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>The activity as "ava:getActivityInfo" gives it: round 1 in the given state.</summary>
    private static JObject Activity(int roundState, bool signedUp, bool ended = false)
    {
        // All times are relative to now: registration runs from −3600 to +600, open at +1200,
        // start at +1800, end at +5400, with the activity itself lasting from one hour ago to one
        // day ahead.
        long now = Now();
        var activity = new JObject
        {
            ["conf"] = new JObject
            {
                ["state"] = 1,
                ["start_time"] = now - 3600,
                ["end_time"] = now + 86400,
                ["rounds"] = new JObject
                {
                    ["1"] = new JObject
                    {
                        ["state"] = roundState,
                        ["register_start_time"] = now - 3600,
                        ["register_end_time"] = now + 600,
                        ["open_time"] = now + 1200,
                        ["start_time"] = now + 1800,
                        ["end_time"] = now + 5400,
                    },
                },
            },
            ["match_ended"] = ended,
        };
        // Without sign-up the payload has no self or opponent alliance at all.
        if (signedUp)
        {
            activity["self_game_info"] = new JObject { ["round"] = 1, ["season_id"] = 1, ["region"] = "left" };
            activity["self_alliance"] = new JObject { ["alliance_id"] = 100, ["alliance_name"] = "Iron Wolves", ["alliance_tag"] = "IW" };
            activity["opp_alliance"] = new JObject { ["alliance_id"] = 200, ["alliance_name"] = "Red Ravens", ["alliance_tag"] = "RR" };
            activity["self_stash_info"] = new JObject { ["leave_mode"] = "" };
        }
        return activity;
    }

    private JObject ServerData(JObject activity)
    {
        // Reads server.json from the repo afresh on each call and replaces only the activity
        // action.
        JObject data = JObject.Parse(File.ReadAllText(Path.Combine(_repoData, "server.json")));
        data["actions"]["ava:getActivityInfo"] = new JObject { ["payload"] = activity };
        return data;
    }

    /// <summary>Starts the stand-in on a free port and the game, and waits for the city.</summary>
    private void LogIn(JObject data)
    {
        // The port is probed first because the server and AppSetting.json both need it before the
        // game starts.
        int port = FreePort();
        _server = new GameServer.Server(data, _dataDir);
        _server.Start(port);
        var settings = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "AppSetting.json")));
        // The client reaches the game server over loopback on the probed port.
        settings["server_url"] = "http://127.0.0.1:" + port;
        File.WriteAllText(Path.Combine(_dataDir, "AppSetting.json"), settings.ToString());
        Resources.DataFolder = _dataDir;
        // Adding the GameEngine component starts the game; the test then waits for city mode.
        new GameObject("GameEngine").AddComponent<GameEngine>();
        RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode);
        // Repeated because RunUntil returns silently on timeout.
        Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
    }

    private static int FreePort()
    {
        // Port 0 asks the OS for a free ephemeral port; stopping the listener releases it for the
        // server.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private static void RunUntil(Func<bool> done, double seconds = 20)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end)
        {
            PlayerLoop.Tick(0.02f);
            System.Threading.Thread.Sleep(5);
        }
    }

    private static T Field<T>(object owner, string name)
    {
        // Matches public as well as non-public instance fields; a private field declared on a base
        // class is still not found.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    /// <summary>
    /// Recursive copy. The target is a fresh GUID folder, so File.Copy never meets an existing
    /// file.
    /// </summary>
    private static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from))
            CopyDir(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    private Alliance1v1ActivityMainDlg OpenMainDlg()
    {
        // The help popup opens on the first visit only.
        PlayerPrefsEx.SetIntByUid(Alliance1v1ActivityPayload.AVA_HELP_FIRST_TIME_SHOW, 1);
        // The pref is written before the dialog opens, so the check made on open already sees it.
        UI.UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1ActivityMainDlg");
        var dlg = UI.UIManager.inst.GetDlg<Alliance1v1ActivityMainDlg>("Alliance1v1/Alliance1v1ActivityMainDlg");
        Assert.NotNull(dlg);
        return dlg;
    }

    [Fact]
    public void CityHudEntryShowsWhileARoundIsOpenAndOpensTheActivity()
    {
        // A member of a signed-up alliance at login, while its round runs, with the event switched on.
        JObject data = ServerData(Activity(4, true));
        // The login carries its own copy of the activity, apart from the "ava:getActivityInfo"
        // action.
        data["login"]["data"]["activity"]["ava_1v1"] = Activity(4, true);
        data["login"]["data"]["user"]["alliance_id"] = 9;
        data["login"]["payload"]["func_switch"] = new JObject { ["is_ava"] = 1 };
        LogIn(data);
        var entry = UI.UIManager.inst.publicHUD.alliance1v1EntryButtonHud;
        entry.UpdateState(); // what its second tick does
        Assert.True(entry.Visible);
        // Set before the touch, so the help popup does not cover the dialog.
        PlayerPrefsEx.SetIntByUid(Alliance1v1ActivityPayload.AVA_HELP_FIRST_TIME_SHOW, 1);
        TestGame.Touch(entry.gameObject);
        Assert.NotNull(UI.UIManager.inst.GetDlg<Alliance1v1ActivityMainDlg>("Alliance1v1/Alliance1v1ActivityMainDlg"));
    }

    [Theory]
    [InlineData(1, false, false, "_signupView")]
    [InlineData(2, true, false, "_waitingView")]
    [InlineData(4, true, false, "_fightingView")]
    [InlineData(4, true, true, "_finalView")]
    public void MainDialogShowsTheViewOfTheStage(int roundState, bool signedUp, bool ended, string view)
    {
        LogIn(ServerData(Activity(roundState, signedUp, ended)));
        var dlg = OpenMainDlg();
        // The round rows come from their prefab.
        var signupView = Field<Alliance1v1ActivitySignupView>(dlg, "_signupView");
        // Fills the view's private prefab slot, which the rows are spawned from.
        typeof(Alliance1v1ActivitySignupView).GetField("_itemPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(signupView, AssetManager.Instance.Load("Prefab/UI/Dialogs/Alliance1v1/Alliance1v1RoundDetailSlot"));

        // The views switch after the activity reply is handled, so the test waits for the expected
        // one.
        RunUntil(() => Field<MonoBehaviour>(dlg, view).gameObject.activeSelf);

        foreach (string name in new[] { "_signupView", "_waitingView", "_fightingView", "_finalView" })
        {
            // Exactly one view is active: the expected one.
            Assert.Equal(name == view, Field<MonoBehaviour>(dlg, name).gameObject.activeSelf);
        }
        // IsSelfFightEnd follows the payload's match_ended flag.
        Assert.Equal(ended, ActivityManager.Instance.alliance1v1Data.IsSelfFightEnd);
    }

    [Fact]
    public void RewardRulesShowTheRankBandOfEachRow()
    {
        LogIn(ServerData(Activity(4, true)));
        var dlg = OpenMainDlg();
        // Transform.Find looks up the child by name; a missing child yields null and fails on
        // .gameObject.
        TestGame.Touch(dlg.transform.Find("rewardInstruction").gameObject);
        var popup = (AllianceVersusRewardInstructionPopup)UI.UIManager.inst.GetPopup("Alliance1v1/AllianceVersusRewardInstructionPopup");
        Assert.NotNull(popup);

        // The rows of data/TextAsset/Config/alliance1v1_rewards.json: ranks 1 to 1, then 2 to 3.
        var rows = Field<System.Collections.Generic.List<AllianceRewardGroupRender>>(popup, "grouplist");
        // A band covering one rank shows a single number; a wider band shows "first-last".
        Assert.Equal(new[] { "1", "2-3" }, rows.ConvertAll(row => row.rankLabel.text));
    }

    /// <summary>
    /// A member of the matched alliance logs in and enters the battle from the fighting view;
    /// edit changes the stand-in's data first.
    /// </summary>
    private void EnterTheBattle(Action<JObject> edit = null)
    {
        // Port 0 lets the match server pick its port, and Start returns the port it got.
        int matchPort = GameServer.MatchServer.Start(0, Path.Combine(_dataDir, "match.json"));
        JObject data = ServerData(Activity(4, true));
        // The room details send the client to the match server on that port.
        data["actions"]["Ava:getRoomDetails"] = JObject.Parse("{\"payload\":{\"user_pass\":\"pass-1001\",\"domains\":[\"127.0.0.1:"
            + matchPort + "\"],\"room\":{\"id\":7,\"server_hash\":\"0\",\"world_id\":2000001}}}");
        data["actions"]["Ava:lookupLandingPlace"] = JObject.Parse("{\"payload\":{\"x\":12,\"y\":34,\"region\":\"left\"}}");
        // A member of the matched alliance with a level 10 stronghold and no troops out.
        JObject login = (JObject)data["login"]["data"];
        login["user"]["alliance_id"] = 100;
        // Title 4 is the title that the sign-up test below accepts.
        login["alliance"] = JObject.Parse("{\"alliance_id\":100,\"members\":[{\"uid\":1001,\"title\":4,\"join_time\":0}]}");
        login["city_map"] = JArray.Parse("[{\"building_id\":1,\"uid\":1001,\"city_id\":2001,\"type_id\":1,\"level\":10}]");
        login.Remove("march");
        // Runs after the defaults are set, so an edit can override any of them.
        edit?.Invoke(data);
        ConfigManager.inst.DB_Building.Clear();
        // One stronghold row with type_id 1, matching the level 10 building of type_id 1 in
        // city_map.
        ConfigManager.inst.DB_Building.BuildDB(Utils.Json2Object(
            "{\"1\":{\"id\":\"stronghold_1\",\"type\":\"stronghold\",\"type_id\":1,\"level\":1}}", true));
        LogIn(data);
        var dlg = OpenMainDlg();
        var fighting = Field<Alliance1v1ActivityFightingView>(dlg, "_fightingView");
        RunUntil(() => fighting.gameObject.activeSelf);
        // The player ticked "don't show again" on the entry hint before.
        PlayerPrefsEx.SetIntByUid(Alliance1v1ActivityPayload.IGNORE_KEY_ENTER_MAP, 1);

        fighting.OnEnterAvaKingdomClick();
        // Entering sets the match entity and the game mode on different ticks, so both are
        // awaited.
        RunUntil(() => Alliance1v1MapManager.Instance.MatchEntity != null
            && GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode);
    }

    [Fact]
    public void FightingViewEntersTheBattleOverTheMatchServer()
    {
        EnterTheBattle();

        Assert.True(NewNetworkManager.Instance.IsConnected);
        // Room id 7 comes from "Ava:getRoomDetails", and the landing x of 12 from
        // "Ava:lookupLandingPlace".
        Assert.Equal(7, Alliance1v1MapManager.Instance.RoomID);
        // The score of 1200 comes from the match server's data in match.json.
        Assert.Equal(1200, Alliance1v1MapManager.Instance.MatchEntity.Match.Alliances[100].Score);
        Assert.Equal(GameEngine.GameMode.Alliance1v1Mode, GameEngine.Instance.CurrentGameMode);
        Assert.Equal(12, Alliance1v1MapManager.Instance.EnterX);
    }

    [Fact]
    public void BattleMapShowsItsTilesUnderItsOverlayUntilTheMatchIsLeft()
    {
        // "Map:getBlocks" returns one size 2 City tile anchored at the landing place (12, 34).
        EnterTheBattle(data => data["actions"]["Map:getBlocks"] = JObject.Parse("{\"payload\":{\"tiles\":["
            + "{\"k\":2000001,\"x\":12,\"y\":34,\"type\":\"City\",\"size\":2,\"uid\":1001,\"city_id\":2001,\"level\":1}]}}"));
        PVPMap map = PVPSystem.Instance.Map;
        // The tile objects are named "tile_x_y"; the wait ends once the landing tile exists.
        RunUntil(() => map.Tiles.Find("tile_12_34") != null);

        // The landing place, on the battle map's data, under the battle overlay.
        Assert.True(map.gameObject.activeInHierarchy);
        Assert.Equal(new Coordinate(2000001, 12, 34), map.CurrentKXY);
        // A lookup at (12, 36), away from the anchor (12, 34), still resolves to the City tile.
        Assert.Equal(TileType.City, Alliance1v1MapData.MapData.GetReferenceAt(2000001, 12, 36).TileType);
        Alliance1v1HUD hud = UnityEngine.Object.FindObjectOfType<Alliance1v1HUD>();
        Assert.NotNull(hud);

        // Its leave button, then the temporary leave, confirmed while fighting.
        TestGame.Touch(hud.transform.Find("leaveBtn").gameObject);
        var leave = (Alliance1v1ActivityLeavePopup)UI.UIManager.inst.GetPopup("Alliance1v1/Alliance1v1ActivityLeavePopup");
        leave.OnTempLeaveClick();
        ((MessageBoxWith2Buttons)UI.UIManager.inst.GetPopup("MessageBoxWith2Buttons")).OnYesClick();
        // Waits for the engine to be ready as well, not only for the mode to change back.
        RunUntil(() => GameEngine.IsReady() && GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode);

        Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
        // Leaving hides both the battle map and its HUD, and closes the leave popup.
        Assert.False(map.gameObject.activeSelf);
        Assert.False(hud.gameObject.activeSelf);
        Assert.Null(UI.UIManager.inst.GetPopup("Alliance1v1/Alliance1v1ActivityLeavePopup"));
    }

    [Fact]
    public void MatchResultFromTheMatchServerOpensTheResultOfBothAlliances()
    {
        string matchFile = Path.Combine(_dataDir, "match.json");
        // A result push is added to match.json before the match server starts, so the server sends
        // it after the client joins.
        JObject match = JObject.Parse(File.ReadAllText(matchFile));
        ((JArray)match["pushes"]).Add(JObject.Parse("{\"msg\":\"CSendMatchResult\",\"payload\":{\"Result\":{\"allianceStats\":"
            + "{\"100\":{\"score\":1200},\"200\":{\"score\":900}},\"winnerId\":\"100\"},\"PlayerScore\":400}}"));
        File.WriteAllText(matchFile, match.ToString());
        int matchPort = GameServer.MatchServer.Start(0, matchFile);
        JObject data = ServerData(Activity(4, true));
        data["actions"]["Ava:getRoomDetails"] = JObject.Parse("{\"payload\":{\"user_pass\":\"pass-1001\",\"domains\":[\"127.0.0.1:"
            + matchPort + "\"],\"room\":{\"id\":7,\"world_id\":2000001}}}");
        // The player's city stands in the match's world at login: the game joins the match again.
        data["login"]["data"]["user"]["current_world_id"] = 2000001;
        data["login"]["data"]["city"]["k"] = 2000001;
        data["login"]["data"]["activity"]["ava_1v1"] = Activity(4, true);
        LogIn(data);

        Alliance1v1ResultPopup dlg = null;
        // The lambda assigns dlg while it polls, so dlg holds the dialog once the wait ends.
        RunUntil(() => (dlg = UI.UIManager.inst.GetDlg<Alliance1v1ResultPopup>("Alliance1v1/AllianceVersusResultlDlg")) != null);
        PlayerLoop.Tick(0.02f); // shown on the next frame

        var vs = Field<Alliance1v1AllianceVsView>(dlg, "_vsView");
        // The player's side is the region's ("left" is not "ARegion": the right), with its alliance from the activity data.
        Assert.Equal("1200", Field<UILabel>(vs, "_labelOppAllianceScore").text);
        Assert.Equal("(IW)Iron Wolves", Field<UILabel>(Field<Alliance1v1AllianceDetailUI>(vs, "_oppAllianceUi"), "_labelAllianceName").text);
        // The personal score shows the push's PlayerScore of 400.
        Assert.Equal("400", Field<UILabel>(dlg, "_labelPersonalScore").text);
    }

    [Fact]
    public void PersonalRankListsThePlayersFromTheServer()
    {
        // match_ended is set, so the round counts as finished for this player.
        JObject data = ServerData(Activity(4, true, true));
        data["actions"]["Ava:getPersonalRank"] = JObject.Parse("{\"payload\":{\"rank\":[{\"uid\":1002,\"name\":\"Ada\",\"score\":900,\"rank\":1},"
            + "{\"uid\":1001,\"name\":\"Lord1001\",\"score\":400,\"rank\":2}],\"my_rank\":2}}");
        LogIn(data);

        Alliance1v1ActivityPayload.Instance.ShowPersonalScoreRankView();
        var dlg = UI.UIManager.inst.GetDlg<Alliance1v1PersonalRankDetailDialog>("Alliance1v1/Alliance1v1PersonalRankDetailDialog");
        // MyRank stays 0 until the rank reply is handled; the reply's my_rank is 2.
        RunUntil(() => AllianceWarPersonalRankManager.Instance.MyRank != 0);

        var rows = Field<System.Collections.Generic.List<AllianceWarPersonalRankDetailItem>>(dlg, "itemList");
        Assert.Equal(2, rows.Count);
        Assert.Equal("Ada", rows[0].nameLabel.text);
        // EndsWith is used because the label holds more text before the rank number.
        Assert.EndsWith("2", dlg.labelMyRank.text);
    }

    [Fact]
    public void MatchStatusDecodeKeepsOnlyTheSectionsGiven()
    {
        var status = new Alliance1v1ActivityData.MatchAllianceStatusData();
        status.Decode(Utils.Json2Object("{\"score\":30,\"currentBuildings\":{\"5\":{\"duration\":60,\"score\":20}},"
            + "\"monsterStats\":{\"9\":{\"damage\":100,\"kill\":2,\"score\":10}}}", true) as Hashtable);
        // Building 5's score of 20 comes from the first decode.
        Assert.Equal(20, status.BuildingDataDict[5].Score);

        // A later decode without the buildings leaves none, not the earlier ones.
        status.Decode(Utils.Json2Object("{\"score\":40}", true) as Hashtable);

        Assert.Equal(40, status.Score);
        Assert.Empty(status.BuildingDataDict);
        Assert.Empty(status.MonsterDataDict);
    }

    [Fact]
    public void SignupNeedsAnR4MemberInsideTheRegisterWindow()
    {
        long now = Now();
        // Fixed to now, so the register window of now ± 10 s contains the server time.
        NetServerTime.inst.SetServerTime(now);
        // Not signed up for any round yet.
        ActivityManager.Instance.alliance1v1Data.Decode(Utils.Json2Object("{\"self_game_info\":{\"round\":0}}", true) as Hashtable);
        var round = new Alliance1v1ActivityData.RoundData();
        round.Decode(Utils.Json2Object("{\"state\":1,\"register_start_time\":" + (now - 10) + ",\"register_end_time\":" + (now + 10) + "}", true) as Hashtable);
        // The data is loaded with a time in milliseconds, now × 1000.
        DB.DBManager.inst.LoadDatas(Utils.Json2Object("{\"user\":{\"uid\":1001,\"alliance_id\":100},"
            + "\"alliance\":{\"alliance_id\":100,\"members\":[{\"uid\":1001,\"title\":3}]}}", true), now * 1000);
        PlayerData.inst.hostPlayer.SetUid(1001);
        // Member title 3 cannot sign up, even inside the window and in state 1.
        Assert.False(round.CanSignup);

        // Only the member's title changes, from 3 to 4; the round object is the same one.
        DB.DBManager.inst.UpdateDatas(Utils.Json2Object("{\"alliance\":{\"alliance_id\":100,\"members\":[{\"uid\":1001,\"title\":4}]}}", true), now * 1000);

        Assert.True(round.CanSignup);
    }

    [Fact]
    public void MediumMonsterRowShowsTheFirstMonsterEscapedOnceItsExistTimeIsOver()
    {
        long now = Now();
        NetServerTime.inst.SetServerTime(now);
        // The round started 800 s ago: the first medium monster came at 600 s and stayed its 100 s.
        ActivityManager.Instance.alliance1v1Data.Decode(Utils.Json2Object("{\"self_game_info\":{\"round\":1},\"conf\":{\"rounds\":{\"1\":{\"open_time\":"
            + (now - 1800) + ",\"start_time\":" + (now - 800) + "}}}}", true) as Hashtable);
        ConfigManager.inst.DB_GameConfig.Clear();
        // Sets the three medium-monster timings that InitConfig reads on the next line.
        ConfigManager.inst.DB_GameConfig.BuildDB(Utils.Json2Object("{\"1\":{\"id\":\"alliance_1v1_mid_monster_refresh_time\",\"value\":600},"
            + "\"2\":{\"id\":\"alliance_1v1_mid_monster_exist_time\",\"value\":100},\"3\":{\"id\":\"alliance_1v1_mid_monster_refresh_interval_time\",\"value\":900}}", true));
        Alliance1v1MapManager.Instance.InitConfig();
        Alliance1v1MapManager.Instance.MediumMonsterCurrentInternalID = 1;
        Alliance1v1MapManager.Instance.MediumMonsterNextInternalID = 2;
        // The current monster vanished 100 s ago.
        Alliance1v1MapManager.Instance.MediumMonsterVanishTime = now - 100;

        var row = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Alliance1v1/Alliance1v1SideMonsterComponent") as GameObject)
            .GetComponent<Alliance1v1SideMonsterComponent>();
        row.Initialize(new Alliance1v1MonsterInfo { internalId = 1, type = 3 });
        row.SetData();

        Assert.Equal(Utils.XLAT("event_alliance_fight_monster_escape_description"), Field<UILabel>(row, "_labelMedium").text);
        // Restores the game config table cleared above.
        TestGame.FreshConfig();
    }

    [Fact]
    public void BattleLogListsTheFieldReportsAndARowOpensItsMonsterReport()
    {
        LogIn(ServerData(Activity(4, true)));
        ConfigManager.inst.DB_Alliance1v1Monster.Clear();
        // A single monster row, so the report can find a name and icon.
        ConfigManager.inst.DB_Alliance1v1Monster.BuildDB(Utils.Json2Object("{\"1\":{\"id\":\"monster_low\",\"name\":\"monster_low_name\",\"icon\":\"m1\"}}", true));
        var log = (Alliance1v1LogPopup)UI.UIManager.inst.OpenPopup("Alliance1v1/Alliance1v1LogPopup", null);
        // What the battle field tab does: the AVA box loads from "Mail:getMailList".
        MailList box = PlayerData.inst.mail.GetMailListOfType(MailCategory.AVA);
        log.SetMailList(box);
        // The box loads over the network, so the test waits for its two mails.
        RunUntil(() => box.LoadedCount == 2);
        Assert.False(log.noItem.gameObject.activeSelf);

        // The wrap content fills its second row with the older mail: the low monster report.
        var row = NGUITools.AddChild(log.wc.gameObject, AssetManager.Instance.Load("Prefab/UI/Mail/MailListRender") as GameObject);
        // Calls the wrap content's row callback directly, as scrolling would.
        log.wc.onInitializeItem(row, 1, -1);
        Assert.Equal(Utils.XLAT("mail_subject_attack_alliance_fight_monster"), row.GetComponent<MailListRender>().subjectLabel.text);
        TestGame.Touch(row);
        var report = (Alliance1v1LowMonsterReportPopup)UI.UIManager.inst.GetPopup("Alliance1v1/Alliance1v1LowMonsterReportPopup");
        // The report shows 75% both as text and on the blood bar, compared to 3 decimal places.
        Assert.Equal("75%", report.hp.text);
        Assert.Equal(0.75f, report.bloodbar.value, 3);
        // Restores the monster table replaced above.
        TestGame.FreshConfig();
    }
}
