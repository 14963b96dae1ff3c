using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;

/// <summary>
/// What the tests share: the game's singletons and the engine stand-in's objects live on from one
/// test to the next, so a test that needs them starts from here rather than from what the test
/// before it left behind.
/// </summary>
internal static class TestGame
{
    /// <summary>
    /// No game engine of an earlier test, no world map, clouds or match server connection of its
    /// game, no screen open, no toast, and a request layer with nothing in flight (an earlier
    /// test's request to its stopped server would otherwise hold the serial queue behind its retry
    /// prompt).
    /// </summary>
    public static void Reset()
    {
        if (GameEngine.Instance != null)
        {
            Object.DestroyImmediate(GameEngine.Instance.gameObject);
        }
        GameObject loader = GameObject.Find("LoaderManager");
        if (loader != null)
        {
            Object.DestroyImmediate(loader);
        }
        RequestManager.inst = new RequestManager();
        // the match server connection of an earlier battle, and the retries that its loss started:
        // the stopped server, noticed on a later frame or second, would open the 1v1 retry prompt
        // over this test's screens
        GameObject network = GameObject.Find("NewNetworkManager");
        if (network != null)
        {
            NewNetworkManager.Instance.Disconnect();
            Object.DestroyImmediate(network);
        }
        typeof(Alliance1v1MapManager).GetField("_startRetry", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Alliance1v1MapManager.Instance, false);
        // the world map of an earlier game, with the blocks it asked for (a reply that the
        // LoaderManager took with it never comes, so they would never be asked again), its loaded
        // state and its views
        GameObject map = GameObject.Find("PVPSystem");
        if (map != null)
        {
            Object.DestroyImmediate(map);
        }
        // the clouds of an earlier game's mode switch, still lifting when its test ended
        if (UIManager.inst.Cloud != null)
        {
            UIManager.inst.Cloud.gameObject.SetActive(false);
            UIManager.inst.Cloud.PokeCloud();
        }
        // the city's building objects of an earlier login
        foreach (GameObject building in CitadelSystem.inst.GobBuildings)
        {
            building.GetComponent<BuildingControllerNew>()?.Dispose();
            Object.DestroyImmediate(building);
        }
        CitadelSystem.inst.GobBuildings.Clear();
        FreshAssets();
        UIManager.inst.priorityPopupQueue.Clear();
        UIManager.inst.CloseAllPopup();
        while (UIManager.inst.GetTopController() is Dialog)
        {
            UIManager.inst.CloseDlg();
        }
        UIManager.inst.HideSystemBlocker("FullScreenWait");
        // a reward animation left playing by an earlier test keeps its blocker over the screen
        RewardsCollectionAnimator.Instance.blocker.SetActive(false);
        if (UIManager.inst.toast != null)
        {
            UIManager.inst.toast.Hide();
        }
        PlayerLoop.Tick(0.02f);
    }

    /// <summary>
    /// Drops the assets loaded so far, so that the next loads read the data folder as it is now.
    /// </summary>
    public static void FreshAssets()
    {
        GameObject assets = GameObject.Find("AssetManager");
        if (assets != null)
        {
            Object.DestroyImmediate(assets);
        }
    }

    /// <summary>
    /// For a test that built config tables of its own: the tables load again from the data folder
    /// on their next use, as the tests after it expect.
    /// </summary>
    public static void FreshConfig()
    {
        typeof(ConfigManager).GetField("_inst", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        FreshAssets();
    }

    /// <summary>
    /// A game engine that holds the game mode but doesn't start loading, for the screens that read
    /// GameEngine.Instance as they would in the game.
    /// </summary>
    public static GameEngine IdleEngine(GameEngine.GameMode mode = GameEngine.GameMode.None)
    {
        GameEngine engine = new GameObject("GameEngine").AddComponent<GameEngine>();
        engine.enabled = false;
        engine.CurrentGameMode = mode;
        return engine;
    }

    /// <summary>
    /// A touch on the object as soon as the screen takes touches (a request that blocks the screen
    /// switches them off until its reply).
    /// </summary>
    public static void Touch(GameObject go)
    {
        for (int i = 0; i < 400 && !UICamera.Click(go) && go != null && go.activeInHierarchy; i++)
        {
            PlayerLoop.Tick(0.02f);
            System.Threading.Thread.Sleep(5);
        }
    }

    /// <summary>
    /// The player of the stand-in's data has seen today's popups that the game opens after login
    /// (AutoOpenManager): signed in today, no day of the login calendars to claim, the calendar,
    /// monthly store and season ticket popups already shown; so no screen opens by itself over a test's.
    /// </summary>
    public static void SeenLoginPopups(JObject data)
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        data["login"]["data"]["user"]["sign_in_time"] = now;
        foreach (JValue day in data.SelectTokens("['superLogin:getInfo'].payload.*.days.*"))
            if ((string)day == "can_get")
                day.Value = "has_got";
        foreach (string key in new[] { "activity_kngith_start_show_time", "monthly_special_show_time" })
            PlayerPrefs.SetInt(data["uid"] + "_" + key, (int)now);
        PlayerPrefs.SetInt(data["uid"] + "_" + data["login"]["data"]["activity"]["season_ticket"]["id"] + "_ActivatePopup", 1);
    }

    /// <summary>
    /// A logged-in game against the game-server stand-in: a copy of the repo's data folder, the
    /// stand-in on a free port of this machine, the game pointed at it and run into the city.
    /// </summary>
    public sealed class Session : System.IDisposable
    {
        private readonly GameServer.Server _server;
        private readonly string _dataDir;
        private readonly string _repoData = RepoData();

        /// <param name="edit">changes to the stand-in's data (server.json) for this session</param>
        /// <param name="autoOpen">false: the player has seen today's login popups (SeenLoginPopups)</param>
        public Session(System.Action<JObject> edit = null, bool autoOpen = false)
        {
            Reset();
            _dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
            CopyDir(_repoData, _dataDir);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "server.json")));
            if (!autoOpen)
                SeenLoginPopups(data);
            edit?.Invoke(data);
            _server = new GameServer.Server(data, _dataDir);
            _server.Start(port);
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "AppSetting.json")));
            settings["server_url"] = "http://127.0.0.1:" + port;
            File.WriteAllText(Path.Combine(_dataDir, "AppSetting.json"), settings.ToString());
            Resources.DataFolder = _dataDir;
            new GameObject("GameEngine").AddComponent<GameEngine>();
            RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode && UIManager.inst.publicHUD != null);
            // the frames in which the game runs those checks, one a frame
            for (int i = 0; i < 30; i++)
                PlayerLoop.Tick(0.02f);
        }

        public void RunUntil(System.Func<bool> done, double seconds = 20)
        {
            System.DateTime end = System.DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && System.DateTime.UtcNow < end)
            {
                PlayerLoop.Tick(0.02f);
                System.Threading.Thread.Sleep(5);
            }
        }

        public void Dispose()
        {
            // off the map as the game leaves it, so that its HUDs are put away with it
            if (PVPSystem.Instance.Map.gameObject.activeSelf)
            {
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            }
            Object.Destroy(GameEngine.Instance.gameObject);
            UIManager.inst.CloseAllPopup();
            while (UIManager.inst.GetTopController() is Dialog)
            {
                UIManager.inst.CloseDlg();
            }
            PlayerLoop.Tick(0.02f);
            _server.Stop();
            Resources.DataFolder = _repoData;
            Directory.Delete(_dataDir, true);
        }

        private static string RepoData([CallerFilePath] string here = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "data"));
        }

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
