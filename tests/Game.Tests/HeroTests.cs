/*
 * Checks the hero parliament (squad levels, hero and fragment detail popups, summoning,
 * appointing, the parliament dialog) and the tactics screens by putting rows straight into the
 * config and player tables and then reading labels and private fields of the UI that opens. The
 * constructor sets player 1801's tactics data before each test, and Dispose clears the UI and
 * config afterwards. LoadParliament adds the parliament config and three hero cards on top of
 * that. Tests that wait for replies run inside a TestGame.Session, which keys the player's rows to
 * uid 1001, so they pass 1001 to LoadParliament and call Rebuild to put the skill tables back.
 * Private UI state is read through Field, which searches base classes too.
 */
using System;
using System.Collections;
using DB;
using UI;
using UnityEngine;
using Xunit;

// Hero and tactics: the tactics points and skill levels that the tactics screens read
// from the server's tables, and the toast when a tactics book is made.
public class HeroTests : IDisposable
{
    public HeroTests()
    {
        // The host uid is set before any data loads, so the user, tactics and legend card rows
        // keyed by 1801 count as the player's own.
        PlayerData.inst.hostPlayer.SetUid(1801);
        // Each table is cleared before BuildDB so rows left by an earlier test cannot mix with
        // these two skills.
        ConfigManager.inst.DB_ArmySkill.Clear();
        ConfigManager.inst.DB_ArmySkill.BuildDB(Utils.Json2Object(
            "{\"1\":{\"id\":\"skill_inf\",\"army_type\":\"infantry\",\"level_limit\":3,\"army_id\":0}," +
            "\"2\":{\"id\":\"skill_cav\",\"army_type\":\"cavalry\",\"level_limit\":3,\"army_id\":0}}", true));
        ConfigManager.inst.DB_ArmySkillLevel.Clear();
        // Skill 1's levels cost 1, 2 and 4 points and skill 2's first level costs 3, so all levels
        // of both cost 10 in total, the figure GetTacticsPointMaxNeed must return.
        ConfigManager.inst.DB_ArmySkillLevel.BuildDB(Utils.Json2Object(
            "{\"11\":{\"id\":\"skill_inf_1\",\"skill_id\":1,\"skill_level\":1,\"skill_point_consumption\":1}," +
            "\"12\":{\"id\":\"skill_inf_2\",\"skill_id\":1,\"skill_level\":2,\"skill_point_consumption\":2}," +
            "\"13\":{\"id\":\"skill_inf_3\",\"skill_id\":1,\"skill_level\":3,\"skill_point_consumption\":4}," +
            "\"21\":{\"id\":\"skill_cav_1\",\"skill_id\":2,\"skill_level\":1,\"skill_point_consumption\":3}}", true));
        // The player has 5 books, 9 made in all, and no running book job (book_job_id 0); skill 1
        // stands at level 1 and skill 2 at level 0.
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":{\"uid\":1801,\"name\":\"Lord\"},\"city\":{\"city_id\":1802,\"uid\":1801}," +
            "\"tactics\":{\"uid\":1801,\"current_book\":5,\"total_book\":9,\"book_job_id\":0}," +
            "\"tactics_skill\":[{\"uid\":1801,\"skill_id\":1,\"level\":1},{\"uid\":1801,\"skill_id\":2,\"level\":0}]}", true), 0);
    }

    /// <summary>
    /// Runs after every test, so a toast or popup left open by one test is gone before the next one
    /// builds its UI.
    /// </summary>
    public void Dispose()
    {
        UIManager.inst.toast.Hide();
        UIManager.inst.CloseAllPopup();
        // One 0.02-second frame is ticked after the closes, before TestGame.FreshConfig replaces
        // the config tables these tests rebuilt.
        PlayerLoop.Tick(0.02f);
        TestGame.FreshConfig();
    }

    /// <summary>
    /// Two positions, three heroes of squad 7 (level 1 of the squad: 2 appointed heroes at 1 star;
    /// level 2: 2 at 3 stars), hero 101 appointed to 1 at 3 stars, 102 to 2 at 1 star, 103 owned only.
    /// </summary>
    private static void LoadParliament(long uid = 1801)
    {
        // Property 5 is the "Attack" stat that the squad benefits and the heroes' level benefits
        // refer to.
        ConfigManager.inst.DB_Properties.BuildDB(Utils.Json2Object(
            "{\"5\":{\"id\":\"prop_attack\",\"name\":\"Attack\",\"format\":1}}", true));
        ConfigManager.inst.DB_Parliament.Clear();
        // Explorer has the lower priority number (1), and the parliament dialog test expects it
        // listed before Architect (2).
        ConfigManager.inst.DB_Parliament.BuildDB(Utils.Json2Object(
            "{\"1\":{\"id\":\"1\",\"name\":\"Architect\",\"priority\":2},\"2\":{\"id\":\"2\",\"name\":\"Explorer\",\"priority\":1}}", true));
        ConfigManager.inst.DB_ParliamentHero.Clear();
        // Hero 104 has no squad group and nobody owns it; its fragment item 9004 is what the
        // summon test gives the player. Brena's level benefit of 0.02 with growth 0.01 becomes the
        // "Attack 2%" and "Attack 3%" rows of her benefit view.
        ConfigManager.inst.DB_ParliamentHero.BuildDB(Utils.Json2Object(
            "{\"101\":{\"id\":\"hero_a\",\"name\":\"Aldric\",\"parliament_position\":1,\"hero_suit_group\":7,\"max_level\":10,\"level_exp\":100,\"level_exp_growth\":50,\"fragment_item_id\":9001,\"show_score_1\":100,\"show_score_3\":300,\"show_score_5\":500,\"level_benefit\":5,\"level_benefit_value\":0.01}," +
            "\"102\":{\"id\":\"hero_b\",\"name\":\"Brena\",\"parliament_position\":2,\"hero_suit_group\":7,\"max_level\":10,\"show_score_5\":400,\"level_benefit\":5,\"level_benefit_value\":0.02,\"level_benefit_growth\":0.01}," +
            "\"103\":{\"id\":\"hero_c\",\"name\":\"Corin\",\"parliament_position\":1,\"hero_suit_group\":7,\"max_level\":10,\"fragment_item_id\":9003,\"show_score_5\":600}," +
            "\"104\":{\"id\":\"hero_d\",\"name\":\"Dara\",\"parliament_position\":2,\"max_level\":10,\"fragment_item_id\":9004}}", true));
        ConfigManager.inst.DB_ParliamentSuitGroup.Clear();
        ConfigManager.inst.DB_ParliamentSuitGroup.BuildDB(Utils.Json2Object(
            "{\"7\":{\"id\":\"suit_7\",\"name\":\"Vanguard\",\"suit_requirement_1\":2,\"suit_star_requirement_1\":1,\"suit_requirement_2\":2,\"suit_star_requirement_2\":3," +
            "\"suit_benefit_1\":{\"5\":0.1},\"suit_benefit_2\":{\"5\":0.2}}}", true));
        ConfigManager.inst.DB_ParliamentHeroStar.Clear();
        // The single star row asks for 60 fragments, which is exactly the number of item 9004 the
        // summon test feeds, so 104 becomes summonable.
        ConfigManager.inst.DB_ParliamentHeroStar.BuildDB(Utils.Json2Object(
            "{\"1\":{\"id\":\"0\",\"next_need_fragments\":60,\"next_need_level\":1}}", true));
        // The uid is spliced into the JSON so the same cards can belong to 1801 or to a session's
        // 1001; position 0 leaves Corin owned but not appointed.
        DBManager.inst.UpdateDatas(Utils.Json2Object(
            "{\"legend_card\":[{\"uid\":" + uid + ",\"legend_id\":101,\"level\":3,\"star\":3,\"xp\":40,\"position\":1}," +
            "{\"uid\":" + uid + ",\"legend_id\":102,\"level\":1,\"star\":1,\"position\":2}," +
            "{\"uid\":" + uid + ",\"legend_id\":103,\"level\":1,\"star\":5,\"position\":0}]}", true), 0);
    }

    [Fact]
    public void SquadLevelsTakeEnoughAppointedHeroesAtTheirStars()
    {
        LoadParliament();
        ParliamentSuitGroupInfo squad = ConfigManager.inst.DB_ParliamentSuitGroup.Get(7);
        // Level 1: 101 (3 stars) and 102 (1 star) are appointed. Level 2 needs two at 3 stars: the
        // 5-star 103 is not appointed, so it doesn't count. Level 3 asks nothing and never applies.
        Assert.True(HeroCardUtils.IsBenefitActivated(0, squad));
        Assert.False(HeroCardUtils.IsBenefitActivated(1, squad));
        Assert.False(HeroCardUtils.IsBenefitActivated(2, squad));

        // Only star is sent for card 102, and the next assertion relies on its position 2 staying
        // as it was, so both appointed heroes now have 3 stars.
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"legend_card\":{\"uid\":1801,\"legend_id\":102,\"star\":3}}", true), 0);
        Assert.True(HeroCardUtils.IsBenefitActivated(1, squad));

        // Resigning one of the two leaves every level off.
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"legend_card\":{\"uid\":1801,\"legend_id\":101,\"position\":0}}", true), 0);
        // With 101 back at position 0, only 102 is appointed, which is below the 2 heroes that
        // level 1 of the squad asks for.
        Assert.False(HeroCardUtils.IsBenefitActivated(0, squad));
    }

    [Fact]
    public void HeroDetailShowsTheOwnedHerosNameScoreAndLevel()
    {
        LoadParliament();
        // the popup's prefab: the squad card template holds its slot
        var prefab = (GameObject)AssetManager.Instance.Load(UIManager.POPUP_PATH + "HeroCard/HeroInventoryDetailPopup");
        // Reads the popup component on the loaded prefab, then its hero view's
        // _heroCardSuitPrefab, and looks up a HeroCardSuitSubSlot on that object before the popup
        // is opened from the prefab.
        Field<GameObject>(Field<HeroInventoryHeroView>(prefab.GetComponent<HeroInventoryDetailPopup>(), "_heroView"), "_heroCardSuitPrefab").GetComponent<HeroCardSuitSubSlot>();
        var popup = UIManager.inst.OpenPopup("HeroCard/HeroInventoryDetailPopup",
            new HeroInventoryDetailPopup.Parameter { legendId = 101 }) as HeroInventoryDetailPopup;
        PlayerLoop.Tick(0.02f);

        Assert.Contains("Aldric", Field<UILabel>(popup, "_labelHeroName").text);
        // Aldric holds 3 stars, so the current score is his show_score_3 (300) and the second
        // value is his show_score_5 (500).
        Assert.Equal(Utils.XLAT("hero_council_score", "0", 300L, "1", 500L), Field<UILabel>(popup, "_labelHeroScore").text);
        HeroInventoryHeroView view = Field<HeroInventoryHeroView>(popup, "_heroView");
        // Aldric is level 3 with 40 xp; with level_exp 100 and level_exp_growth 50, the level bar
        // shows 40 of 200.
        Assert.Equal("40/200", Field<UILabel>(view, "_levelProgressText").text);
    }

    [Fact]
    public void FragmentDetailShowsTheBestScoreOfAHeroNotOwned()
    {
        LoadParliament();
        var prefab = (GameObject)AssetManager.Instance.Load(UIManager.POPUP_PATH + "HeroCard/HeroInventoryFragmentDetailPopup");
        Field<GameObject>(Field<HeroInventoryHeroView>(prefab.GetComponent<HeroInventoryFragmentDetailPopup>(), "_heroView"), "_heroCardSuitPrefab").GetComponent<HeroCardSuitSubSlot>();
        var popup = UIManager.inst.OpenPopup("HeroCard/HeroInventoryFragmentDetailPopup",
            new HeroInventoryDetailPopup.Parameter { legendId = 103 }) as HeroInventoryFragmentDetailPopup;
        PlayerLoop.Tick(0.02f);

        // Corin is owned only as a card at position 0; the fragment popup shows his show_score_5
        // of 600 as the high score.
        Assert.Equal(Utils.XLAT("hero_hero_high_score", "0", 600L), Field<UILabel>(popup, "_labelHeroScore").text);
    }

    [Fact]
    public void EnoughFragmentsSummonTheHeroAndShowIt()
    {
        using (var session = new TestGame.Session())
        {
            Rebuild();
            LoadParliament(1001);
            // 60 of fragment item 9004 matches the star row's next_need_fragments, so the slot for
            // 104 offers the summon button.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"item\":{\"item_id\":9004,\"quantity\":60}}", true), 0);
            var go = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/HeroCard/HeroInventorySlotEx") as GameObject);
            HeroInventorySlotEx slot = go.GetComponent<HeroInventorySlotEx>();
            slot.SetData(ConfigManager.inst.DB_ParliamentHero.Get(104));
            Assert.True(Field<GameObject>(slot, "_summonableButtonNode").activeSelf);

            // "Legend:chipSummon" gives the card; the lucky draw shows who came
            slot.OnHeroCardClicked();
            // The wait ends only when the lucky draw dialog is the top controller, which happens
            // after the summon reply has come back.
            session.RunUntil(() => UIManager.inst.GetTopController() is HeroRecruitLuckyDrawDialog);
            var dlg = UIManager.inst.GetTopController() as HeroRecruitLuckyDrawDialog;
            Assert.NotNull(dlg);
            Assert.Contains("Dara", Field<UILabel>(dlg, "_name").text);
            // The card now exists for the session's player 1001, and the assertion after this one
            // shows that the slot hides its summon button again.
            Assert.NotNull(DBManager.inst.DB_LegendCard.GetLegendCardData(1001, 104));
            Assert.False(Field<GameObject>(slot, "_summonableButtonNode").activeSelf);
            UIManager.inst.CloseDlg();
            UnityEngine.Object.Destroy(go);
        }
    }

    [Fact]
    public void AdditionPopupListsTheSquadLevelInEffect()
    {
        LoadParliament();
        // the popup's prefab: each title and benefit row holds its "Label"
        var prefab = (GameObject)AssetManager.Instance.Load(UIManager.POPUP_PATH + "HeroCard/HeroParliamentAdditionPopup");
        // A child named "Label" carrying a UILabel is added under both the title template and the
        // benefit item template.
        foreach (string template in new[] { "_BenefitTitleTemplate", "_BenefitItemTemplate" })
            NGUITools.AddChild(Field<GameObject>(prefab.GetComponent<HeroParliamentAdditionPopup>(), template)).AddComponent<UILabel>().name = "Label";
        var popup = UIManager.inst.OpenPopup("HeroCard/HeroParliamentAdditionPopup") as HeroParliamentAdditionPopup;
        PlayerLoop.Tick(0.02f);

        UITable table = Field<UITable>(popup, "_BenefitsTable");
        var texts = new System.Collections.Generic.List<string>();
        foreach (UILabel label in table.GetComponentsInChildren<UILabel>(true))
            texts.Add(label.text);
        // Level 1 of Vanguard applies because Aldric (3 stars) and Brena (1 star) are both
        // appointed; level 2 needs both at 3 stars, so its +20% row must be missing.
        Assert.Contains(Utils.XLAT("parliament_hero_suit_level_", "0", "Vanguard", "1", "1"), texts);
        Assert.Contains("Attack +10%", texts);
        Assert.DoesNotContain("Attack +20%", texts);
    }

    /// <summary>What the parliament dialog's prefab holds that a blank placeholder lacks.</summary>
    private static void PrepareParliamentPrefab()
    {
        // the dialog's prefab: each title row holds its tab frames
        var prefab = (GameObject)AssetManager.Instance.Load(UIManager.DIALOG_PATH + "HeroCard/HeroParliamentNewDialog");
        HeroParliamentTitleView titleView = Field<HeroParliamentTitleView>(prefab.GetComponent<HeroParliamentNewDialog>(), "m_titleView");
        GameObject row = Field<PrefabPool>(titleView, "m_titleSlotPool").game_Prefab;
        // A SelectedFrame already under the row means this prefab was prepared before, and
        // returning here keeps a second set of frames and tweens from being added.
        if (row.transform.Find("SelectedFrame") != null)
            return;
        NGUITools.AddChild(row).name = "UnSelectedFrame";
        NGUITools.AddChild(row).name = "SelectedFrame";
        // the benefit views' squad card templates hold their slot
        Field<GameObject>(Field<HeroBenefitView>(titleView, "m_benefitsView"), "_heroCardSuitPrefab").GetComponent<HeroCardSuitSubSlot>();
        Field<GameObject>(Field<HeroBenefitView>(Field<HeroPositionAssignView>(prefab.GetComponent<HeroParliamentNewDialog>(), "m_assignView"), "m_benefitsView"), "_heroCardSuitPrefab").GetComponent<HeroCardSuitSubSlot>();
        // and the assign view's left panel its two slides (the hide one starts at x 0)
        GameObject left = Field<GameObject>(Field<HeroPositionAssignView>(prefab.GetComponent<HeroParliamentNewDialog>(), "m_assignView"), "m_leftRoot");
        // The first tween, starting at x 0, is the hide slide; the second starts at x -600.
        NGUITools.AddChild(left).AddComponent<TweenPosition>().from = Vector3.zero;
        NGUITools.AddChild(left).AddComponent<TweenPosition>().from = new Vector3(-600f, 0f, 0f);
    }

    [Fact]
    public void AppointingAHeroSendsItAndShowsTheSwap()
    {
        using (var session = new TestGame.Session())
        {
            Rebuild();
            LoadParliament(1001);
            PrepareParliamentPrefab();
            var dlg = UIManager.inst.OpenDlg("HeroCard/HeroParliamentNewDialog") as HeroParliamentNewDialog;
            PlayerLoop.Tick(0.02f);
            HeroParliamentTitleView titleView = Field<HeroParliamentTitleView>(dlg, "m_titleView");
            // The rows are sorted by priority, so index 1 is the architect row rather than the
            // explorer.
            Field<UIButtonBar>(titleView, "m_titleSlotTab").SelectedIndex = 1;   // the architect, held by Aldric
            titleView.OnAssignClicked();

            // the assign view lists the architect's heroes; Corin is picked and appointed ("Legend:appoint")
            HeroPositionAssignView assignView = Field<HeroPositionAssignView>(dlg, "m_assignView");
            var heroes = Field<System.Collections.Generic.List<ParliamentHeroItemWrapper>>(assignView, "m_parliamentHeroList");
            // Only the heroes with parliament_position 1 are listed, Aldric (101) and Corin (103);
            // Brena and Dara belong to the explorer.
            Assert.Equal(2, heroes.Count);
            var cards = Field<System.Collections.Generic.List<LegendCardData>>(assignView, "m_legendCardDataList");
            // The index is looked up in the card list and then used in the wrapper list, so the
            // two lists must stay in the same order.
            heroes[cards.FindIndex(c => c.LegendId == 103)].OnHeroFrameClicked();
            assignView.OnAssignButtonClicked();

            session.RunUntil(() => UIManager.inst.IsPopupExist("HeroCard/HeroAppointmentPopup"));
            Assert.True(UIManager.inst.IsPopupExist("HeroCard/HeroAppointmentPopup"));
            // The reply appoints Corin to position 1 and takes the post from Aldric, so his card
            // is no longer assigned.
            Assert.Equal(1, DBManager.inst.DB_LegendCard.GetLegendCardData(1001, 103).Position);
            Assert.False(DBManager.inst.DB_LegendCard.GetLegendCardData(1001, 101).PositionAssigned);
            UIManager.inst.CloseDlg();
        }
    }

    [Fact]
    public void ParliamentListsEachPositionWithTheHeroHoldingIt()
    {
        LoadParliament();
        PrepareParliamentPrefab();
        var dlg = UIManager.inst.OpenDlg("HeroCard/HeroParliamentNewDialog") as HeroParliamentNewDialog;
        PlayerLoop.Tick(0.02f);

        var rows = Field<System.Collections.Generic.List<HeroParliamentTitleItem>>(Field<HeroParliamentTitleView>(dlg, "m_titleView"), "parliamentItemList");
        Assert.Equal(2, rows.Count);
        // by priority: the explorer (held by Brena) before the architect (Aldric)
        Assert.Equal("Explorer", Field<UILabel>(rows[0], "_titleName").text);
        Assert.Contains("Brena", Field<UILabel>(rows[0], "_heroName").text);
        Assert.Contains("Aldric", Field<UILabel>(rows[1], "_heroName").text);
        UIManager.inst.CloseDlg();
    }

    [Fact]
    public void ParliamentShowsTheSelectedHerosBenefitsAndWeapon()
    {
        LoadParliament();
        PrepareParliamentPrefab();
        var dlg = UIManager.inst.OpenDlg("HeroCard/HeroParliamentNewDialog") as HeroParliamentNewDialog;
        PlayerLoop.Tick(0.02f);
        HeroParliamentTitleView titleView = Field<HeroParliamentTitleView>(dlg, "m_titleView");

        // the explorer's hero (Brena, level 1 of 10): this level's benefit and the next one's
        HeroBenefitView benefits = Field<HeroBenefitView>(titleView, "m_benefitsView");
        // Brena is level 1 of 10, so there is a row for the current level and a row for the next
        // one.
        var rows = Field<System.Collections.Generic.List<HeroBookBenefitItem>>(benefits, "_itemBaseBenefitList");
        Assert.Equal(2, rows.Count);
        Assert.EndsWith("Attack 2%", Field<UILabel>(rows[0], "_content").text);
        Assert.EndsWith("Attack 3%", Field<UILabel>(rows[1], "_content").text);

        // the weapon tab: she wields none
        Field<UIButtonBar>(titleView, "m_benefitAndWeaponTab").SelectedIndex = 1;
        HeroWeaponView weapon = Field<HeroWeaponView>(titleView, "m_weaponView");
        Assert.True(Field<GameObject>(titleView, "m_weaponRoot").activeSelf);
        Assert.True(Field<GameObject>(weapon, "m_noWeaponRoot").activeSelf);

        // her portrait beside a weapon shows that weapon's spine
        HeroParliamentPortraitView portrait = Field<HeroParliamentPortraitView>(dlg, "m_portraitView");
        // SetData is called on the portrait view directly, with a new artifact info that only
        // gives a spine name, without any weapon owned in the data.
        portrait.SetData(DBManager.inst.DB_LegendCard.GetLegendCardData(1801, 102), new ParliamentHeroArtifactInfo { spineAnimation = "weapon_spine" });
        UITexture weaponTex = Field<UITexture>(portrait, "m_weaponTex");
        Assert.True(weaponTex.gameObject.activeSelf);
        Assert.Equal("weapon_spine", Field<string>(weaponTex.GetComponent<PlayerPortraitSetter>(), "_requestPortraitPath"));
        UIManager.inst.CloseDlg();
    }

    /// <summary>
    /// Checks the runtime type first and then each base type until one declares the field, public
    /// or not. A name that no type declares leaves type null and ends in a NullReferenceException.
    /// </summary>
    private static T Field<T>(object target, string name)
    {
        Type type = target.GetType();
        while (type.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance) == null)
            type = type.BaseType;
        return (T)type.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(target);
    }

    [Fact]
    public void TacticsPointsAndSkillLevelsFollowTheServerTables()
    {
        // The payload reads the tactics and tactics_skill rows that the constructor loaded for
        // player 1801.
        TacticsPayload tactics = TacticsPayload.Instance;
        Assert.Equal(5, tactics.GetTacticsPoint());
        Assert.Equal(9, tactics.GetTotalTacticsPoint());
        Assert.Equal(1, tactics.GetSkillLevelById(1));
        // Points count as used because skill 1 is above level 0.
        Assert.True(tactics.IsTacticsPointUsed());
        // book_job_id is 0, so no book is being made.
        Assert.False(tactics.IsTacticsPointMaking());
        // Points spent: entries 0..level of each skill's levels (skill 1 at level 1: 1 + 2; skill 2 at 0: 3).
        Assert.Equal(6, tactics.GetTacticsPointTotalUsed());
        // 10 is the cost of every level in the table: skill 1's 1 + 2 + 4 plus skill 2's 3.
        Assert.Equal(10, tactics.GetTacticsPointMaxNeed());
        // One category for each army skill in the constructor's table, infantry and cavalry.
        Assert.Equal(2, tactics.GetTacticsCategoryList().Count);

        // An upgrade reply raises the skill's level; a running book job marks points as being made.
        TacticsSkillData changed = null;
        Action<TacticsSkillData> onChanged = data => changed = data;
        // The handler is removed again right after the update, so it cannot catch changes made in
        // other tests.
        DBManager.inst.DB_TacticsSkill.onDataChanged += onChanged;
        // A single update carries both the skill at level 2 and the tactics row with 3 books and
        // job 77.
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
        // Initialize must come before the job is decoded, and the finally block calls Dispose even
        // when an assertion fails.
        TacticsPayload.Instance.Initialize();
        try
        {
            // An array payload adds job 78 of class JOB_TACTICS; the object with removed true then
            // takes it out again, and the toast is expected to appear at that point.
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
        using (var session = new TestGame.Session())
        {
            Rebuild();
            // The army skill table is rebuilt empty, so the dialog opens with no skills to list
            // and only the points label is checked.
            ConfigManager.inst.DB_ArmySkill.Clear();
            ConfigManager.inst.DB_ArmySkill.BuildDB(new Hashtable());
            var dlg = UIManager.inst.OpenDlg("Tactics/TacticsMainDlg") as TacticsMainDlg;
            // Read by reflection on TacticsMainDlg itself, so the field has to be declared on that
            // class.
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
        using (var session = new TestGame.Session())
        {
            Rebuild();
            // The rows are keyed to 1001, the player of the session: skill 1 at level 1 and 6
            // books.
            DBManager.inst.UpdateDatas(Utils.Json2Object(
                "{\"tactics_skill\":{\"uid\":1001,\"skill_id\":1,\"level\":1},\"tactics\":{\"uid\":1001,\"current_book\":6}}", true), 0);
            var popup = UIManager.inst.OpenPopup("Tactics/TacticsSkillResetPopup") as TacticsSkillResetPopup;
            popup.OnResetClick();

            // "Tactics:resetSkill" answers with every level at 0: the popup closes and tells the points spent before (1 + 2).
            session.RunUntil(() => !UIManager.inst.IsPopupExist("Tactics/TacticsSkillResetPopup"));
            Assert.False(UIManager.inst.IsPopupExist("Tactics/TacticsSkillResetPopup"));
            Assert.Equal(0, TacticsPayload.Instance.GetSkillLevelById(1));
            // The reset returns the points spent before, 1 + 2 = 3, and the toast is checked for
            // that count.
            Assert.Equal(Utils.XLAT("toast_kings_secret_reset_complete", "0", 3L), UIManager.inst.toast.label.text);
        }
    }

    [Fact]
    public void UpgradingASkillSendsItAndShowsTheNextLevel()
    {
        using (var session = new TestGame.Session())
        {
            Rebuild();
            var dlg = UIManager.inst.OpenDlg("Tactics/TacticsUpgradeDlg", new TacticsUpgradeDlg.Parameter { skillId = 1 });
            // The button is touched only after this tick so that the upgrade request follows the
            // dialog's sync request.
            PlayerLoop.Tick(0.02f); // the dialog's sync request goes out first, at the end of its first frame
            TestGame.Touch(dlg.transform.Find("_buttonUpgrade").gameObject);

            // "Tactics:upgradeSkill" answers with skill 1 at level 2 and one book left.
            UILabel level = dlg.transform.Find("_tacticsSlot/_labelSkillLevel").GetComponent<UILabel>();
            // "2/3" is the new level over Rebuild's level_limit of 3.
            session.RunUntil(() => level.text.EndsWith(": 2/3"));
            Assert.EndsWith(": 2/3", level.text);
            Assert.Equal(1, TacticsPayload.Instance.GetTacticsPoint());
        }
    }

    [Fact]
    public void MakingABookSendsTheResearchAndClosesTheDialog()
    {
        using (var session = new TestGame.Session())
        {
            Rebuild();
            var dlg = UIManager.inst.OpenDlg("TacticsMakeBookDlg", new TacticsMakeBookDlg.Parameter());
            // Book 10 (army_skill_points.json) takes the war rally at level 1, 1000 food and wood and one item 9101: all there.
            TestGame.Touch(dlg.transform.Find("mBuildBtn").gameObject);

            // "Tactics:researchBook" answers with 10 books made: the dialog tells the book is started and closes.
            session.RunUntil(() => !UIManager.inst.IsDlgExist("TacticsMakeBookDlg"));
            Assert.False(UIManager.inst.IsDlgExist("TacticsMakeBookDlg"));
            // The tactics row for 1001 now reports the 10 books made in total.
            Assert.Equal(10L, DBManager.inst.DB_Tactics.Get(1001).total_book);
            Assert.Equal(Utils.XLAT("toast_kings_secret_start_learning"), UIManager.inst.toast.label.text);
        }
    }

    /// <summary>The skill tables of the test (login reloads nothing of them, but another test may have), after the login.</summary>
    private static void Rebuild()
    {
        // Only skill 1 is rebuilt; its first level asks for building 3 at level 1 under
        // Requirements and costs 1 point, and its second level costs 2.
        ConfigManager.inst.DB_ArmySkill.Clear();
        ConfigManager.inst.DB_ArmySkill.BuildDB(Utils.Json2Object(
            "{\"1\":{\"id\":\"skill_inf\",\"army_type\":\"infantry\",\"level_limit\":3}}", true));
        ConfigManager.inst.DB_ArmySkillLevel.Clear();
        ConfigManager.inst.DB_ArmySkillLevel.BuildDB(Utils.Json2Object(
            "{\"11\":{\"id\":\"skill_inf_1\",\"skill_id\":1,\"skill_level\":1,\"skill_point_consumption\":1,\"Requirements\":{\"buildings\":{\"3\":1}}}," +
            "\"12\":{\"id\":\"skill_inf_2\",\"skill_id\":1,\"skill_level\":2,\"skill_point_consumption\":2}}", true));
    }
}
