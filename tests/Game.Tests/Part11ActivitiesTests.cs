using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

// Part 11, the activities: the activity center HUD and its list, and the events' data that
// ActivityManager keeps (kingdom quest, kingdom war, VIP package).
public class Part11ActivitiesTests
{
    private static string RepoData([CallerFilePath] string here = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "data"));
    }

    internal static void RunUntil(Func<bool> done, double seconds = 20)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end)
        {
            PlayerLoop.Tick(0.02f);
            System.Threading.Thread.Sleep(5);
        }
    }

    /// <summary>Logs in against a stand-in serving data/server.json and enters the city.</summary>
    internal sealed class CitySession : IDisposable
    {
        private readonly GameServer.Server _server;
        private readonly string _dataDir;
        private readonly string _repoData = RepoData();

        public CitySession()
        {
            TestGame.Reset();
            _dataDir = Path.Combine(Path.GetTempPath(), "activities-tests-" + Guid.NewGuid().ToString("N"));
            CopyDir(_repoData, _dataDir);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new GameServer.Server(JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "server.json"))), _dataDir);
            _server.Start(port);
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(_dataDir, "AppSetting.json")));
            settings["server_url"] = "http://127.0.0.1:" + port;
            File.WriteAllText(Path.Combine(_dataDir, "AppSetting.json"), settings.ToString());
            Resources.DataFolder = _dataDir;
            new GameObject("GameEngine").AddComponent<GameEngine>();
            RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode && UIManager.inst.publicHUD != null);
        }

        public void Dispose()
        {
            UIManager.inst.CloseAllPopup();
            while (UIManager.inst.GetTopController() is Dialog)
                UIManager.inst.CloseDlg();
            UnityEngine.Object.Destroy(GameEngine.Instance.gameObject);
            PlayerLoop.Tick(0.02f);
            _server.Stop();
            Resources.DataFolder = _repoData;
            Directory.Delete(_dataDir, true);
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

    [Fact]
    public void ActivityCenterHud_ListsTheRunningEventsAndOpensOne()
    {
        using (new CitySession())
        {
            ActivityCenterHud hud = UIManager.inst.publicHUD.activityCenterHud;
            Assert.True(hud.Visible);

            UICamera.Click(hud.gameObject);
            CalendarMainDlg dlg = UIManager.inst.GetDlg<CalendarMainDlg>("Activity/CalendarMainDlg");
            Assert.NotNull(dlg);
            // The login's activity data has the strength prove running: one row for it.
            CalendarActivityItem[] rows = dlg.grid.GetComponentsInChildren<CalendarActivityItem>(false);
            CalendarActivityItem row = Array.Find(rows, r => r.Data is StrengthProveActivityUIData);
            Assert.NotNull(row);
            Assert.Equal(Utils.XLAT("id_event_opening"), row.stateLabel.text);

            UICamera.Click(row.gameObject);
            Assert.True(UIManager.inst.IsDlgExist("StrengthProve/StrengthProveDlg"));
        }
    }

    [Fact]
    public void CalendarLeavesOutEndedEvents()
    {
        NetServerTime.inst.SetServerTime(100000);
        ActivityManager.Instance.strengthProveData.Decode(Utils.Json2Object(
            "{\"id\":1,\"start_time\":100,\"end_time\":200,\"group_id\":1}", true) as Hashtable);
        Assert.DoesNotContain(CalendarMainDlg.GetActivityUIDatas(), d => d is StrengthProveActivityUIData);

        ActivityManager.Instance.strengthProveData.Decode(Utils.Json2Object(
            "{\"id\":1,\"start_time\":100100,\"end_time\":101000,\"group_id\":1}", true) as Hashtable);
        Assert.Contains(CalendarMainDlg.GetActivityUIDatas(), d => d is StrengthProveActivityUIData);
    }

    [Fact]
    public void KingdomQuestAndWarStates()
    {
        NetServerTime.inst.SetServerTime(100000);
        KingdomQuestActivityData quest = ActivityManager.Instance.kingdomQuestData;
        quest.Decode(Utils.Json2Object("{\"start_time\":99990,\"end_time\":100100,\"state\":1,\"quest_state\":3}", true) as Hashtable);
        Assert.True(quest.IsRunning);
        Assert.Equal(UserKingdomQuestData.QuestState.Done, quest.QuestState);
        quest.Clear();
        Assert.False(quest.IsRunning);

        KingdomWarActivityData war = ActivityManager.Instance.kingdomWarData;
        war.Decode(Utils.Json2Object("{\"start_time\":99990,\"end_time\":100100,\"fight_end_time\":100050,\"kingdoms\":[{\"world_id\":2}]}", true) as Hashtable);
        Assert.Equal(2, war.Datas[0].worldId);
        Assert.True(ActivityManager.Instance.isWonderWarInProgress);
        Assert.True(war.IsFightingState);
        Assert.Equal(50, war.FightOverLeftTime);
        // After the fighting stage the war goes on, but no kingdom can be invaded.
        NetServerTime.inst.SetServerTime(100060);
        Assert.True(war.IsInWar);
        Assert.False(war.IsFightingState);
        war.Clear();
    }

    [Fact]
    public void VIPPackageLevelsPairEachRewardWithItsCount()
    {
        VIPPackageActivityData data = ActivityManager.Instance.vipPackageData;
        data.Decode(Utils.Json2Object("{\"activityId\":7,\"levelConfigs\":[" +
            "{\"level\":3,\"payId\":\"vip_3\",\"limit\":2,\"rewards\":[[5001,0,4],[5002,0,1]]},5]}", true) as Hashtable);
        Assert.Equal(7, data.ActivityID);
        // The entry that is no table is skipped.
        Assert.Single(data.ConfigList);
        Assert.Equal(new long[] { 5001, 5002 }, data.ConfigList[0].RewardList);
        Assert.Equal(new long[] { 4, 1 }, data.ConfigList[0].CountList);
    }
}
