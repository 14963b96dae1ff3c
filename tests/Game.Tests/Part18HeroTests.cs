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

// Part 18, hero and tactics: the tactics points and skill levels that the tactics screens read
// from the server's tables, and the toast when a tactics book is made.
public class Part18HeroTests : IDisposable
{
    public Part18HeroTests()
    {
        PlayerData.inst.hostPlayer.SetUid(1801);
        ConfigManager.inst.DB_ArmySkill.Clear();
        ConfigManager.inst.DB_ArmySkill.BuildDB(Utils.Json2Object(
            "{\"1\":{\"id\":\"skill_inf\",\"army_type\":\"infantry\",\"level_limit\":3,\"army_id\":0}," +
            "\"2\":{\"id\":\"skill_cav\",\"army_type\":\"cavalry\",\"level_limit\":3,\"army_id\":0}}", true));
        ConfigManager.inst.DB_ArmySkillLevel.Clear();
        ConfigManager.inst.DB_ArmySkillLevel.BuildDB(Utils.Json2Object(
            "{\"11\":{\"id\":\"skill_inf_1\",\"skill_id\":1,\"skill_level\":1,\"skill_point_consumption\":1}," +
            "\"12\":{\"id\":\"skill_inf_2\",\"skill_id\":1,\"skill_level\":2,\"skill_point_consumption\":2}," +
            "\"13\":{\"id\":\"skill_inf_3\",\"skill_id\":1,\"skill_level\":3,\"skill_point_consumption\":4}," +
            "\"21\":{\"id\":\"skill_cav_1\",\"skill_id\":2,\"skill_level\":1,\"skill_point_consumption\":3}}", true));
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":{\"uid\":1801,\"name\":\"Lord\"}," +
            "\"tactics\":{\"uid\":1801,\"current_book\":5,\"total_book\":9,\"book_job_id\":0}," +
            "\"tactics_skill\":[{\"uid\":1801,\"skill_id\":1,\"level\":1},{\"uid\":1801,\"skill_id\":2,\"level\":0}]}", true), 0);
    }

    public void Dispose()
    {
        UIManager.inst.toast.Hide();
        PlayerLoop.Tick(0.02f);
    }

    [Fact]
    public void TacticsPointsAndSkillLevelsFollowTheServerTables()
    {
        TacticsPayload tactics = TacticsPayload.Instance;
        Assert.Equal(5, tactics.GetTacticsPoint());
        Assert.Equal(9, tactics.GetTotalTacticsPoint());
        Assert.Equal(1, tactics.GetSkillLevelById(1));
        Assert.True(tactics.IsTacticsPointUsed());
        Assert.False(tactics.IsTacticsPointMaking());
        // Points spent: entries 0..level of each skill's levels (skill 1 at level 1: 1 + 2; skill 2 at 0: 3).
        Assert.Equal(6, tactics.GetTacticsPointTotalUsed());
        Assert.Equal(10, tactics.GetTacticsPointMaxNeed());
        Assert.Equal(2, tactics.GetTacticsCategoryList().Count);

        // An upgrade reply raises the skill's level; a running book job marks points as being made.
        TacticsSkillData changed = null;
        Action<TacticsSkillData> onChanged = data => changed = data;
        DBManager.inst.DB_TacticsSkill.onDataChanged += onChanged;
        DBManager.inst.UpdateDatas(Utils.Json2Object(
            "{\"tactics_skill\":{\"uid\":1801,\"skill_id\":1,\"level\":2},\"tactics\":{\"uid\":1801,\"current_book\":3,\"book_job_id\":77}}", true), 0);
        DBManager.inst.DB_TacticsSkill.onDataChanged -= onChanged;
        Assert.Equal(1, changed.skillId);
        Assert.Equal(2, tactics.GetSkillLevelById(1));
        Assert.Equal(3, tactics.GetTacticsPoint());
        Assert.True(tactics.IsTacticsPointMaking());
        Assert.False(tactics.HasTacticsBook2Get());
    }

    [Fact]
    public void TheEndOfATacticsBookJobShowsTheToast()
    {
        TacticsPayload.Instance.Initialize();
        try
        {
            JobManager.Instance.Decode(Utils.Json2Object(
                "[{\"job_id\":78,\"class\":\"JOB_TACTICS\",\"start_time\":0,\"end_time\":10}]", true));
            JobManager.Instance.Decode(Utils.Json2Object("{\"job_id\":78,\"removed\":true}", true));

            Toast toast = UIManager.inst.toast;
            Assert.True(toast.gameObject.activeSelf);
            Assert.Equal(Utils.XLAT("toast_kings_secret_get_one"), toast.label.text);
            Assert.Null(JobManager.Instance.GetJob(78));
        }
        finally
        {
            TacticsPayload.Instance.Dispose();
        }
    }

    [Fact]
    public void TacticsDialogShowsThePointsTheServerSyncs()
    {
        using (var session = new Session())
        {
            ConfigManager.inst.DB_ArmySkill.Clear();
            ConfigManager.inst.DB_ArmySkill.BuildDB(new Hashtable());
            var dlg = UIManager.inst.OpenDlg("Tactics/TacticsMainDlg") as TacticsMainDlg;
            UILabel points = (UILabel)typeof(TacticsMainDlg).GetField("_labelTacticsPoint",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dlg);

            // OnShow asks "Tactics:getTacticsSkillData"; its reply (data/server.json) holds 5 books.
            session.RunUntil(() => points.text == "5");
            Assert.Equal("5", points.text);
            Assert.False(TacticsPayload.Instance.IsTacticsPointMaking());
        }
    }

    [Fact]
    public void ResetPopupSendsTheResetAndReportsThePointsItGaveBack()
    {
        using (var session = new Session())
        {
            DBManager.inst.UpdateDatas(Utils.Json2Object(
                "{\"tactics_skill\":{\"uid\":1001,\"skill_id\":1,\"level\":1},\"tactics\":{\"uid\":1001,\"current_book\":6}}", true), 0);
            var popup = UIManager.inst.OpenPopup("Tactics/TacticsSkillResetPopup") as TacticsSkillResetPopup;
            popup.OnResetClick();

            // "Tactics:resetSkill" answers with every level at 0: the popup closes and tells the points spent before (1 + 2).
            session.RunUntil(() => !UIManager.inst.IsPopupExist("Tactics/TacticsSkillResetPopup"));
            Assert.False(UIManager.inst.IsPopupExist("Tactics/TacticsSkillResetPopup"));
            Assert.Equal(0, TacticsPayload.Instance.GetSkillLevelById(1));
            Assert.Equal(Utils.XLAT("toast_kings_secret_reset_complete", "0", 3L), UIManager.inst.toast.label.text);
        }
    }

    /// <summary>Logs in against a stand-in serving data/server.json (its "Tactics:*" replies).</summary>
    private sealed class Session : IDisposable
    {
        private readonly GameServer.Server _server;
        private readonly string _dataDir;
        private readonly string _repoData = RepoData();

        public Session()
        {
            TestGame.Reset();
            _dataDir = Path.Combine(Path.GetTempPath(), "hero-tests-" + Guid.NewGuid().ToString("N"));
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
            RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode);
            Rebuild();
        }

        /// <summary>The skill tables of the test (login reloads nothing of them, but another test may have).</summary>
        private static void Rebuild()
        {
            ConfigManager.inst.DB_ArmySkill.Clear();
            ConfigManager.inst.DB_ArmySkill.BuildDB(Utils.Json2Object(
                "{\"1\":{\"id\":\"skill_inf\",\"army_type\":\"infantry\",\"level_limit\":3}}", true));
            ConfigManager.inst.DB_ArmySkillLevel.Clear();
            ConfigManager.inst.DB_ArmySkillLevel.BuildDB(Utils.Json2Object(
                "{\"11\":{\"id\":\"skill_inf_1\",\"skill_id\":1,\"skill_level\":1,\"skill_point_consumption\":1}," +
                "\"12\":{\"id\":\"skill_inf_2\",\"skill_id\":1,\"skill_level\":2,\"skill_point_consumption\":2}}", true));
        }

        public void RunUntil(Func<bool> done, double seconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < end)
            {
                PlayerLoop.Tick(0.02f);
                System.Threading.Thread.Sleep(5);
            }
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(GameEngine.Instance.gameObject);
            UIManager.inst.CloseAllPopup();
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
