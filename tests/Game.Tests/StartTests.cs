using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The start: login against the game-server stand-in into the city, the login's retry
// prompt, and the request layer's replies and pushes.
public class StartTests : IDisposable
{
    /// <summary>
    /// Set only by UseServer, so it stays null in a test that never calls it; Dispose checks for
    /// that.
    /// </summary>
    private GameServer.Server _server;
    private readonly string _dataDir;
    /// <summary>
    /// The path comes from this source file's location at compile time, so it does not depend on
    /// the working directory the tests run in.
    /// </summary>
    private readonly string _repoData = RepoData();

    public StartTests()
    {
        // Clears what earlier tests left in the shared singletons before this test builds its own
        // game.
        TestGame.Reset();
        // A GUID in "N" form makes each test's copy its own folder, so tests never write into each
        // other's data.
        _dataDir = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
        CopyDir(_repoData, _dataDir);
    }

    public void Dispose()
    {
        if (GameEngine.Instance != null)
        {
            UnityEngine.Object.Destroy(GameEngine.Instance.gameObject);
        }
        UI.UIManager.inst.CloseAllPopup();
        // One frame lets the engine's Destroy and the popup closes run before the server under
        // them stops.
        PlayerLoop.Tick(0.02f);
        if (_server != null)
        {
            _server.Stop();
        }
        // Restored before the delete, so nothing loads from a folder that no longer exists.
        Resources.DataFolder = _repoData;
        Directory.Delete(_dataDir, true);
    }

