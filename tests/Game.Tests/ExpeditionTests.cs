using System.Collections;
using System.Reflection;
using DB;
using UI;
using UnityEngine;
using Xunit;

// The secret territory (the fortune herald's card box).
public class ExpeditionTests
{
    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    [Fact]
    public void SecretTerritory_ShowsTheBoxAndItsSourcesAndClaimsTheCards()
    {
        using (new TestGame.Session())
        {
            ActivityManager.Instance.fortuneHeraldData.Decode(Utils.Hash("group_id", "fortune_herald_1"));
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"fortune_herald_box\":{\"uid\":" + PlayerData.inst.uid +
                ",\"amount\":12,\"open\":true,\"trace\":{\"monster\":5,\"resource\":7}}}", true), 0);

            UIManager.inst.OpenDlg("FortuneHerald/SecretTerritoryDlg", null, true, true);
            SecretTerritoryDlg dlg = UIManager.inst.GetDlg<SecretTerritoryDlg>("FortuneHerald/SecretTerritoryDlg");
            Assert.EndsWith("12", Field<UILabel>(dlg, "_labelBoxReward").text);
            Assert.True(Field<UIButton>(dlg, "_buttonClaim").isEnabled);

            // The sources with a cap in the group (monster 30, resource 20) each get a row; the total got is their sum.
            UIManager.inst.OpenPopup("FortuneHerald/SecretTerritoryAcquirePropsPopup");
            SecretTerritoryAcquirePropsPopup popup = UIManager.inst.GetPopup("FortuneHerald/SecretTerritoryAcquirePropsPopup") as SecretTerritoryAcquirePropsPopup;
            Assert.EndsWith("12", Field<UILabel>(popup, "_labelItemHaveGot").text);
            Assert.Equal(50, FortuneHeraldBoxData.CoinSourceData.GetTotalSourceMaxValue());
            Assert.False(FortuneHeraldBoxData.CoinSourceData.IsSourceShow(1));
            Assert.Equal(7, DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid).traceData.GetSourceValueByIndex(9));
            UIManager.inst.CloseAllPopup();

            // Claim: the box empties and the claim button goes off.
            dlg.OnBoxClaimClick();
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid).amount == 0);
            Assert.False(Field<UIButton>(dlg, "_buttonClaim").isEnabled);
            Assert.EndsWith("0", Field<UILabel>(dlg, "_labelBoxReward").text);
        }
    }

    [Fact]
    public void ExpeditionBenefits_ListTheServersBenefits()
    {
        using (new TestGame.Session())
        {
            ExpeditionManager.Instance.GroupID = 1;
            UIManager.inst.OpenPopup("Expedition/ExpeditionBenefitPopup");
            ExpeditionBenefitPopup popup = UIManager.inst.GetPopup("Expedition/ExpeditionBenefitPopup") as ExpeditionBenefitPopup;
            Assert.Equal("event_hero_expedition_benefit_description", Field<UILabel>(popup, "_labelDesc").text);
            ActivitiesTests.RunUntil(() => Field<System.Collections.Generic.List<Benefits.BenefitValuePair>>(popup, "_benefitPairs") != null);

            // The server names the benefit by the property's internal id (3001 = troop_attack_percent).
            var pairs = Field<System.Collections.Generic.List<Benefits.BenefitValuePair>>(popup, "_benefitPairs");
            Assert.Single(pairs);
            Assert.Equal("troop_attack_percent", pairs[0].propertyDefinition.ID);
            Assert.False(Field<GameObject>(popup, "_goEmpty").activeSelf);
        }
    }

    private static object Member(object owner, string name)
    {
        var f = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        return f.GetValue(owner);
    }

    // The city's troops: held at home ("troops") and in all ("total_troops").
    private static void GiveTroops(string troops)
    {
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"city\":{\"city_id\":2001,\"uid\":1001,\"troops\":" + troops + ",\"total_troops\":" + troops + "}}", true), 0);
    }

    [Fact]
    public void MagicLadderDefendTroops_OfferTheBestTroopOfEachBuildingWithinTheCapacityAndAreSaved()
    {
        using (new TestGame.Session())
        {
            GiveTroops("{\"infantry_t1\":100,\"infantry_t2\":50,\"ranged_t1\":10}");
            bool saved = false;
            UIManager.inst.OpenDlg("MagicLadder/MagicLadderMarchAllocDlg", new MagicLadderMarchAllocDlg.Parameter { setTroops = true, OnSetTroopsHandler = () => saved = true }, true, true, true);
            MagicLadderMarchAllocDlg dlg = UIManager.inst.GetDlg<MagicLadderMarchAllocDlg>("MagicLadder/MagicLadderMarchAllocDlg");
            object panel = Member(dlg, "panel");
            var sliders = (System.Collections.Generic.List<TroopSlider>)Member(panel, "list");
            // The capacity comes from the server (5000); one slider a building: its best held troop (infantry t2 over t1),
            // or its tier-1 troop when none is held (stables); the capacity is split evenly.
            ActivitiesTests.RunUntil(() => sliders.Count == 3 && ((UILabel)Member(panel, "troopCount")).text == "5,000 / 5,000");
            Assert.Equal("5,000 / 5,000", ((UILabel)Member(panel, "troopCount")).text);
            // Higher tiers first, then by priority.
            Assert.Equal(new[] { "infantry_t2", "ranged_t1", "cavalry_t1" }, sliders.ConvertAll(x => x.troopInfo.ID).ToArray());
            Assert.Equal(5000, sliders[0].troopCount + sliders[1].troopCount + sliders[2].troopCount);

            // A slider pushed past what is free gives the excess back, so the total stays at the capacity.
            sliders[1].troopCount = 5000;
            dlg.OnTroopCountChanged(sliders[1].troopInfo.ID, 5000);
            Assert.Equal(5000, sliders[0].troopCount + sliders[1].troopCount + sliders[2].troopCount);

            // A defence below the capacity is refused; a full one is asked for, then sent and saved.
            sliders[0].Zero();
            dlg.OnSetTroopsButtonClick();
            Assert.Equal("toast_magic_tower_troops_illegal", UIManager.inst.toast.label.text);
            Assert.Null(UIManager.inst.GetPopup("MessageBoxWith2Buttons"));
            dlg.OnBoostButtonClick();
            dlg.OnSetTroopsButtonClick();
            ((MessageBoxWith2Buttons)UIManager.inst.GetPopup("MessageBoxWith2Buttons")).OnYesClick();
            ActivitiesTests.RunUntil(() => saved);
            Assert.Equal(1667L, Utils.TryParseLong(DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid).DefendTroops, "infantry_t2"));
        }
    }

    [Fact]
    public void MarchAllocation_SendsTheChosenTroopsToTheMonsterAndCloses()
    {
        using (new TestGame.Session())
        {
            GiveTroops("{\"infantry_t1\":100,\"ranged_t1\":40}");
            UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter { location = new Coordinate(1, 642, 1283), marchType = MarchAllocDlg.MarchType.monsterAttack }, true, true, true);
            MarchAllocDlg dlg = UIManager.inst.GetDlg<MarchAllocDlg>("MarchAllocDlg");
            // One slider a held troop, up to the number held; nothing chosen yet, so no march.
            Assert.Equal("0 / 140", dlg.troopCount.text);
            Assert.False(dlg.marchButton.isEnabled);
            dlg.OnMaxClick();
            Assert.Equal("140 / 140", dlg.troopCount.text);

            dlg.OnMarchClick();
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_March.Get(9001) != null && UIManager.inst.GetDlg<MarchAllocDlg>("MarchAllocDlg") == null);
            Assert.Equal(MarchData.MarchType.monster_attack, DBManager.inst.DB_March.Get(9001).type);
        }
    }

    [Fact]
    public void MarchTimerRow_RecallsTheMarchAndOpensItsSpeedUp()
    {
        using (new TestGame.Session())
        {
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"march\":[{\"march_id\":9001,\"uid\":1001,\"type\":\"monster_attack\",\"state\":1,\"start_time\":1,\"end_time\":" + (NetServerTime.inst.ServerTimestamp + 90) + "}]}", true), 0);
            MarchData march = DBManager.inst.DB_March.Get(9001);
            GameObject prefab = (GameObject)AssetManager.Instance.Load("Prefab/UI/Common/TimerRenderer", typeof(GameObject));
            TimerRenderer row = ((GameObject)Object.Instantiate(prefab)).GetComponent<TimerRenderer>();
            row.SetData(new JobHandle(1, JobEvent.JOB_PVP_MARCHING, 1, march.endTime, Utils.Hash("marchId", 9001L, "marchData", march)));
            // A marching march offers its speed-up, not its recall.
            Assert.True(row.m_Speedup.gameObject.activeSelf);
            Assert.False(row.m_Return.gameObject.activeSelf);

            row.OnSpeedup();
            MarchSpeedUpPopup popup = (MarchSpeedUpPopup)UIManager.inst.GetPopup("MarchSpeedUpPopup");
            Assert.StartsWith("00:01:", popup.timeLeft.text);
            UIManager.inst.CloseAllPopup();

            row.OnReturn();
            ActivitiesTests.RunUntil(() => march.state == MarchData.MarchState.MOVING_BACK);
        }
    }

    [Fact]
    public void DungeonLevelDetails_ShowTheRunsLeftAndTheRewardsAndAskForStamina()
    {
        using (new TestGame.Session())
        {
            // Stage 1-1 is behind the knight's progress (1-2): cleared; one of its 3 daily runs used today.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"dragon_knight\":{\"uid\":1001,\"spirit\":25,\"chapter\":1,\"stage\":2,\"dungeon\":{\"history\":{\"1\":{\"1\":1}}}}," +
                "\"dragon_knight_dungeon\":{\"uid\":1001,\"level\":0}}", true), 0);
            DungeonStageInfo stage = ConfigManager.inst.DungeonStage.GetData("dungeon_stage_1_1");
            UIManager.inst.OpenPopup("Dungeon/DungeonLevelDetailsPopup", new DungeonLevelDetailsPopup.Parameter { stageInfo = stage });
            DungeonLevelDetailsPopup popup = (DungeonLevelDetailsPopup)UIManager.inst.GetPopup("Dungeon/DungeonLevelDetailsPopup");
            Assert.Equal(2L, (long)Member(popup, "leftTimes"));
            // A cleared stage offers the quick clears: 25 stamina pays 2 runs of 10, so the multi-clear takes 2.
            Assert.True(popup.mopUpOneBtn.gameObject.activeSelf);
            Assert.True(popup.mopUpXBtn.isEnabled);
            Assert.Equal(2, (int)Member(popup, "mopXCount"));
            // The rewards: each item once (zero-chance drops left out), the better quality first.
            var rows = (System.Collections.Generic.List<RewardNormalItem>)Member(popup, "itemRenderList");
            Assert.Equal(new long[] { 5002, 5001 }, (System.Collections.Generic.List<long>)Member(popup, "itemList"));
            Assert.Equal(2, rows.Count);

            // Below the stamina a run costs, the challenge asks to get more stamina instead.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"dragon_knight\":{\"uid\":1001,\"spirit\":5}}", true), 0);
            popup.OnChallengeBtnClicked();
            Assert.NotNull(UIManager.inst.GetPopup("MessageBoxWith1Button"));
        }
    }

    [Fact]
    public void ExpeditionMarch_ShowsTheServersTroopsAndPlaysTheBattle()
    {
        using (new TestGame.Session())
        {
            ExpeditionManager.Instance.GroupID = 1;
            // The scene's music player (the show puts the city music back when it ends).
            if (Object.FindObjectOfType<AudioManager>() == null)
            {
                GameEngine.Instance.gameObject.AddComponent<AudioSource>();
                GameEngine.Instance.gameObject.AddComponent<AudioManager>();
            }
            UIManager.inst.OpenDlg("Expedition/ExpeditionMarchAllocDialog", new ExpeditionMarchAllocDialog.Parameter { LevelID = 1 }, true, true, true);
            ExpeditionMarchAllocDialog dlg = UIManager.inst.GetDlg<ExpeditionMarchAllocDialog>("Expedition/ExpeditionMarchAllocDialog");
            // The level's troops in the amounts the server allows, fixed: 300 + 200.
            ActivitiesTests.RunUntil(() => dlg._troopAmount.text == "500");
            Assert.Equal("500", dlg._troopAmount.text);
            Assert.Equal("1234", dlg._troopPower.text);
            MerlinTrialsTroopSlider[] rows = dlg._troopTable.GetComponentsInChildren<MerlinTrialsTroopSlider>(false);
            Assert.Equal(2, rows.Length);
            Assert.Equal(300, rows[0].troopCount);
            Assert.False(rows[0].isEnable);

            // The march: the server fights it and the attack show plays against the level's city.
            dlg.OnMarchClick();
            ActivitiesTests.RunUntil(() => UIManager.inst.GetPopup("Report/AnniversaryAttackShowPopup") != null);
            Assert.Equal("expedition_enemy_1_name", MagicLadderAttackManager.Instance.Param.targetName);
            Assert.Equal(5, MagicLadderAttackManager.Instance.Param.targetLevel);
            // The show's end brings the battle's report: won, against the level's city.
            UIManager.inst.ClosePopup(UIManager.inst.GetPopup("Report/AnniversaryAttackShowPopup").ID);
            Assert.False(MagicLadderAttackManager.Instance.IsRunning);
            var report = (ExpeditionWarReportPopup)UIManager.inst.GetPopup("Expedition/ExpeditionWarReportPopup");
            Assert.Equal("expedition_enemy_1_name", report.otherwaroverview.nameLabel.text);
        }
    }

    [Fact]
    public void ExpeditionMarch_ALevelTroopTheServerSendsNoAmountForShowsZero()
    {
        using (new TestGame.Session(data => data["actions"]["heroExpedition:getTroops"]["payload"]["troop"] = Newtonsoft.Json.Linq.JObject.Parse("{\"5001\":300}")))
        {
            ExpeditionManager.Instance.GroupID = 1;
            UIManager.inst.OpenDlg("Expedition/ExpeditionMarchAllocDialog", new ExpeditionMarchAllocDialog.Parameter { LevelID = 1 }, true, true, true);
            ExpeditionMarchAllocDialog dlg = UIManager.inst.GetDlg<ExpeditionMarchAllocDialog>("Expedition/ExpeditionMarchAllocDialog");
            ActivitiesTests.RunUntil(() => dlg._troopAmount.text == "300");
            // Both of the level's troops are listed; the one the server left out is named, with none.
            MerlinTrialsTroopSlider[] rows = dlg._troopTable.GetComponentsInChildren<MerlinTrialsTroopSlider>(false);
            Assert.Equal(2, rows.Length);
            Assert.Equal(Utils.XLAT(ConfigManager.inst.DB_Unit_Statistics.GetData(5003).Troop_Name_LOC_ID), rows[1].troopName.text);
            Assert.Equal(0, rows[1].troopCount);
        }
    }

    [Fact]
    public void MagicLadder_TheTowerOpensTheLadderWithTheServersRecordAndItsDefenceSetup()
    {
        using (new TestGame.Session())
        {
            // A touch on the tower asks for the event; the season runs and the player is in, so the ladder opens.
            BuildingControllerMagicLadder tower = new GameObject("magic_ladder").AddComponent<BuildingControllerMagicLadder>();
            tower.InitBuilding();
            // A touch on another building of the city asks nothing of the ladder.
            GameObject walls = new GameObject("walls").AddComponent<BuildingControllerNew>().gameObject;
            TestGame.Touch(walls);
            ActivitiesTests.RunUntil(() => UIManager.inst.GetDlg<MagicLadderMainDlg>("MagicLadder/MagicLadderMainDlg") != null, 2);
            Assert.Null(UIManager.inst.GetDlg<MagicLadderMainDlg>("MagicLadder/MagicLadderMainDlg"));
            TestGame.Touch(tower.gameObject);
            ActivitiesTests.RunUntil(() => UIManager.inst.GetDlg<MagicLadderMainDlg>("MagicLadder/MagicLadderMainDlg") != null);
            MagicLadderMainDlg dlg = UIManager.inst.GetDlg<MagicLadderMainDlg>("MagicLadder/MagicLadderMainDlg");
            Assert.True(MagicLadderManager.Instance.IsSeasonOpened);

            // The player's record from the server: the cups, and the set-up button open in a running season.
            ActivitiesTests.RunUntil(() => ((UILabel)Member(dlg, "_cupCount")).text == "1200");
            Assert.Equal("1200", ((UILabel)Member(dlg, "_cupCount")).text);
            Assert.True(((UIButton)Member(dlg, "_setTroopsBtn")).isEnabled);

            dlg.OnArrageTroopsBtnClicked();
            Assert.NotNull(UIManager.inst.GetDlg<MagicLadderMarchAllocDlg>("MagicLadder/MagicLadderMarchAllocDlg"));
            tower.Dispose();
            Object.Destroy(tower.gameObject);
            Object.Destroy(walls);
        }
    }

    [Fact]
    public void MagicLadder_TheActivityCenterListsTheLoginsLadderAndItsRowOpensIt()
    {
        using (new TestGame.Session())
        {
            // The login's "magic_ladder" activity gives the row its times; a touch opens the ladder.
            ActivityBaseUIData row = CalendarMainDlg.GetActivityUIDatas().Find(d => d is MagicLadderActivityUIData);
            Assert.NotNull(row);
            Assert.Equal(2000000000, row.EndTime);
            row.DisplayActivityDetail();
            Assert.NotNull(UIManager.inst.GetDlg<MagicLadderMainDlg>("MagicLadder/MagicLadderMainDlg"));
        }
    }

    [Fact]
    public void MagicLadderRob_PlaysTheAttackShowAndRemembersTheLineup()
    {
        using (new TestGame.Session())
        {
            GiveTroops("{\"infantry_t2\":50,\"ranged_t1\":10}");
            if (Object.FindObjectOfType<AudioManager>() == null)
            {
                GameEngine.Instance.gameObject.AddComponent<AudioSource>();
                GameEngine.Instance.gameObject.AddComponent<AudioManager>();
            }
            PlayerPrefsEx.SetStringByUid("MagicLadderMarchSetting", string.Empty);
            bool sent = false;
            var param = new MagicLadderMarchAllocDlg.Parameter { rivalUID = 3001, OnSendMarchHandler = () => sent = true };
            UIManager.inst.OpenDlg("MagicLadder/MagicLadderMarchAllocDlg", param, true, true, true);
            MagicLadderMarchAllocDlg dlg = UIManager.inst.GetDlg<MagicLadderMarchAllocDlg>("MagicLadder/MagicLadderMarchAllocDlg");
            var sliders = (System.Collections.Generic.List<TroopSlider>)Member(Member(dlg, "panel"), "list");
            ActivitiesTests.RunUntil(() => sliders.Count == 3 && sliders[0].troopCount > 0);

            // The rob: the server's battle plays as the attack show against the rival, and the lineup is kept for next time.
            dlg.OnSendMarchBtnClicked();
            ActivitiesTests.RunUntil(() => UIManager.inst.GetPopup("MagicLadder/MagicLadderAttackShowPopup") != null);
            Assert.True(sent);
            Assert.Equal("Rival3001", MagicLadderAttackManager.Instance.Param.targetName);
            Assert.Equal(2, MagicLadderAttackManager.Instance.Param.targetLevel);
            Hashtable saved = (Hashtable)Utils.Json2Object(PlayerPrefsEx.GetStringByUid("MagicLadderMarchSetting"), true);
            Assert.Equal(5000L, Utils.TryParseLong(saved, "infantry_t2") + Utils.TryParseLong(saved, "ranged_t1") + Utils.TryParseLong(saved, "cavalry_t1"));

            // The show's end opens the battle's report.
            UIManager.inst.ClosePopup(UIManager.inst.GetPopup("MagicLadder/MagicLadderAttackShowPopup").ID);
            Assert.NotNull(UIManager.inst.GetPopup("MagicLadder/MagicLadderWarReportPopup"));
        }
    }

    [Fact]
    public void ExpeditionMain_ShowsTheLayersCitiesAndAnEnemyLeadsToItsMarch()
    {
        using (new TestGame.Session())
        {
            ExpeditionManager.Instance.GroupID = 1;
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"expedition\":{\"uid\":1001,\"levels\":{},\"rewards\":{},\"chests\":{}}}", true), 0);
            UIManager.inst.OpenDlg("Expedition/ExpeditionMainDialog", new ExpeditionMainDialog.Parameter { LayerID = 1, LevelID = 1 }, true, true, true);
            ExpeditionMainDialog dlg = UIManager.inst.GetDlg<ExpeditionMainDialog>("Expedition/ExpeditionMainDialog");
            // Layer 1 of the group, none of its two levels cleared yet; a city each on the map.
            Assert.EndsWith("(0/2)", ((UILabel)Member(dlg, "_labelLevel")).text);
            ExpeditionCityComponent[] cities = dlg.GetComponentsInChildren<ExpeditionCityComponent>();
            Assert.Equal(2, cities.Length);
            ExpeditionCityComponent city = System.Array.Find(cities, c => ((ExpeditionMainInfo)Member(c, "_levelInfo")).internalId == 1);

            // The city's enemy: its name and march size, and (the first level is open) the attack, which leads to the march.
            city.OnInfoClicked();
            ExpeditionEnemyPopup enemy = (ExpeditionEnemyPopup)UIManager.inst.GetPopup("Expedition/ExpeditionEnemyPopup");
            Assert.Equal("expedition_enemy_1_name", enemy._monsterName.text);
            Assert.True(enemy._attackGo.activeSelf);
            enemy.OnAttackClick();
            Assert.NotNull(UIManager.inst.GetDlg<ExpeditionMarchAllocDialog>("Expedition/ExpeditionMarchAllocDialog"));
        }
    }

    [Fact]
    public void MagicLadderBattleLog_ListsTheLostDefencesAndARowTakesRevenge()
    {
        // A lost defence gains nothing: its log holds only what was lost.
        using (new TestGame.Session(data => ((Newtonsoft.Json.Linq.JObject)data["actions"]["magicEnergyLadder:getBattleSummary"]["payload"]["0"][0]).Remove("gain_info")))
        {
            UIManager.inst.OpenDlg("MagicLadder/MagicLadderLogPopup", null, true, true, true);
            BattleLogPopup log = UIManager.inst.GetDlg<BattleLogPopup>("MagicLadder/MagicLadderLogPopup");
            // The lost defences tab comes first: one row, the rival who took 300 food and 12 cups.
            var rows = (System.Collections.Generic.List<MagicLadderBattleLogItemRender>)Member(log, "_renders");
            ActivitiesTests.RunUntil(() => rows.Count == 1);
            Assert.Single(rows);
            Assert.Contains("Rival3001", rows[0]._playerName.text);

            // Revenge opens the march on that rival, for that report.
            rows[0].OnRevengeBtnClicked();
            MagicLadderMarchAllocDlg march = UIManager.inst.GetDlg<MagicLadderMarchAllocDlg>("MagicLadder/MagicLadderMarchAllocDlg");
            var param = (MagicLadderMarchAllocDlg.Parameter)Member(march, "param");
            Assert.True(param.isRevenge);
            Assert.Equal(3001, param.rivalUID);
            Assert.Equal(77, param.reportID);
            Assert.Equal(300, MagicLadderManager.Instance.revengeResourceData.food);
            Assert.Equal(12, MagicLadderManager.Instance.revengeResourceData.cup);
        }
    }
}
