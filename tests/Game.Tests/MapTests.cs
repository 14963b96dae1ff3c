/*
 * Tests the world map at three levels. Pure tests build a DynamicMapData by hand to check
 * coordinate conversion and how tiles are covered. A march test loads reply-shaped Hashtables
 * through DBManager. End-to-end tests use KingdomSession, which copies the repo's data folder to a
 * temp directory, starts a local GameServer.Server on a free loopback port and points the client
 * at it, then waits until the kingdom map has tiles. Build<T> wires screen components by
 * reflection so that their fields are not null. The local RunUntil, and the inline loop in the
 * rob-tab test, poll by ticking PlayerLoop until a condition holds or a deadline passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using DB;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The world map: its tiles and coordinates, marches, and the map's screens; the magic
// ladder's rob tab (rival rows, refresh).
public class MapTests
{
    /// <summary>
    /// Arguments alternate key and value, so Row("k", 1, "x", 10) gives {k: 1, x: 10}; callers pass
    /// an even count.
    /// </summary>
    private static Hashtable Row(params object[] pairs)
    {
        Hashtable row = new Hashtable();
        for (int i = 0; i < pairs.Length; i += 2)
            row[pairs[i]] = pairs[i + 1];
        return row;
    }

    /// <summary>
    /// Kingdom 1 sits at kingdom grid (0, 0) and kingdom 2 at (1, 0). Any kingdom not in
    /// ActiveKingdoms, such as 3, has no tiles here.
    /// </summary>
    private static DynamicMapData TwoKingdoms()
    {
        DynamicMapData map = new DynamicMapData();
        map.ActiveKingdoms[1] = new ActiveKingdom(1, 0) { KingdomX = 0, KingdomY = 0 };
        map.ActiveKingdoms[2] = new ActiveKingdom(2, 0) { KingdomX = 1, KingdomY = 0 };
        return map;
    }

    [Fact]
    public void CoordinatesGoBetweenKingdomTilesAndTheWorld()
    {
        DynamicMapData map = TwoKingdoms();
        Coordinate tile = new Coordinate(2, 640, 1280);

        Vector3 position = map.ConvertTileKXYToWorldPosition(tile);

        // The expected values are (1280 + 640) × 150 × 0.01 = 2880 for x and −1280 × 75 × 0.01 =
        // −960 for y, compared to 3 decimal places.
        Assert.Equal((1280 + 640) * 150f * 0.01f, position.x, 3);
        Assert.Equal(-1280 * 75f * 0.01f, position.y, 3);
        // The round trip must give back the same kingdom as well as the same x and y.
        Assert.Equal(tile, map.ConvertWorldPositionToTileKXY(position));
        // A point off a tile's centre goes to the diamond tile that holds it.
        Assert.Equal(tile, map.ConvertWorldPositionToTileKXY(position + new Vector3(0.5f, 0.2f, 0)));
        // The pixel point is (1580, −770). The assert only requires that the returned coordinate
        // has an even X + Y sum.
        WorldCoordinate between = map.ConvertPixelPositionToWorldCoordinate(new Vector3(150 * 10 + 80, -75 * 10 - 20, 0));
        Assert.Equal(0, (between.X + between.Y) % 2);
        // No active kingdom there: kingdom 0.
        Assert.Equal(0, map.ConvertWorldCoordinateToKXY(new WorldCoordinate(5000, 10)).K);
    }

    [Fact]
    public void CityTileCoversTheTilesBelowItUntilCleared()
    {
        DynamicMapData map = TwoKingdoms();
        int blocks = 0;
        // Counts block-entry events, so the next step can check that one update raises it exactly
        // once.
        map.OnEnterKingdomBlock += () => blocks++;

        map.UpdateTiles(new ArrayList { Row("k", 1, "x", 10, "y", 10, "type", "City", "size", 2, "uid", 7) });

        TileData city = map.GetTileAt(new Coordinate(1, 10, 10));
        Assert.Equal(1, blocks);
        Assert.Equal(TileType.City, city.TileType);
        // A size-2 city at (10, 10) is asserted to be referenced from (9, 11), (11, 11) and (10,
        // 12). GetReferenceAt resolves these to the city, while GetTileAt still returns their own
        // terrain tiles.
        Assert.Same(city, map.GetReferenceAt(1, 9, 11));
        Assert.Same(city, map.GetReferenceAt(1, 11, 11));
        Assert.Same(city, map.GetReferenceAt(1, 10, 12));
        Assert.Equal(TileType.Terrain, map.GetTileAt(new Coordinate(1, 9, 11)).TileType);
        Assert.Equal(TileType.Terrain, map.GetReferenceAt(1, 12, 12).TileType);
        Assert.Null(map.GetTileAt(new Coordinate(3, 10, 10)));
        // The asserted free tile lies at a Manhattan distance of at least 4 from (10, 10), so it
        // is clear of the city's covered tiles.
        TileData free = map.GetNearEmptyTileForCity(new Coordinate(1, 10, 10));
        Assert.True(System.Math.Abs(free.Location.X - 10) + System.Math.Abs(free.Location.Y - 10) >= 4);

        // A single Hashtable is passed here, not an ArrayList. Type "None" removes the city, after
        // which its covered tiles resolve to terrain and Tiles is empty.
        map.UpdateTiles(Row("k", 1, "x", 10, "y", 10, "type", "None"));

        Assert.Equal(TileType.Terrain, map.GetReferenceAt(1, 10, 12).TileType);
        Assert.Empty(map.Tiles);
    }

    [Fact]
    public void MarchesComeFromTheReplyData()
    {
        Hashtable user = Row("uid", 1001L, "name", "Lord1001", "city_id", 2001L);
        DBManager.inst.LoadDatas(Row("user", user, "march", new ArrayList
        {
            Row("march_id", 1L, "uid", 1001L, "type", "gather", "state", "gathering", "start", Row("k", 1, "x", 0, "y", 0), "end", Row("k", 1, "x", 6, "y", 8)),
            Row("march_id", 2L, "uid", 1001L, "type", "gather", "state", "moving_back"),
            Row("march_id", 3L, "uid", 1002L, "type", "reinforce", "state", "reinforcing", "target_uid", 1001L, "troops", new Hashtable()),
            Row("march_id", 4L, "uid", 1001L, "type", "scout", "state", "done"),
        }), 0);
        // The host uid is set after loading; the assertions that filter by user read it at query
        // time.
        PlayerData.inst.hostPlayer.SetUid(1001);

        MarchData gather = DBManager.inst.DB_March.Get(1);
        Assert.Equal(MarchData.MarchType.gather, gather.type);
        Assert.Equal(MarchData.MarchState.gathering, gather.state);
        Assert.Equal(new Coordinate(1, 6, 8), gather.targetLocation);
        Assert.True(DBManager.inst.DB_March.Get(2).IsReturn);
        // Four marches are loaded but three are asserted: the scout march in state "done" is not
        // kept.
        Assert.Equal(3, DBManager.inst.DB_March.Marches.Count);
        Assert.Single(DBManager.inst.DB_March.GetMarchListByUserId(1001, false));
        Assert.Equal(2, DBManager.inst.DB_March.GetUsedMarchSlotCount(true));
        Assert.Equal(new List<long> { 0 }, DBManager.inst.DB_March.GetTargetListByType(MarchData.MarchType.reinforce));
        // 3 tiles right (6 half steps) and 8 down: 8.54 tiles at 2 tiles a second.
        Assert.Equal(5, MarchData.CalcMarchTime(gather.startLocation, gather.endLocation, 2f));
    }

    // ---- the jobs, from the start against the game-server stand-in ----

    private static string RepoData([CallerFilePath] string here = "")
    {
        // CallerFilePath fills in this source file's path at compile time. From tests/Game.Tests,
        // the path goes up two levels and then into data.
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "data"));
    }

    private static void RunUntil(Func<bool> done, double seconds = 20)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        // The loop returns at the deadline without throwing, so the caller's following asserts
        // report the failure. Each pass ticks 0.02 s and sleeps 5 ms, which lets the server thread
        // and network replies make progress.
        while (!done() && DateTime.UtcNow < end)
        {
            PlayerLoop.Tick(0.02f);
            System.Threading.Thread.Sleep(5);
        }
    }

    /// <summary>Logs in against a stand-in serving data/server.json and enters the kingdom map.</summary>
    private sealed class KingdomSession : IDisposable
    {
        private readonly GameServer.Server _server;
        private readonly string _dataDir;
        private readonly string _repoData = RepoData();

        public KingdomSession()
        {
            // Global game state is reset before a new engine is created.
            TestGame.Reset();
            // A unique temp folder lets the AppSetting.json rewrite below happen without touching
            // the repo's own data.
            _dataDir = Path.Combine(Path.GetTempPath(), "map-tests-" + Guid.NewGuid().ToString("N"));
            CopyDir(_repoData, _dataDir);
            // Binding to port 0 makes the OS pick a free port. The probe is then stopped so that
            // the server can bind the same port number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new GameServer.Server(JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "server.json"))), _dataDir);
            _server.Start(port);
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "AppSetting.json")));
            // Points the client at the local server started above.
            settings["server_url"] = "http://127.0.0.1:" + port;
            File.WriteAllText(Path.Combine(_dataDir, "AppSetting.json"), settings.ToString());
            // The client reads its data, including the rewritten settings, from the copied folder.
            Resources.DataFolder = _dataDir;
            new GameObject("GameEngine").AddComponent<GameEngine>();
            // Adding GameEngine starts the client. Reaching CityMode marks the end of login, and
            // only then is the mode switched to the map.
            RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode);
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
            // Waits until the map has created tile objects, because the tests look tiles up by
            // name right away.
            RunUntil(() => PVPSystem.Instance.IsReady && PVPSystem.Instance.Map.Tiles.childCount > 0);
        }

        public void Dispose()
        {
            // The mode is switched back before the engine object is destroyed, and one tick later
            // lets the destroy and popup closing take effect.
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            UnityEngine.Object.Destroy(GameEngine.Instance.gameObject);
            UI.UIManager.inst.CloseAllPopup();
            PlayerLoop.Tick(0.02f);
            // The server is stopped and DataFolder restored before the temp copy is deleted, since
            // both use that folder.
            _server.Stop();
            Resources.DataFolder = _repoData;
            Directory.Delete(_dataDir, true);
        }

        /// <summary>
        /// Copies recursively into a freshly created folder; File.Copy without overwrite would
        /// throw on an existing file.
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

    [Fact]
    public void KingdomMapShowsTheTilesAndCoordinatesAroundTheCity()
    {
        using (new KingdomSession())
        {
            PVPMap map = PVPSystem.Instance.Map;
            // Tile objects are named tile_<x>_<y> after their coordinates in the current kingdom.
            Assert.NotNull(map.Tiles.Find("tile_640_1280"));
            Assert.NotNull(map.Tiles.Find("tile_630_1290"));
            // (640, 1282) must resolve to the same tile object as (640, 1280), as the city's tile
            // covers it.
            Assert.Same(PVPMapData.MapData.GetTileAt(new Coordinate(1, 640, 1280)), PVPMapData.MapData.GetReferenceAt(1, 640, 1282));
            // The player's own field carries a green marker; the free one none.
            ResSpriteIndicator marker = map.Tiles.Find("tile_644_1276").GetComponentInChildren<ResSpriteIndicator>();
            Assert.True(marker.gameObject.activeSelf);
            Assert.Equal(new Color(0.0f, 0.8156863f, 0.02745098f, 1.0f), marker.transform.Find("m_Crystal").GetComponent<SpriteRenderer>().color);
            Assert.Null(map.Tiles.Find("tile_636_1276").GetComponentInChildren<ResSpriteIndicator>());
            MapCoordinateHud hud = UnityEngine.Object.FindObjectOfType<MapCoordinateHud>();
            Assert.Equal("640", hud.CurrentX.text);
            Assert.Equal("1280", hud.CurrentY.text);

            // One tick after the move lets the coordinate HUD refresh before its labels are read.
            map.GotoLocation(new Coordinate(1, 700, 1300), false);
            PlayerLoop.Tick(0.02f);

            Assert.Equal("700", hud.CurrentX.text);
            Assert.Equal("1300", hud.CurrentY.text);
            Assert.Equal(new Coordinate(1, 700, 1300), map.CurrentKXY);
        }
    }

    [Fact]
    public void MarchesDrawTheirPathsOnTheMap()
    {
        using (new KingdomSession())
        {
            DB.MarchData march = DBManager.inst.DB_March.Get(3001);
            Transform path = PVPSystem.Instance.Map.transform.Find("march_3001");

            Assert.NotNull(path);
            // The path object is expected at the midpoint of the march, with its x scale equal to
            // the distance from start to end.
            Vector3 middle = (march.startPosition + march.endPosition) * 0.5f;
            Assert.Equal(middle.x, path.localPosition.x, 3);
            Assert.Equal(middle.y, path.localPosition.y, 3);
            Assert.Equal((march.endPosition - march.startPosition).magnitude, path.localScale.x, 3);

            // No tick runs between this update and the Find, so the path object must be gone as
            // soon as the state becomes done.
            DBManager.inst.UpdateDatas(Row("march", Row("march_id", 3001L, "state", "done")), 0);

            Assert.Null(PVPSystem.Instance.Map.transform.Find("march_3001"));
        }
    }

    /// <summary>Builds a screen object as its prefab would hold it: each Component/GameObject field a child.</summary>
    private static T Build<T>(string name) where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        // Parenting under the map's tile root puts the screen object in the map's hierarchy.
        go.transform.SetParent(PVPSystem.Instance.Map.Tiles, false);
        T main = go.AddComponent<T>();
        // Only public fields are visited. A GameObject field gets a child with the field's name. A
        // component field gets a child carrying that component, for example a UILabel field named
        // label gets a child "label" with a UILabel.
        foreach (System.Reflection.FieldInfo field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                GameObject child = new GameObject(field.Name);
                child.transform.SetParent(go.transform, false);
                field.SetValue(main, child);
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
            {
                GameObject child = new GameObject(field.Name);
                child.transform.SetParent(go.transform, false);
                // A Transform can't be added with AddComponent, so the child's own transform is
                // used. Abstract types are skipped above because they can't be added at all.
                // Fields of any other type stay null.
                field.SetValue(main, field.FieldType == typeof(Transform) ? child.transform : child.AddComponent(field.FieldType));
            }
        }
        return main;
    }

    [Fact]
    public void SpellRangeMarksTheCitiesItMayHitAndCastsOnThem()
    {
        using (new KingdomSession())
        {
            object heard = null;
            Action<object> listener = d => heard = d;
            // The listener records whatever the cast port delivers, which is how the test sees
            // that a cast went out.
            MessageHub.inst.GetPortByAction("AllianceTemple:castSpell").AddEvent(listener);
            if (UnityEngine.Object.FindObjectOfType<AudioManager>() == null)
                GameEngine.Instance.gameObject.AddComponent<AudioManager>();
            SpellRangeHighlight spell = Build<SpellRangeHighlight>("SpellRangeHighlight");
            // Build gave GridPrefab a bare child; the grid cells need a SpellGrid component on it.
            spell.GridPrefab.AddComponent<SpellGrid>();
            spell.InitCamera(UI.UIManager.inst.tileCamera);
            TempleSkillInfo skill = ConfigManager.inst.DB_TempleSkill.GetData("temple_skill_meteor");

            spell.Setup(PVPMapData.MapData.ConvertTileKXYToWorldCoordinate(new Coordinate(1, 630, 1290)), skill);

            // The test expects the meteor range to create nine cells at this location, one of them
            // named spell_grid_topcorner.
            Assert.Equal(9, spell.GridRoot.childCount);
            Assert.NotNull(spell.GridRoot.Find("spell_grid_topcorner"));
            TileData enemy = PVPMapData.MapData.GetTileAt(new Coordinate(1, 630, 1290));
            Assert.Equal(TileData.SpellAbleState.SpellAbleTrue, enemy.CurrentSpellAbleState);
            Assert.Equal(TileData.SpellAbleState.SpellAbleFalse, PVPMapData.MapData.GetTileAt(new Coordinate(1, 630, 1288)).CurrentSpellAbleState);

            spell.OnConfirmPressed();
            RunUntil(() => heard != null);

            // The listener is removed before the assert, so it does not stay attached to the port
            // when the cast never arrived.
            MessageHub.inst.GetPortByAction("AllianceTemple:castSpell").RemoveEvent(listener);
            Assert.NotNull(heard);

            // Over the player's own city nothing may be hit, so nothing is cast.
            spell.SetLocation(PVPMapData.MapData.ConvertTileKXYToWorldCoordinate(new Coordinate(1, 640, 1280)));
            // The earlier selection is cleared so that the second confirm uses only the new
            // location.
            spell.ClearSelectedTiles();
            spell.OnConfirmPressed();
            Assert.Equal(TileData.SpellAbleState.SpellAbleFalse, PVPMapData.MapData.GetTileAt(new Coordinate(1, 640, 1280)).CurrentSpellAbleState);
        }
    }

    [Fact]
    public void TeleportHighlightShowsWhereTheCityFits()
    {
        using (new KingdomSession())
        {
            TeleportHighlight teleport = Build<TeleportHighlight>("TeleportHighlight");
            // Build fills only single component fields, so the sprite arrays are filled by hand
            // and Snap is left empty.
            teleport.Row1 = new[] { new GameObject("t").AddComponent<SpriteRenderer>(), new GameObject("r").AddComponent<SpriteRenderer>() };
            teleport.Row2 = new[] { new GameObject("l").AddComponent<SpriteRenderer>(), new GameObject("b").AddComponent<SpriteRenderer>() };
            teleport.Snap = new BoxCollider2D[0];
            teleport.InitCamera(UI.UIManager.inst.tileCamera);
            DynamicMapData map = PVPMapData.MapData;

            teleport.Setup(TeleportMode.ADVANCE_TELEPORT, map, PVPSystem.Instance.Map.Tiles, map.ConvertTileKXYToWorldCoordinate(new Coordinate(1, 650, 1290)), 0);

            Assert.Equal(TeleportMode.ADVANCE_TELEPORT, TeleportManager.Instance.CurrentTeleportMode);
            // The overlay stands on the tile, in the map's world.
            Vector3 tile = map.ConvertTileKXYToWorldPosition(new Coordinate(1, 650, 1290));
            Assert.Equal(tile.x, teleport.transform.position.x, 3);
            Assert.Equal(tile.y, teleport.transform.position.y, 3);
            Assert.True(teleport.BuyAndUseTeleport.gameObject.activeSelf);
            Assert.True(teleport.BuyAndUseTeleport.isEnabled);
            // Green on the overlay's sprites marks a free spot; at (631, 1289), next to the city
            // at (630, 1290), the test expects red and a disabled button.
            Assert.Equal(Color.green, teleport.Row1[0].material.color);

            // Onto the other city: its tiles are taken.
            teleport.Setup(TeleportMode.ADVANCE_TELEPORT, map, PVPSystem.Instance.Map.Tiles, map.ConvertTileKXYToWorldCoordinate(new Coordinate(1, 631, 1289)), 0);

            Assert.False(teleport.BuyAndUseTeleport.isEnabled);
            Assert.Equal(Color.red, teleport.Row2[1].material.color);
        }
    }

    [Fact]
    public void BaseMiniMapTouchMovesTheMapThere()
    {
        using (new KingdomSession())
        {
            UI.Popup popup = UI.UIManager.inst.OpenPopup("BaseMiniMap");
            BaseMiniMap miniMap = popup.GetComponent<BaseMiniMap>();
            UITexture texture = popup.transform.Find("_TextureMap").GetComponent<UITexture>();
            // The size is fixed at 1000 × 1000, and the touch is placed on the texture's centre
            // projected to the screen.
            texture.width = 1000;
            texture.height = 1000;
            Vector3 centre = UI.UIManager.inst.ui2DCamera.WorldToScreenPoint(texture.transform.position);
            UICamera.currentTouch = new UICamera.MouseOrTouch { pos = new Vector2(centre.x, centre.y) };

            // OnMapPressed reads UICamera.currentTouch set above, moves the map and closes the
            // popup, which is what the wait checks for.
            miniMap.OnMapPressed();
            RunUntil(() => !UI.UIManager.inst.IsPopupExist("BaseMiniMap"));

            // The texture's middle is the middle of the kingdom.
            Assert.Equal(new Coordinate(1, 640, 1280), PVPSystem.Instance.Map.CurrentKXY);
        }
    }

    [Fact]
    public void TouchedDemonShowsWhatKindItIs()
    {
        GameObject demon = new GameObject("demon");
        // Runs without a session; the demon only needs its kind and a level to build the popup.
        demon.AddComponent<MonsterView>().SetData("goblin", 1);

        TestGame.Touch(demon);
        PlayerLoop.Tick(0.02f);

        UI.Popup popup = UI.UIManager.inst.GetPopup("Activity/DemonInvasionMonsterDetailsPopup");
        // The label is expected to hold the key built around the kind "goblin".
        Assert.Equal("demon_invade_goblin_boss_name", popup.GetComponent<DemonInvasionMonsterDetailsPopup>().monsterName.text);
        UI.UIManager.inst.CloseAllPopup();
        UnityEngine.Object.Destroy(demon);
    }

    [Fact]
    public void RobTab_ListsTheRivalsAndRefreshesThemFromTheServer()
    {
        using (new TestGame.Session())
        {
            // One rival, uid 2101, is loaded together with its user row, so the first list shows
            // its name.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"magic_energy_ladder\":{\"uid\":1001,\"rivals\":[{\"uid\":2101}]}," +
                "\"user\":[{\"uid\":2101,\"name\":\"Rival A\",\"power\":5000}]}", true), 0);
            RobResourcesTab tab = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/MagicLadder/RobResourcesTab") as GameObject).GetComponent<RobResourcesTab>();
            // The prefab's row template.
            GameObject template = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/MagicLadder/RobItemRender") as GameObject);
            template.transform.parent = tab.transform;
            // The template row is assigned by hand, and InitTab then clones it per rival.
            tab._template = template;
            try
            {
                tab.InitTab();
                RobItemRender row = Assert.Single(tab._grid.GetComponentsInChildren<RobItemRender>(false));
                Assert.Equal("Rival A", row._playerName.text);

                tab.OnRefreshBtnClicked();
                DateTime end = DateTime.UtcNow.AddSeconds(20);
                // Polls in the same way as RunUntil until the refresh reply yields two rows or 20
                // seconds pass.
                while (tab._grid.GetComponentsInChildren<RobItemRender>(false).Length != 2 && DateTime.UtcNow < end)
                {
                    PlayerLoop.Tick(0.02f);
                    System.Threading.Thread.Sleep(5);
                }
                RobItemRender[] rows = tab._grid.GetComponentsInChildren<RobItemRender>(false);
                Assert.Equal(new[] { "Rival A", "Rival B" }, Array.ConvertAll(rows, r => r._playerName.text));
                // The second rival's power is shown with a thousands separator.
                Assert.Equal("7,000", rows[1]._power.text);
            }
            finally
            {
                // The finally block disposes the tab and destroys its object even when an assert
                // fails.
                tab.DisposeTab(true);
                UnityEngine.Object.Destroy(tab.gameObject);
            }
        }
    }
}