    private static string RepoData([CallerFilePath] string here = "")
    {
        // Two levels up from this file's folder, then into data.
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "data"));
    }

    private JObject ServerData()
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(_repoData, "server.json")));
    }

    /// <summary>Points the game's settings at a stand-in on a free port.</summary>
    private void UseServer(JObject data)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = new GameServer.Server(data, _dataDir);
        _server.Start(port);
        // Only the temp copy's settings are rewritten, and this must happen before the GameEngine
        // is created and reads them.
        var settings = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "AppSetting.json")));
        settings["server_url"] = "http://127.0.0.1:" + port;
        File.WriteAllText(Path.Combine(_dataDir, "AppSetting.json"), settings.ToString());
        Resources.DataFolder = _dataDir;
    }

    private static void RunUntil(Func<bool> done, double seconds = 20)
    {
        // On timeout the loop just ends without failing, which is why each test asserts its
        // condition again after waiting.
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end)
        {
            PlayerLoop.Tick(0.02f);
            System.Threading.Thread.Sleep(5);
        }
    }

    private static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from))
            CopyDir(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    [Fact]
    public void StartLogsInAndEntersTheCity()
    {
        UseServer(ServerData());
        new GameObject("GameEngine").AddComponent<GameEngine>();

        // The login runs over many frames, so the wait is on the mode the engine reaches once the
        // city is in.
        RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode);

        Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
        Assert.Equal(1001, PlayerData.inst.uid);
        Assert.True(UI.UIManager.inst.publicHUD.gameObject.activeInHierarchy);
        Assert.NotEqual(0, NetServerTime.inst.ServerTimestamp);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RefusedOrFailedLoginShowsRetryPrompt(bool refused)
    {
        JObject data = ServerData();
        // Refused: the server answers "ok" 0; failed: the server errs on the login (no reply).
        data["login"] = refused ? new JObject { ["ok"] = 0 } : (JToken)"no reply";
        UseServer(data);
        new GameObject("GameEngine").AddComponent<GameEngine>();

        // Waits longer than the default 20 seconds for the prompt.
        RunUntil(() => UI.UIManager.inst.IsPopupExist("MessageBoxWith1Button"), 30);

        Assert.True(UI.UIManager.inst.IsPopupExist("MessageBoxWith1Button"));
        Assert.NotEqual(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
    }

    [Fact]
    public void LoginRetryKeepsOneTimerHud()
    {
        JObject data = ServerData();
        data["login"] = new JObject { ["ok"] = 0 };
        UseServer(data);
        new GameObject("GameEngine").AddComponent<GameEngine>();
        // The timer HUDs are counted as children of this "Huds" transform under the 2D camera.
        Transform huds = UI.UIManager.inst.ui2DCamera.transform.Find("Huds");
        Func<int> timerHuds = () =>
        {
            int n = 0;
            foreach (Transform child in huds)
                if (child.name == "TimerHud(Clone)")
                    n++;
            return n;
        };
        // Waits for the prompt and for at least one timer HUD, so the count afterwards is measured
        // against a HUD that already exists.
        RunUntil(() => UI.UIManager.inst.IsPopupExist("MessageBoxWith1Button") && timerHuds() > 0, 30);

        TestGame.Touch(GameObject.Find("UIManager/UI Root/Camera/Popups/MessageBoxWith1Button(Clone)/okayButton"));
        RunUntil(() => !UI.UIManager.inst.IsPopupExist("MessageBoxWith1Button"));
        // First the prompt must go, then come back from the second refusal.
        RunUntil(() => UI.UIManager.inst.IsPopupExist("MessageBoxWith1Button"), 30);
        // Fifty more frames (one second at 0.02) give a second timer HUD time to appear before the
        // count.
        for (int i = 0; i < 50; i++)
            PlayerLoop.Tick(0.02f);

        Assert.Equal(1, timerHuds());
    }

    [Fact]
    public void ReplyReachesCallbackAndListenersAfterTheData()
    {
        JObject data = ServerData();
        // The reply carries both a payload and a data block that renames user 1001, so the
        // callback can read the new name from the DB only if the data was stored before it ran.
        data["actions"]["city:rename"] = JObject.Parse(
            "{\"payload\":{\"name\":\"Stormhold\"},\"data\":{\"user\":{\"uid\":1001,\"name\":\"Stormhold\"}}}");
        // This action answers "ok" 0 with errno 1200080.
        data["actions"]["city:refused"] = JObject.Parse("{\"ok\":0,\"errno\":1200080}");
        UseServer(data);
        string nameInCallback = null;
        object heard = null;
        long errno = 0;
        object refused = null;
        Action<object> listener = d => heard = d;
        Action<long> onError = e => errno = e;
        MessageHub.inst.GetPortByAction("city:rename").AddEvent(listener);
        RequestManager.inst.WithOutPopupEvent += onError;
        // The finally removes the listener and handler from the shared singletons even when the
        // wait or a send throws.
        try
        {
            RequestManager.inst.SendRequest("city:rename", new Hashtable { { "name", "Stormhold" } },
                (ok, payload) => nameInCallback = ok ? DB.DBManager.inst.DB_User.Get(1001).userName : "refused", true);
            // Sent straight through the message port, and its reply Hashtable is caught for the
            // errno check below.
            MessageHub.inst.GetPortByAction("city:refused").SendLoader(null, (ok, reply) => refused = reply, false, false);

            RunUntil(() => heard != null && refused != null);
        }
        finally
        {
            MessageHub.inst.GetPortByAction("city:rename").RemoveEvent(listener);
            RequestManager.inst.WithOutPopupEvent -= onError;
        }

        Assert.Equal("Stormhold", nameInCallback);
        Assert.Equal("Stormhold", (heard as Hashtable)["name"]);
        Assert.Equal(1200080L, errno);
        Assert.Equal(1200080L, Utils.TryParseLong(refused as Hashtable, "errno"));
    }

    [Fact]
    public void PushReachesItsListeners()
    {
        JObject data = ServerData();
        // A push with "after" 0, carrying quest_id 7.
        data["pushes"] = JArray.Parse("[{\"action\":\"finish_season_ticket_quest\",\"after\":0,\"data\":{\"quest_id\":7}}]");
        UseServer(data);
        object heard = null;
        Action<object> listener = d => heard = d;
        MessageHub.inst.GetPortByAction("finish_season_ticket_quest").AddEvent(listener);
        try
        {
            // The push is only delivered once the hub is connected.
            MessageHub.inst.Connect();
            RunUntil(() => heard != null);
        }
        finally
        {
            MessageHub.inst.GetPortByAction("finish_season_ticket_quest").RemoveEvent(listener);
        }

        Assert.Equal(7L, Utils.TryParseLong(heard as Hashtable, "quest_id"));
    }
}
