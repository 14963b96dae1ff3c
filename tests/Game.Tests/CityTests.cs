using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

// The city's buildings: the idle hint over a building, the wish well's collect button,
// the stronghold's building and troop figures, and the building statues (learn, craft, embed,
// enhance, remove through the statue dialog, against the stand-in's city:buildingStatue* replies).
public class CityTests : IDisposable
{
    /// <summary>
    /// Every GameObject that PlaceBuilding created, so Dispose can take each one back out of
    /// CitadelSystem.inst.GobBuildings; buildings placed by a login session are not in it.
    /// </summary>
    private readonly List<GameObject> _buildings = new List<GameObject>();

    /// <summary>
    /// xUnit builds a new instance for each fact, so this runs before every one of them. Reset
    /// comes first so the uid and rows set afterwards land on fresh state. The city map's type ids
    /// 1, 5 and 3 match stronghold_1, barracks_1 and farm_2 (level 2) in the building table below.
    /// </summary>
    public CityTests()
    {
        TestGame.Reset();
        PlayerData.inst.hostPlayer.SetUid(1201);
        // Rows 301 and 302 are the same farm type at levels 1 and 2, with benefit_value_1 of 500
        // and 800. The stronghold fact checks that the built farm's level 2 row, and so 800, is
        // the one reported.
        Rebuild(ConfigManager.inst.DB_Building,
            "{\"101\":{\"id\":\"barracks_1\",\"type\":\"barracks\",\"type_id\":5,\"level\":1,\"loc_id\":\"building_barracks\"}," +
            "\"201\":{\"id\":\"stronghold_1\",\"type\":\"stronghold\",\"type_id\":1,\"level\":1,\"loc_id\":\"building_stronghold\"}," +
            "\"301\":{\"id\":\"farm_1\",\"type\":\"farm\",\"type_id\":3,\"level\":1,\"loc_id\":\"building_farm\",\"benefit_value_1\":500}," +
            "\"302\":{\"id\":\"farm_2\",\"type\":\"farm\",\"type_id\":3,\"level\":2,\"loc_id\":\"building_farm\",\"benefit_value_1\":800}}");
        // One infantry row and one trap row, so the city's troop list can be split by unit type
        // into troop and trap totals.
        Rebuild(ConfigManager.inst.DB_Unit_Statistics,
            "{\"1\":{\"id\":\"infantry_t1\",\"type\":\"infantry\"},\"2\":{\"id\":\"trap_t1\",\"type\":\"trap\"}}");
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":{\"uid\":1201,\"name\":\"Lord\",\"city_id\":2201}," +
            "\"city\":{\"city_id\":2201,\"uid\":1201,\"troops\":{\"infantry_t1\":300,\"trap_t1\":40}}," +
            "\"city_map\":[{\"building_id\":1,\"uid\":1201,\"city_id\":2201,\"type_id\":1,\"level\":1}," +
            "{\"building_id\":2,\"uid\":1201,\"city_id\":2201,\"type_id\":5,\"level\":1}," +
            "{\"building_id\":3,\"uid\":1201,\"city_id\":2201,\"type_id\":3,\"level\":2}]}", true), 0);
    }

    /// <summary>
    /// Undoes PlaceBuilding for each recorded building: removes it from the citadel list, disposes
    /// its controller and destroys the object. It then closes every popup and ticks one 0.02 s
    /// frame before the tables are reloaded.
    /// </summary>
    public void Dispose()
    {
        foreach (GameObject go in _buildings)
        {
            CitadelSystem.inst.GobBuildings.Remove(go);
            go.GetComponent<BuildingControllerNew>().Dispose();
            UnityEngine.Object.Destroy(go);
        }
        UIManager.inst.CloseAllPopup();
        PlayerLoop.Tick(0.02f);
        TestGame.FreshConfig(); // the tables rebuilt above load again from the data folder
    }

    /// <summary>
    /// Parses the JSON text into rows and passes them to the overload below.
    /// </summary>
    private static void Rebuild<T>(ConfigBase<T> table, string json) where T : BaseInfo
    {
        Rebuild(table, Utils.Json2Object(json, true));
    }

    /// <summary>
    /// Clears the table before BuildDB, so the table's contents come only from the given rows.
    /// </summary>
    private static void Rebuild<T>(ConfigBase<T> table, object rows) where T : BaseInfo
    {
        table.Clear();
        table.BuildDB(rows);
    }

    /// <summary>
    /// Creates an object named after the type and adds a controller of type T. It looks up the
    /// loaded city's building of that type and registers the object in both the citadel list and
    /// _buildings, all before InitBuilding runs, then returns the controller.
    /// </summary>
    private T PlaceBuilding<T>(string type) where T : BuildingControllerNew
    {
        GameObject go = new GameObject(type);
        T controller = go.AddComponent<T>();
        controller.mBuildingItem = CityManager.inst.GetBuildingFromType(type);
        CitadelSystem.inst.GobBuildings.Add(go);
        _buildings.Add(go);
        controller.InitBuilding();
        return controller;
    }

    [Fact]
    public void IdleBarracksGetsTheHintWhoseTouchOpensItsPopup()
    {
        // A single idle row, for barracks only, with two intro lines that the popup shows in turn.
        Rebuild(ConfigManager.inst.DB_BuildingIdle,
            "{\"1\":{\"id\":\"1\",\"building_type\":\"barracks\",\"intro_1\":\"idle_barracks_1\",\"intro_2\":\"idle_barracks_2\"}}");
        // The first hint of the day for a building type tells its own lines.
        PlayerPrefs.DeleteKey("barracks" + "hasshowidle");
        // The stronghold is a placed building that must not count as idle, next to the idle
        // barracks.
        BuildingControllerNew stronghold = PlaceBuilding<BuildingControllerNew>("stronghold");
        BuildingControllerNew barracks = PlaceBuilding<BuildingControllerNew>("barracks");
        Assert.False(stronghold.IsIdleState());
        Assert.True(barracks.IsIdleState());

        // The hint is looked up afterwards by the barracks' transform, so it must be attached to
        // that building.
        BuildingHintManager.Instance.CheckIdleBuildings();

        CollectionUI hint = CollectionUIManager.Instance.GetCollectionUI(barracks.transform);
        Assert.NotNull(hint);
        Assert.Equal(CollectionUI.CollectionType.IdleHint, hint.Type);
        Assert.True(BuildingHintManager.Instance.Hashint);
        // The hinted building goes to the end, so the next check tries the others first.
        Assert.Same(barracks.gameObject, CitadelSystem.inst.GobBuildings[CitadelSystem.inst.GobBuildings.Count - 1]);

        // Touching the hint removes it, clears Hashint and opens BuildingHintPopup on the first
        // intro line.
        TestGame.Touch(hint.gameObject);

        Assert.Null(CollectionUIManager.Instance.GetCollectionUI(barracks.transform));
        Assert.False(BuildingHintManager.Instance.Hashint);
        BuildingHintPopup popup = UIManager.inst.GetPopup("BuildingHintPopup") as BuildingHintPopup;
        Assert.NotNull(popup);
        Assert.Equal("idle_barracks_1", popup.LB_description.text);
        // Touching the popup's "panel" child moves the text from idle_barracks_1 to
        // idle_barracks_2.
        TestGame.Touch(popup.transform.Find("panel").gameObject);
        Assert.Equal("idle_barracks_2", popup.LB_description.text);
    }

    [Fact]
    public void WishWellShowsItsCollectButtonWhileGemsWait()
    {
        // wish_well has no row in this fixture. The fact reads only the number of children under
        // the controller's transform, where the collect button appears as one extra child.
        BuildingControllerWishWell well = PlaceBuilding<BuildingControllerWishWell>("wish_well");
        int Buttons() => well.transform.childCount;
        int before = Buttons();

        // Traced: 12 gems add the button (before + 1), 30 gems while it is shown keep a single
        // button, and 0 gems remove it, which brings the count back to before.
        WishWellPayload.Instance.Decode(new Hashtable { { "gems", 12 } });
        Assert.Equal(12, WishWellPayload.Instance.gems);
        Assert.Equal(before + 1, Buttons());
        WishWellPayload.Instance.Decode(new Hashtable { { "gems", 30 } });
        Assert.Equal(before + 1, Buttons());

        WishWellPayload.Instance.Decode(new Hashtable { { "gems", 0 } });
        Assert.Equal(before, Buttons());
    }

    [Fact]
    public void StrongholdListsResourceBuildingsAsRuralAndCountsTrapsApart()
    {
        // GetBuildingLevelData fills both lists from the loaded city map. The farm (type_id 3,
        // level 2) is the only rural entry, with 800 from farm_2's benefit_value_1. The stronghold
        // and the barracks are urban entries with a production rate of -1.
        ArrayList rural = new ArrayList();
        ArrayList urban = new ArrayList();

        CityManager.inst.GetBuildingLevelData(rural, urban);

        StrongholdInfoDlg.BuildingLevelInfo farm = Assert.IsType<StrongholdInfoDlg.BuildingLevelInfo>(Assert.Single(rural));
        Assert.Equal("building_farm", farm.mName);
        Assert.Equal(800, farm.mProductionRate);
        Assert.Equal(2, farm.mLevel);
        Assert.Equal(2, urban.Count);
        foreach (StrongholdInfoDlg.BuildingLevelInfo info in urban)
            Assert.Equal(-1, info.mProductionRate);

        // The city's troops were infantry_t1 300 and trap_t1 40. Through the unit table's types,
        // these become 300 troops and 40 traps.
        CityData city = PlayerData.inst.playerCityData;
        Assert.Equal(300, city.cityTroops.totalTroopsCount);
        Assert.Equal(40, city.cityTroops.totalTrapsCount);
    }

    [Fact]
    public void EnteringTheCity_PlacesEachBuildingWithItsController()
    {
        TestGame.FreshConfig(); // the data folder's building table, not the rows of this class
        // A full login through TestGame.Session. The five buildings and the walls come from the
        // data folder's own city, not from this class's city map.
        using (new TestGame.Session())
        {
            BuildingController walls = CitadelSystem.inst.GetBuildControllerFromBuildingItem(CityManager.inst.GetBuildingFromType("walls"));
            Assert.IsType<BuildingControllerWall>(walls);
            Assert.Same(CitadelSystem.inst.CMP.transform, walls.transform.parent);
            Assert.True(walls.gameObject.activeInHierarchy);
            Assert.IsType<BuildingControllerNew>(CitadelSystem.inst.MStronghold);
            Assert.Equal(5, CitadelSystem.inst.GobBuildings.Count);
        }
    }

    // ---- building statues ----

    private const long StatueUid = 1001;

    /// <summary>
    /// Replaces the item, building and statue tables with statue rows. Barracks (type_id 2) and
    /// hospital both take statue_type 4, while the farm and the stronghold take none. statue_1
    /// (item 9301, level 0) is learnable with one 9310 scroll and leads through next_id 2 to
    /// statue_2 (item 9302, level 1), which has no next statue. essence_to_next 20 is the essence
    /// the upgrade uses.
    /// </summary>
    private static void UseStatueTables()
    {
        Rebuild(ConfigManager.inst.DB_Items, "{\"9301\":{\"id\":\"item_statue_1\",\"loc_name_id\":\"statue_1\",\"type\":\"building_statue\"}," +
            "\"9302\":{\"id\":\"item_statue_2\",\"loc_name_id\":\"statue_2\",\"type\":\"building_statue\"}," +
            "\"9310\":{\"id\":\"item_statue_scroll\",\"loc_name_id\":\"scroll\"}," +
            "\"9399\":{\"id\":\"item_building_statue_essence\",\"loc_name_id\":\"essence\"}}");
        Rebuild(ConfigManager.inst.DB_Building,
            "{\"501\":{\"id\":\"barracks_1\",\"type\":\"barracks\",\"type_id\":2,\"level\":1,\"loc_id\":\"building_barracks\",\"statue_type\":4}," +
            "\"502\":{\"id\":\"hospital_1\",\"type\":\"hospital\",\"type_id\":9,\"level\":1,\"loc_id\":\"building_hospital\",\"statue_type\":4}," +
            "\"503\":{\"id\":\"farm_1\",\"type\":\"farm\",\"type_id\":3,\"level\":1,\"loc_id\":\"building_farm\"}," +
            "\"504\":{\"id\":\"stronghold_1\",\"type\":\"stronghold\",\"type_id\":1,\"level\":1,\"loc_id\":\"building_stronghold\"}}");
        // Rewrites building 2 to type_id 2 so it matches the new barracks row. It uses the uid and
        // city id of whichever player is loaded, so it works under both the fixture and a session
        // login.
        Apply("{\"city_map\":[{\"building_id\":2,\"uid\":" + PlayerData.inst.uid + ",\"city_id\":" + PlayerData.inst.cityId + ",\"type_id\":2,\"level\":1}]}");
        Rebuild(ConfigManager.inst.DB_BuildingStatue,
            "{\"1\":{\"id\":\"statue_1\",\"item_id\":9301,\"type\":4,\"level\":0,\"next_id\":2,\"can_learn\":true,\"learning_item_id\":9310,\"learning_item_value\":1," +
            "\"essence_contains\":10,\"essence_to_next\":20,\"benefit_score\":10,\"Benefits\":{},\"Materials\":{}}," +
            "\"2\":{\"id\":\"statue_2\",\"item_id\":9302,\"type\":4,\"level\":1,\"next_id\":0,\"can_learn\":false,\"benefit_score\":20,\"Benefits\":{},\"Materials\":{}}}");
    }

    /// <summary>
    /// Uses UpdateDatas, not LoadDatas, so the given rows change what is already loaded.
    /// </summary>
    private static void Apply(string json)
    {
        DBManager.inst.UpdateDatas(Utils.Json2Object(json, true), 0);
    }

    /// <summary>
    /// Opens the statue dialog by its path and ticks one frame before handing it back. The result
    /// is null if the opened controller is not a BuildingStatueMainDialog.
    /// </summary>
    private static BuildingStatueMainDialog OpenStatueDialog()
    {
        BuildingStatueMainDialog dlg = UIManager.inst.OpenDlg("BuildingStatue/BuildingStatueDlg", null, true, true, true) as BuildingStatueMainDialog;
        PlayerLoop.Tick(0.02f);
        return dlg;
    }

    [Fact]
    public void StatueIsLearnedThenCraftedFromTheDialog()
    {
        // The session logs in as StatueUid 1001, which is the uid the item rows below are given.
        using (StatueSession session = new StatueSession())
        {
            UseStatueTables();
            // One learning scroll (learning_item_value 1) and 50 essence: enough to learn statue_1
            // and then craft it.
            Apply("{\"item\":[{\"item_id\":9310,\"uid\":1001,\"quantity\":1},{\"item_id\":9399,\"uid\":1001,\"quantity\":50}]}");
            BuildingStatueMainDialog dlg = OpenStatueDialog();
            Assert.NotNull(dlg);
            // The built barracks and the unbuilt hospital take slot type 4 (the first tab); the farm none.
            Assert.Equal(2, dlg.mainView.slotListView.GetComponentsInChildren<BuildingStatueSlotView>(false).Length);
            Assert.Equal("id_activate_button", dlg.mainView.handbookInfoView.LabelButton.text);

            // The same button first learns the design (label id_activate_button), then, with the
            // label now id_forge, crafts it. Each step is waited for through its own success
            // popup.
            dlg.OnClickActivationOrCraftingBtn();
            session.RunUntil(() => UIManager.inst.GetPopup("AvalonArtifact/AvalonArtifactActivateSuccessPopup") != null);
            Assert.True(BuildingStatueManager.Instance.CheckLearned(9301));
            Assert.Equal("id_forge", dlg.mainView.handbookInfoView.LabelButton.text);

            UIManager.inst.CloseAllPopup();
            dlg.OnClickActivationOrCraftingBtn();
            session.RunUntil(() => UIManager.inst.GetPopup("AvalonArtifact/AvalonArtifactSuccessPopup") != null);
            Assert.Equal(1, ItemBag.Instance.GetItemCount(9301));
            // The crafted statue is the selection now: the statue panel shows it, ready to embed.
            Assert.True(dlg.mainView.statueInfoView.gameObject.activeSelf);
            Assert.True(dlg.mainView.statueInfoView.equipBtn.gameObject.activeSelf);
        }
    }

    [Fact]
    public void StatueIsEmbeddedEnhancedAndRemovedFromItsBuilding()
    {
        using (StatueSession session = new StatueSession())
        {
            UseStatueTables();
            // Statue 9301 is already owned and marked learned through the stats row. The 40
            // essence cover statue_1's essence_to_next of 20.
            Apply("{\"item\":[{\"item_id\":9301,\"uid\":1001,\"quantity\":1},{\"item_id\":9399,\"uid\":1001,\"quantity\":40}]," +
                "\"stats\":[{\"name\":\"building_statue_learned@id=9301\",\"count\":1}]}");
            BuildingStatueMainDialog dlg = OpenStatueDialog();
            // The barracks' slot is empty and a statue of its type is loose: its row calls for attention.
            BuildingStatueDataVO barracks = BuildingStatueManager.Instance.GetBuildingStatueList().Find(x => x.buildingInfo.Type == "barracks");
            Assert.True(BuildingStatueManager.Instance.HaveRedPoint(barracks));

            // Embeds the selected statue into the barracks, which is building 2. The first wait is
            // for the statue record, the second for the toast that follows the reply.
            dlg.OnClickEquipBtn();
            session.RunUntil(() => BuildingStatueManager.Instance.GetStatueInfoByBuildingID(2) != null);
            session.RunUntil(() => UIManager.inst.toast.gameObject.activeSelf);
            Assert.Equal(9301, BuildingStatueManager.Instance.GetStatueInfoByBuildingID(2).itemID);
            Assert.True(dlg.mainView.statueInfoView.removeBtn.gameObject.activeSelf);

            // The upgrade popup offers +1. Confirming it replaces 9301 with 9302 in building 2,
            // following statue_1's next_id 2 to statue_2.
            dlg.OnClickUpgradeBtn();
            PlayerLoop.Tick(0.02f);
            AvalonArtifactUpgradePopup upgrade = UIManager.inst.GetPopup("AvalonArtifact/AvalonArtifactUpgradePopup") as AvalonArtifactUpgradePopup;
            Assert.NotNull(upgrade);
            Assert.Equal("+1", upgrade.LabelLevelTo.text);
            TestGame.Touch(upgrade.ButtonUpgrade.gameObject);
            session.RunUntil(() => UIManager.inst.GetPopup("AvalonArtifact/AvalonArtifactSuccessPopup") != null);
            Assert.Equal(9302, BuildingStatueManager.Instance.GetStatueInfoByBuildingID(2).itemID);
            // The dialog stays on the building's statue, now the next level.
            Assert.Equal("statue_2", dlg.mainView.statueInfoView.nameLabel.text);

            UIManager.inst.CloseAllPopup();
            // Reply is set before the click so that the remove request gets an answer whose city
            // data gives building 2 a statue value of 0. The waits then expect the building to
            // have no statue.
            session.Reply("city:buildingStatueEmbedded", "{\"payload\":{},\"data\":{\"city\":{\"city_id\":2001,\"building_statues\":{\"2\":0}}}}");
            dlg.OnClickRemoveBtn();
            session.RunUntil(() => BuildingStatueManager.Instance.GetStatueInfoByBuildingID(2) == null);
            Assert.Null(BuildingStatueManager.Instance.GetStatueInfoByBuildingID(2));
            Assert.True(dlg.mainView.statueInfoView.equipBtn.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Runs on the constructor's fixture with no login, so items go to uid 1201. The learned count
    /// of 0 and a scroll in hand make a design ready to activate. Deleting the per-uid pref key
    /// makes the first-statue bubble count as never shown.
    /// </summary>
    [Fact]
    public void StrongholdBubbleOffersTheFirstStatueOnceAndOpensTheDialog()
    {
        UseStatueTables();
        Apply("{\"item\":[{\"item_id\":9310,\"uid\":1201,\"quantity\":1}],\"stats\":[{\"name\":\"building_statue_learned@id=9301\",\"count\":0}]}");
        PlayerPrefsEx.DeleteKeyByUid("building_statue_bubble_" + (int)StatueBubbleType.FirstStatueHandbookCanActivate);
        // The clock's other listeners (HUDs of earlier tests) read the game engine each second.
        GameEngine engine = TestGame.IdleEngine();
        // Instantiating the stronghold prefab is what makes its StrongholdBuildingBubble the
        // static Instance, as the first assert checks.
        GameObject stronghold = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/City/stronghold") as GameObject);
        StrongholdBuildingBubble bubble = stronghold.GetComponent<StrongholdBuildingBubble>();
        try
        {
            Assert.Same(bubble, StrongholdBuildingBubble.Instance);
            stronghold.SetActive(true);

            // A design can be activated: within a second of the game's clock the bubble shows.
            for (int i = 0; i < 60 && !bubble.statueObj.activeSelf; i++)
                PlayerLoop.Tick(0.02f);
            Assert.True(bubble.statueObj.activeSelf);

            bubble.OnClickStatueObj();
            Assert.NotNull(UIManager.inst.GetDlg<BuildingStatueMainDialog>("BuildingStatue/BuildingStatueDlg"));
            Assert.False(bubble.statueObj.activeSelf);
            // Shown once: the same prompt is not offered again.
            Assert.Equal(StatueBubbleType.None, BuildingStatueManager.Instance.StatueBubble());
        }
        finally
        {
            // Closes the dialog the bubble opened, destroys both created objects and reloads the
            // tables that UseStatueTables replaced.
            UIManager.inst.CloseDlg();
            UnityEngine.Object.Destroy(stronghold);
            UnityEngine.Object.Destroy(engine.gameObject);
            TestGame.FreshConfig();
        }
    }

    [Fact]
    public void StatueCardsCountOnlyLooseStatuesAndSlotsCallForBetterOnes()
    {
        UseStatueTables();
        // Two of 9301 and none of 9302 in the bag, with building 2 (the barracks) already holding
        // one 9301.
        Apply("{\"item\":[{\"item_id\":9301,\"uid\":1201,\"quantity\":2},{\"item_id\":9302,\"uid\":1201,\"quantity\":0}],\"city\":{\"city_id\":2201,\"building_statues\":{\"2\":9301}}}");
        List<BuildingStatueDataVO> slots = BuildingStatueManager.Instance.GetBuildingStatueList();
        BuildingStatueDataVO barracks = slots.Find(x => x.buildingInfo.Type == "barracks");
        BuildingStatueDataVO hospital = slots.Find(x => x.buildingInfo.Type == "hospital");
        Assert.Equal(BuildingStatueDataVO.BuildingStatueType.BuildInlay, barracks.CurBuildingStatueType);
        Assert.Equal(BuildingStatueDataVO.BuildingStatueType.NotBuild, hospital.CurBuildingStatueType);

        // The barracks' own statue first, then the one of the two that no building holds.
        List<AvalonArtifactComponentData> cards = BuildingStatueManager.Instance.GetStatueDataList(4, slots, barracks);
        Assert.Equal(2, cards.Count);
        Assert.Equal(1, cards[0].Pos);
        Assert.Equal(0, cards[1].Pos);
        Assert.Equal(1, cards[1].Count);
        Assert.Equal(1, BuildingStatueManager.Instance.GetAvailableStatueCountByStatueType(4));

        // Nothing better at hand and no essence to upgrade: no red point; an unbuilt building never has one.
        Assert.False(BuildingStatueManager.Instance.HaveRedPoint(barracks));
        Assert.False(BuildingStatueManager.Instance.HaveRedPoint(hospital));
        // One 9302, statue_2 with benefit_score 20 against statue_1's 10, is a better statue of
        // the same type, so the barracks' red point appears.
        Apply("{\"item\":[{\"item_id\":9302,\"uid\":1201,\"quantity\":1}]}");
        Assert.True(BuildingStatueManager.Instance.HaveRedPoint(barracks));
        TestGame.FreshConfig();
    }

    /// <summary>Logs in against a stand-in serving data/server.json; Reply changes one action's answer.</summary>
    private sealed class StatueSession : IDisposable
    {
        private readonly GameServer.Server _server;
        /// <summary>
        /// The parsed server.json that the server is given. Reply edits this same object in place.
        /// </summary>
        private readonly JObject _data;
        private readonly string _dataDir;
        private readonly string _repoData = RepoData();

        /// <summary>
        /// The steps run in this order: reset, set the uid, copy the data folder, and find a free
        /// port by binding port 0 and reusing the number the listener got. It then starts the
        /// server on that port, points AppSetting.json's server_url at it, and switches Resources
        /// to the copy. Creating the GameEngine starts the login, and the frame loop runs until
        /// city mode.
        /// </summary>
        public StatueSession()
        {
            TestGame.Reset();
            PlayerData.inst.hostPlayer.SetUid(StatueUid);
            _dataDir = Path.Combine(Path.GetTempPath(), "city-tests-" + Guid.NewGuid().ToString("N"));
            CopyDir(_repoData, _dataDir);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _data = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "server.json")));
            TestGame.SeenLoginPopups(_data);
            _server = new GameServer.Server(_data, _dataDir);
            _server.Start(port);
            JObject settings = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "AppSetting.json")));
            settings["server_url"] = "http://127.0.0.1:" + port;
            File.WriteAllText(Path.Combine(_dataDir, "AppSetting.json"), settings.ToString());
            Resources.DataFolder = _dataDir;
            new GameObject("GameEngine").AddComponent<GameEngine>();
            RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode);
        }

        /// <summary>
        /// Replaces the answer under "actions" for one action name. The remove fact relies on the
        /// server reading this object again for its next request.
        /// </summary>
        public void Reply(string action, string json)
        {
            _data["actions"][action] = JObject.Parse(json);
        }

        /// <summary>
        /// Ticks 0.02 s frames with 5 ms sleeps until done() holds or the wall-clock limit passes
        /// (20 s by default). A timeout does not throw, so callers assert afterwards.
        /// </summary>
        public void RunUntil(Func<bool> done, double seconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < end)
            {
                PlayerLoop.Tick(0.02f);
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Disposes and destroys the buildings the login placed, then the engine, popups and every
        /// dialog on top. After one tick it stops the server, restores the repo data folder,
        /// deletes the copy and reloads the tables.
        /// </summary>
        public void Dispose()
        {
            // The city's buildings placed at login listen to the city map; they go with the session.
            foreach (GameObject go in CitadelSystem.inst.GobBuildings)
            {
                go.GetComponent<BuildingControllerNew>().Dispose();
                UnityEngine.Object.Destroy(go);
            }
            CitadelSystem.inst.GobBuildings.Clear();
            UnityEngine.Object.Destroy(GameEngine.Instance.gameObject);
            UIManager.inst.CloseAllPopup();
            while (UIManager.inst.GetTopController() is Dialog)
            {
                UIManager.inst.CloseDlg();
            }
            PlayerLoop.Tick(0.02f);
            _server.Stop();
            Resources.DataFolder = _repoData;
            Directory.Delete(_dataDir, true);
            TestGame.FreshConfig();
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path, and the data folder is two directories
        /// above it.
        /// </summary>
        private static string RepoData([CallerFilePath] string here = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "data"));
        }

        /// <summary>
        /// Copies files and subdirectories recursively. File.Copy does not overwrite, so the target
        /// must be new, which the Guid-named folder ensures.
        /// </summary>
        private static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                CopyDir(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
