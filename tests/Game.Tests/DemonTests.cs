/*
 * These tests drive the demon invasion and demon snipe code through the inputs the client normally
 * receives: pushes dispatched on message ports, rows loaded into the DB manager, activity data
 * decoded into the activity manager, and config tables rebuilt from JSON. xUnit creates a new
 * instance for each test and disposes it afterwards. The constructor makes uid 1401 the host in
 * alliance 14, fixes the server clock, decodes an invasion that stations 1401 and 1402 in castle
 * 2, and only then initializes the invasion manager. Dispose shuts the manager down and closes
 * popups, so no test sees another's leftovers. Each test reads derived manager state or the
 * widgets of opened views, using reflection for private fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using Xunit;

// The demons: the invasion's defenders and marches (from its pushes), swapping a
// defender, the score tiers, and the demon snipe quests.
public class DemonTests : IDisposable
{
    /// <summary>
    /// Ten past the invasion id held before the constructor's decode, so it never equals that id;
    /// every decode in the tests reuses it so they all refer to the same invasion.
    /// </summary>
    private readonly long _invasionId;

    public DemonTests()
    {
        // 1401 is the uid the user rows, castle lists and snipe rows below treat as "mine".
        PlayerData.inst.hostPlayer.SetUid(1401);
        // The clock sits inside the snipe window used later (1699990000 to 1700003600), so that
        // window is running and the boss countdown has 3600 seconds left.
        NetServerTime.inst.SetServerTime(1700000000);
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":[{\"uid\":1401,\"name\":\"Lord1401\",\"alliance_id\":14},{\"uid\":1402,\"name\":\"Ally1402\",\"alliance_id\":14}]}", true), 0);
        _invasionId = ActivityManager.Instance.alliancePveData.InvasionID + 10;
        // castleUsers maps a castle id to the uids stationed there: castle 2 holds 1401 and 1402,
        // and castle 3 holds 1403.
        ActivityManager.Instance.alliancePveData.Decode((Hashtable)Utils.Json2Object(
            "{\"invasion\":{\"id\":" + _invasionId + ",\"groupId\":58500001,\"castleUsers\":{\"2\":{\"1401\":1,\"1402\":1},\"3\":{\"1403\":1}}}}", true));
        // Initialize runs after the decode, so the invasion data is already in place when the
        // manager starts.
        DemonInvasionManager.Instance.Initialize();
    }

    public void Dispose()
    {
        // The manager is disposed first, then popups are closed and the player loop gets one 0.02
        // second tick, before the next test builds a fresh instance.
        DemonInvasionManager.Instance.Dispose();
        UIManager.inst.CloseAllPopup();
        PlayerLoop.Tick(0.02f);
    }

    /// <summary>
    /// Clears the table before building it, so only the JSON rows are present and rows from the
    /// shipped config or an earlier test can't mix in.
    /// </summary>
    private static void Rebuild<T>(ConfigBase<T> table, string json) where T : BaseInfo
    {
        table.Clear();
        table.BuildDB(Utils.Json2Object(json, true));
    }

    [Fact]
    public void Defence_TheUserPushStationsTroopsAndMarchesInFortresses()
    {
        // Each user entry carries its troop counts, its castle and a job id: 1401 has 120 + 30
        // troops in castle 2 with job 0, and 1402 has 50 troops with job 77.
        MessageHub.inst.GetPortByAction("sync_invasion_user").Dispatch(Utils.Json2Object(
            "{\"users\":{\"1401\":{\"troops\":{\"infantry_t1\":120,\"cavalry_t1\":30},\"castleId\":2,\"jobId\":0}," +
            "\"1402\":{\"troops\":{\"infantry_t1\":50},\"castleId\":2,\"jobId\":77}}}", true));

        // The host's castle is expected here, 2.
        Assert.Equal(2, DemonInvasionManager.Instance.IsInFortress());
        // Only 1402 has a non-zero job id (77), and it is the one expected in UserMarchingMap.
        Assert.True(DemonInvasionManager.Instance.HasSendMarchToForetress);
        Assert.True(DemonInvasionManager.Instance.UserMarchingMap.ContainsKey(1402));
        // Troop counts are summed per user: 120 + 30 gives 150 for 1401, and 50 for 1402.
        Dictionary<long, long> defenders = DemonInvasionManager.Instance.GetAllUserInFortress(2);
        Assert.Equal(150, defenders[1401]);
        Assert.Equal(50, defenders[1402]);
        // A castle with nobody stationed yields null rather than an empty dictionary.
        Assert.Null(DemonInvasionManager.Instance.GetAllUserInFortress(5));
    }

    [Fact]
    public void Defence_TheJobPushListsTheMonstersAndThePlayersMarch()
    {
        int now = NetServerTime.inst.ServerTimestamp;
        // Four jobs with types 79, 80, 82 and 83: job 1 ends at now + 50, job 2 runs from now + 50
        // to now + 100 and traces 40 of monster 7 to castle 3, job 3 is uid 1401's march to castle
        // 4, and job 4 has no trace.
        MessageHub.inst.GetPortByAction("sync_invasion").Dispatch(Utils.Json2Object(string.Format(
            "{{\"jobs\":[{{\"job_id\":1,\"event_type\":79,\"start_time\":{0},\"end_time\":{1}}}," +
            "{{\"job_id\":2,\"event_type\":80,\"start_time\":{1},\"end_time\":{2},\"trace\":{{\"castle\":3,\"monsterId\":7,\"monsterAmount\":40,\"stage\":1}}}}," +
            "{{\"job_id\":3,\"event_type\":82,\"start_time\":{0},\"end_time\":{1},\"trace\":{{\"uid\":1401,\"toCastle\":4}}}}," +
            "{{\"job_id\":4,\"event_type\":83,\"start_time\":{0},\"end_time\":{1}}}]}}", now - 10, now + 50, now + 100), true));

        // The appearance time is the end of the type 79 job, now + 50, which is also when the type
        // 80 job starts.
        Assert.Equal(now + 50, DemonInvasionManager.Instance.MonsterAppearTime);
        // Exactly one monster entry is expected, built from job 2's trace: castle 3 and a count of
        // 40.
        MonsterBehaviourData monster = Assert.Single(DemonInvasionManager.Instance.waitingAndMoving2FortressMonsters);
        Assert.Equal(3, monster.fortressID);
        Assert.Equal(40, monster.monsterCount);
        // The same entry is also listed among the monsters still to spawn.
        Assert.Contains(monster, DemonInvasionManager.Instance.toBeSpawnMonsterDatas);
        // The march of job 3 belongs to the host, so its toCastle value 4 becomes the host troop's
        // target.
        Assert.Equal(4, DemonInvasionManager.Instance.GetMyTroop().toFortressID);
    }

    [Fact]
    public void Defence_AMarchOnAGoneSpecialMonsterLeavesTheOtherJobsListed()
    {
        // Only slot 3 gets a special monster, so the slot 9 targeted below has no entry.
        ActivityManager.Instance.alliancePveData.Decode((Hashtable)Utils.Json2Object(
            "{\"invasion\":{\"id\":" + _invasionId + ",\"groupId\":58500001,\"specialMonsters\":{\"3\":{\"monster_id\":7}}}}", true));
        // OnEnter is paired with the OnExit in the finally block, so the manager leaves the
        // invasion even when an assertion throws.
        DemonInvasionManager.Instance.OnEnter();
        int now = NetServerTime.inst.ServerTimestamp;
        try
        {
            // The player's march on slot 9, whose special monster is no longer in the table.
            MessageHub.inst.GetPortByAction("sync_invasion").Dispatch(Utils.Json2Object(string.Format(
                "{{\"jobs\":[{{\"job_id\":5,\"event_type\":84,\"start_time\":{0},\"end_time\":{1},\"trace\":{{\"uid\":1401,\"fromCastle\":2,\"toSlot\":9}}}}," +
                "{{\"job_id\":3,\"event_type\":82,\"start_time\":{0},\"end_time\":{1},\"trace\":{{\"uid\":1401,\"toCastle\":4}}}}]}}", now - 10, now + 50), true));
            // Job 5 comes first in the array, so job 3's target only shows up here if processing
            // continues past the job whose slot is missing.
            Assert.Equal(4, DemonInvasionManager.Instance.GetMyTroop().toFortressID);
        }
        finally
        {
            DemonInvasionManager.Instance.OnExit();
        }
    }

    [Fact]
    public void SwapDefender_ThePopupListsTheFortressesAndLocksTheMembersOwn()
    {
        // 1402 is stationed in castle 2 by the constructor's decode, so castle 2 is the member's
        // own fortress.
        DemonInvasionSwapDefenderPopup.Parameter param = new DemonInvasionSwapDefenderPopup.Parameter();
        param.UserId = 1402;
        UIManager.inst.OpenPopup("Activity/DemonInvasionSwapDefenderPopup", param);
        PlayerLoop.Tick(0.02f);

        Popup popup = UIManager.inst.GetPopup("Activity/DemonInvasionSwapDefenderPopup");
        // Passing false skips inactive objects, so only the five fortress items that are shown are
        // counted.
        List<DemonInvasionFortressItem> items = new List<DemonInvasionFortressItem>(popup.GetComponentsInChildren<DemonInvasionFortressItem>(false));
        Assert.Equal(5, items.Count);
        DemonInvasionFortressItem own = items.Find(x => x.FortressId == 2);
        // Index 1 is the second label found under the item, and its text is expected to contain
        // the fortress id 2.
        Assert.Contains("2", own.GetComponentsInChildren<UILabel>(true)[1].text);

        // The member's own fortress can't be picked; another one can.
        own.OnFortressItemClicked();
        // GetComponentsInChildren includes the item's own Transform at index 0, so index 1 is its
        // first child, which serves as the selection mark and stays off for the member's own
        // fortress.
        Assert.False(own.GetComponentsInChildren<Transform>(true)[1].gameObject.activeSelf);
        DemonInvasionFortressItem other = items.Find(x => x.FortressId == 4);
        other.OnFortressItemClicked();
        // The same child on fortress 4 turns on after its click.
        Assert.True(other.GetComponentsInChildren<Transform>(true)[1].gameObject.activeSelf);
    }

    [Fact]
    public void ScoreTiers_OnlyTheHighestReachedTierIsMarkedFinished()
    {
        // Three tiers with target scores 100, 200 and 300.
        Rebuild(ConfigManager.inst.DB_DemonInvadeRewards,
            "{\"1\":{\"id\":\"t1\",\"target_score\":100},\"2\":{\"id\":\"t2\",\"target_score\":200},\"3\":{\"id\":\"t3\",\"target_score\":300}}");
        ActivityManager.Instance.alliancePveData.Decode((Hashtable)Utils.Json2Object(
            "{\"invasion\":{\"id\":" + _invasionId + ",\"groupId\":58500001,\"score\":250}}", true));

        // A score of 250 reaches the 100 and 200 tiers but not 300, and only the highest reached
        // tier (200) is flagged, giving false, true, false.
        List<GroupRewardData> tiers = DemonInvasionManager.Instance.GetGroupRewardData();
        Assert.Equal(new[] { false, true, false }, tiers.ConvertAll(x => x.IsFinish).ToArray());
    }

    [Fact]
    public void DemonSnipe_QuestProgressAndClaimableRewardsComeFromTheServerRows()
    {
        Rebuild(ConfigManager.inst.DB_EventMonsterGroup, "{\"61\":{\"id\":\"sniper_demon\"}}");
        // Both quests belong to activity group 61, which is the "sniper_demon" group.
        Rebuild(ConfigManager.inst.DB_EventMonsterQuestMain,
            "{\"6101\":{\"id\":\"q1\",\"activity_group\":61},\"6102\":{\"id\":\"q2\",\"activity_group\":61}}");
        // The host's row for quest 6101 has progress 3 and status 0, while the status 1 row for
        // quest 6102 belongs to uid 1402.
        DBManager.inst.UpdateDatas(Utils.Json2Object(
            "{\"demon_snipe\":[{\"uid\":1401,\"quest_id\":6101,\"progress\":3,\"status\":0},{\"uid\":1402,\"quest_id\":6102,\"status\":1}]}", true), 0);

        Assert.Equal(3, DemonSnipeManager.Instance.GetProgressValueByQuestId(6101));
        // The only status 1 row belongs to another player, so the host has nothing to collect yet.
        Assert.False(DemonSnipeManager.Instance.HasRewardCollectableByGroup("sniper_demon"));

        // The same quest with status 1 now under the host's uid makes the group collectable.
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"demon_snipe\":[{\"uid\":1401,\"quest_id\":6102,\"status\":1}]}", true), 0);
        Assert.True(DemonSnipeManager.Instance.HasRewardCollectableByGroup("sniper_demon"));
    }

    [Fact]
    public void DemonSnipe_TheActivityCenterListsOneEntryAGroup()
    {
        // The "sniper_demon" window contains the server time 1700000000, while "over" (1 to 2)
        // ended long before it.
        ActivityManager.Instance.demonSnipeActivityData.Decode((Hashtable)Utils.Json2Object(
            "{\"sniper_demon\":{\"start_time\":1699990000,\"end_time\":1700003600},\"over\":{\"start_time\":1,\"end_time\":2}}", true));
        var snipes = CalendarMainDlg.GetActivityUIDatas().FindAll(d => d is DemonSnipeActivityUIData);
        // Only one snipe entry is listed, for the group whose window is running.
        Assert.Equal(new[] { "sniper_demon" }, snipes.ConvertAll(d => ((DemonSnipeActivityUIData)d).CurGroupStr).ToArray());
    }

    [Fact]
    public void InvasionSummaryMail_ShowsTheWaveKillsScoreAndPlayers()
    {
        var mail = new SystemMessage.SystemMessage();
        // The mail body's data holds the wave (stage 7), the player count (12), the score (3400)
        // and the special kills (3).
        mail.ApplyData((Hashtable)Utils.Json2Object("{\"mail_id\":51,\"category\":2,\"body\":{\"data\":{\"stage\":7,\"userNum\":12,\"score\":3400,\"killedSpecialMonsters\":3,\"win\":true}}}", true));
        // Each label is expected to show its field as plain number text.
        var popup = (DemonInvasionSummaryPopup)UIManager.inst.OpenPopup("Report/DemonInvasionSummaryPopup", new BaseReportPopup.Parameter { mail = mail });
        Assert.Equal("7", popup.wave.text);
        Assert.Equal("3", popup.killMoster.text);
        Assert.Equal("3400", popup.allianceScore.text);
        Assert.Equal("12", popup.userNumLabel.text);
    }

    [Fact]
    public void DemonBossDialog_ShowsTheSnipeCountdownAndTheBossWithNoSummonWithoutItsItem()
    {
        ActivityManager.Instance.demonSnipeActivityData.Decode((Hashtable)Utils.Json2Object(
            "{\"sniper_demon\":{\"start_time\":1699990000,\"end_time\":1700003600}}", true));
        UIManager.inst.OpenDlg("DemonBoss/DemonBossDlg", null, true, true);
        var dlg = Assert.IsType<DemonBossDlg>(UIManager.inst.GetTopController());
        // The subtitle counts down to the window's end: 1700003600 - 1700000000 = 3600 seconds,
        // formatted and passed as argument "0" of the localized text.
        Assert.Equal(Utils.XLAT("event_prove_strength_count_down", "0", Utils.FormatTime(3600, true, false, true)),
            Field<UILabel>(dlg, "_labelSubtitle").text);

        // The boss's row, and the view's reward slots as its prefab holds them.
        Rebuild(ConfigManager.inst.DB_WorldBoss, "{\"1\":{\"id\":\"demon_chieftain\",\"loc_name_id\":\"demon_chieftain_name\"," +
            "\"loc_description_id\":\"demon_chieftain_desc\",\"image\":\"demon_chieftain\"}}");
        // The boss view and its labels are private fields of the dialog, so they are read through
        // reflection.
        DemonBossMonsterView boss = Field<DemonBossMonsterView>(dlg, "_bossView");
        var slots = new RewardNormalItem[6];
        for (int i = 0; i < slots.Length; i++)
            slots[i] = ((GameObject)UnityEngine.Object.Instantiate(AssetManager.Instance.HandyLoad("Prefab/UI/RewardNormalItem", typeof(GameObject)))).GetComponent<RewardNormalItem>();
        // _rewardItems is private and non-public, so the six instantiated reward items are put in
        // place by reflection before Show runs.
        typeof(DemonBossMonsterView).GetField("_rewardItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(boss, slots);
        boss.Show(DemonBossMonsterView.MonsterType.DemonBoss);
        // The name label shows the localized text of the row's loc_name_id.
        Assert.Equal(Utils.XLAT("demon_chieftain_name"), Field<UILabel>(boss, "_labelName").text);
        Assert.Equal(Utils.XLAT("event_demon_lord_summon_button"), Field<UILabel>(boss, "_labelButtonText").text);
        // No summoner item held: the summon button is off.
        Assert.False(Field<UIButton>(boss, "_buttonGoto").isEnabled);
        // Dispose only closes popups, so the dialog opened by this test is closed here.
        UIManager.inst.CloseDlg();
    }

    /// <summary>
    /// Reads a private instance field by name; public fields aren't found, and a wrong name makes
    /// GetField return null, so GetValue throws a NullReferenceException.
    /// </summary>
    private static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
    }
}
