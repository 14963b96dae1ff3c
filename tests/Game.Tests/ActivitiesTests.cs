/*
 * Tests the activities' data decoding and their dialogs. The data tests decode JSON straight into
 * shared singletons after fixing the clock with NetServerTime.SetServerTime, since every running
 * or ended state is judged against that time. The UI tests run inside a TestGame.Session, touch or
 * call controls, and poll with RunUntil for replies that arrive while the player loop ticks.
 * Private fields are read by reflection so the tests can check what a view built.
 */
using System;
using System.Collections;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

// The activities: the activity center HUD and its list, and the events' data that
// ActivityManager keeps (kingdom quest, kingdom war, VIP package).
public class ActivitiesTests
{
    /// <summary>
    /// Each pass ticks the player loop by 0.02 s and sleeps 5 ms, until done holds or the
    /// wall-clock limit passes. A timeout returns silently, so a caller must check the condition
    /// itself afterwards.
    /// </summary>
    internal static void RunUntil(Func<bool> done, double seconds = 20)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end)
        {
            PlayerLoop.Tick(0.02f);
            System.Threading.Thread.Sleep(5);
        }
    }

    [Fact]
    public void ActivityCenterHud_ListsTheRunningEventsAndOpensOne()
    {
        using (new TestGame.Session())
        {
            ActivityCenterHud hud = UIManager.inst.publicHUD.activityCenterHud;
            Assert.True(hud.Visible);

            // Touching the HUD is what opens the calendar; GetDlg then finds the dialog by its
            // path.
            TestGame.Touch(hud.gameObject);
            CalendarMainDlg dlg = UIManager.inst.GetDlg<CalendarMainDlg>("Activity/CalendarMainDlg");
            Assert.NotNull(dlg);
            // The login's activity data has the strength prove running: one row for it.
            CalendarActivityItem[] rows = dlg.grid.GetComponentsInChildren<CalendarActivityItem>(false);
            // Array.Find returns null when no row carries strength-prove data, and the next assert
            // reports that.
            CalendarActivityItem row = Array.Find(rows, r => r.Data is StrengthProveActivityUIData);
            Assert.NotNull(row);
            // A running event's state label shows the translated "id_event_opening" text.
            Assert.Equal(Utils.XLAT("id_event_opening"), row.stateLabel.text);

            TestGame.Touch(row.gameObject);
            Assert.True(UIManager.inst.IsDlgExist("StrengthProve/StrengthProveDlg"));
        }
    }

    [Fact]
    public void CmsShareHud_ShowsOnTheServersSharePushWhileTheSwitchIsOn()
    {
        using (var session = new TestGame.Session())
        {
            // the login's switch is_cms_share and the stand-in's "cms_share" push 12 s after the login
            CMSShareHUD hud = UIManager.inst.publicHUD.cmsShareHUD;
            // Hidden right after login; the session's own RunUntil then waits for the push to
            // arrive.
            Assert.False(hud.Visible);
            session.RunUntil(() => hud.Visible);
            Assert.True(hud.Visible);
        }
    }

    [Fact]
    public void CalendarLeavesOutEndedEvents()
    {
        // Every time check below compares against this fixed server time of 100000.
        NetServerTime.inst.SetServerTime(100000);
        ActivityManager.Instance.strengthProveData.Decode(Utils.Json2Object(
            "{\"id\":1,\"start_time\":100,\"end_time\":200,\"group_id\":1}", true) as Hashtable);
        // The event ended at 200, long before 100000, so the calendar leaves it out.
        Assert.DoesNotContain(CalendarMainDlg.GetActivityUIDatas(), d => d is StrengthProveActivityUIData);

        ActivityManager.Instance.strengthProveData.Decode(Utils.Json2Object(
            "{\"id\":1,\"start_time\":100100,\"end_time\":101000,\"group_id\":1}", true) as Hashtable);
        // A start of 100100 is after the time of 100000, so an event that has not started yet is
        // still listed.
        Assert.Contains(CalendarMainDlg.GetActivityUIDatas(), d => d is StrengthProveActivityUIData);
    }

    [Fact]
    public void KingdomQuestAndWarStates()
    {
        NetServerTime.inst.SetServerTime(100000);
        KingdomQuestActivityData quest = ActivityManager.Instance.kingdomQuestData;
        // The window runs from 99990 to 100100 and contains 100000, so the quest is running;
        // quest_state 3 decodes to QuestState.Done.
        quest.Decode(Utils.Json2Object("{\"start_time\":99990,\"end_time\":100100,\"state\":1,\"quest_state\":3}", true) as Hashtable);
        Assert.True(quest.IsRunning);
        Assert.Equal(UserKingdomQuestData.QuestState.Done, quest.QuestState);
        // Clear resets the shared quest data, which then reports not running.
        quest.Clear();
        Assert.False(quest.IsRunning);

        KingdomWarActivityData war = ActivityManager.Instance.kingdomWarData;
        war.Decode(Utils.Json2Object("{\"start_time\":99990,\"end_time\":100100,\"fight_end_time\":100050,\"kingdoms\":[{\"world_id\":2}]}", true) as Hashtable);
        Assert.Equal(2, war.Datas[0].worldId);
        Assert.True(ActivityManager.Instance.isWonderWarInProgress);
        Assert.True(war.IsFightingState);
        // fight_end_time 100050 minus the time 100000 gives 50 s left.
        Assert.Equal(50, war.FightOverLeftTime);
        // After the fighting stage the war goes on, but no kingdom can be invaded.
        NetServerTime.inst.SetServerTime(100060);
        Assert.True(war.IsInWar);
        Assert.False(war.IsFightingState);
        // Clears the shared war data so later tests start without it.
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
        // [5001,0,4] and [5002,0,1] give rewards 5001 and 5002 with counts 4 and 1.
        Assert.Equal(new long[] { 5001, 5002 }, data.ConfigList[0].RewardList);
        Assert.Equal(new long[] { 4, 1 }, data.ConfigList[0].CountList);
    }

    [Fact]
    public void MomentsMail_ConfirmingACountrySendsItAndLocksThePicker()
    {
        using (new TestGame.Session())
        {
            var mail = new AbstractMailEntry();
            // The empty entry between the commas of "US,,FR" yields no country row.
            mail.ApplyData((Hashtable)Utils.Json2Object("{\"mail_id\":41,\"body\":{\"campaign_id\":\"c1\",\"rewardGroupIds\":\"US,,FR\"}}", true));
            var popup = (MomentSelectCountryMailPopup)UIManager.inst.OpenPopup("Report/MomentSelectCountryMailPopup", new BaseReportPopup.Parameter { mail = mail });
            // Reads the popup's private _allCountryItem list by reflection.
            var rows = (System.Collections.Generic.List<MomentCountryItem>)typeof(MomentSelectCountryMailPopup)
                .GetField("_allCountryItem", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(popup);
            Assert.Equal(new[] { "US", "FR" }, rows.ConvertAll(r => r.CountryCode).ToArray());

            ((UIToggle)typeof(MomentCountryItem).GetField("_toggle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(rows[1])).value = true;
            popup.OnButtonConfirmSelectClicked();
            // Polled, because the mail body changes while the loop ticks rather than during the
            // click itself.
            RunUntil(() => "FR".Equals(mail.body["choosed"]));
            Assert.Equal("FR", mail.body["choosed"]);
        }
    }

    /// <summary>
    /// Finds only non-public instance fields declared on or visible to the runtime type. A private
    /// field of a base class is not found, and the null field then throws in GetValue.
    /// </summary>
    private static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
    }

    [Fact]
    public void ThreeYearSuperLogin_ShowsTheCalendarAndClaimingADaySendsTheRequest()
    {
        using (new TestGame.Session(autoOpen: true))
        {
            // The daily sign-in popup that the game opens after login holds back the calendar it opens next.
            RunUntil(() => SuperLoginPayload.Instance.CanClaimRewardToday(SuperLoginPayload.THREE_YEAR_GROUP) && UIManager.inst.IsPopupExist("Sign/SignPopup"));
            var popup = (ThreeYearSuperLoginPopup)UIManager.inst.OpenPopup("SuperLogin/SuperLoginThreeYearPopup");
            var cards = Field<System.Collections.Generic.List<ThreeYearSuperLoginItemSlot>>(popup, "_allItems");
            // 15 days: 14 cards and the hero slot for the last.
            Assert.Equal(14, cards.Count);
            // The list is zero-based: cards[2] is day 3 and cards[3] is day 4.
            ThreeYearSuperLoginItemSlot day3 = cards[2], day4 = cards[3];
            Assert.True(Field<GameObject>(day3, "_dailyCardClaimed").activeSelf);
            Assert.True(Field<GameObject>(day4, "_dailyCardActived").activeSelf);
            // Day 5 lies after the current day, so its card cannot be claimed yet.
            Assert.Equal(SuperLoginPayload.DailyRewardState.CANT_GET, cards[4].RewardState);

            day4.OnDailyCardPressed();
            // Pressing a claimable card puts the claim popup on top of the UI stack.
            var claim = Assert.IsType<ThreeYearSuperLoginRewardPopup>(UIManager.inst.GetTopController());
            Assert.True(Field<UIButton>(claim, "_receiveGiftButton").isEnabled);
            claim.OnClaimBtnPressed();
            // The state flips only after the claim's reply is handled on a later tick.
            RunUntil(() => day4.RewardState == SuperLoginPayload.DailyRewardState.HAS_GOT);
            Assert.Equal(SuperLoginPayload.DailyRewardState.HAS_GOT, day4.RewardState);
            Assert.True(Field<GameObject>(day4, "_dailyCardClaimed").activeSelf);
            Assert.Equal(4, ItemBag.Instance.GetItemCount(5001));
        }
    }

    [Fact]
    public void SuperLoginStates_ComeFromTheServerAndTheDayFromTheStart()
    {
        // Two whole days and 5 s after start_time 1000000; the asserts below read this as day 3.
        NetServerTime.inst.SetServerTime(1000000 + 2 * 86400 + 5);
        SuperLoginPayload.Instance.Decode(Utils.Json2Object("{\"super_log_in_anniversary_3\":{\"start_time\":1000000,\"end_time\":1000000" +
            "0,\"days\":{\"1\":\"has_got\",\"2\":\"expired\",\"15\":\"not_claimed\",\"3\":\"bogus\"}}}", true));
        Assert.Equal(3, SuperLoginPayload.Instance.Current3AnniDay);
        Assert.True(SuperLoginPayload.Instance.IsThreeYearSuperLoginOn);
        Assert.Equal(SuperLoginPayload.DailyRewardState.NOT_CLAIMED, SuperLoginPayload.Instance.GetRewardState(SuperLoginPayload.THREE_YEAR_GROUP, 15));
        // A state the client does not know, or a day the server left out, can't be got.
        Assert.Equal(SuperLoginPayload.DailyRewardState.CANT_GET, SuperLoginPayload.Instance.GetRewardState(SuperLoginPayload.THREE_YEAR_GROUP, 3));
        // Today is day 3, whose state is CANT_GET, so nothing can be claimed today.
        Assert.False(SuperLoginPayload.Instance.CanClaimRewardToday(SuperLoginPayload.THREE_YEAR_GROUP));

        // At exactly end_time 10000000 the event already counts as off.
        NetServerTime.inst.SetServerTime(10000000);
        Assert.False(SuperLoginPayload.Instance.IsThreeYearSuperLoginOn);
        NetServerTime.inst.SetServerTime(999999);
        // One second before start_time 1000000, the current day is 0.
        Assert.Equal(0, SuperLoginPayload.Instance.Current3AnniDay);
    }

    [Fact]
    public void TimeLimitedGoal_TheLoginFetchCountsReachedChestsAndAClaimSendsTheRequest()
    {
        using (new TestGame.Session())
        {
            // The login's fetch of the activity completes on a later tick, so the test waits for
            // it.
            RunUntil(() => TimeLimitedGoalPayload.Instance.CurrentActivity != null);
            Assert.True(TimeLimitedGoalPayload.Instance.IsRunning());
            Assert.Equal(350, TimeLimitedGoalPayload.Instance.MaxScore);
            Assert.Equal(350, TimeLimitedGoalPayload.Instance.CurrentScore);
            // Chests at 100, 300 and 600: two reached, none claimed.
            Assert.Equal(2, TimeLimitedGoalPayload.Instance.RedPoint);

            TimeLimitedGoalPayload.Instance.Claim(1);
            RunUntil(() => TimeLimitedGoalPayload.Instance.HasClaim(1));
            // Claiming chest 1 takes one reached, unclaimed chest away: the count goes from 2 to
            // 1.
            Assert.Equal(1, TimeLimitedGoalPayload.Instance.RedPoint);

            // A later list of the same length with another chest replaces the claimed ones.
            TimeLimitedGoalPayload.Instance.Decode(Utils.Json2Object("{\"id\":1,\"config_id\":1,\"claimed\":[2]}", true));
            Assert.False(TimeLimitedGoalPayload.Instance.HasClaim(1));
            Assert.True(TimeLimitedGoalPayload.Instance.HasClaim(2));
        }
    }

    [Fact]
    public void TimeLimitedGoalTiers_GroupByTypeNameAndFindTheHighestTarget()
    {
        NetServerTime.inst.SetServerTime(5000);
        // Each table is cleared before BuildDB so only the rows given here exist.
        ConfigManager.inst.DB_TimeLimitGoalGroup.Clear();
        ConfigManager.inst.DB_TimeLimitGoalGroup.BuildDB(Utils.Json2Object("{\"7\":{\"id\":\"7\",\"type\":\"other\"}}", true));
        ConfigManager.inst.DB_TimeLimitGoalScoreMain.Clear();
        // Row 81 belongs to group 8 and row 74 to the "right" tier, so neither is part of group
        // 7's current tier.
        ConfigManager.inst.DB_TimeLimitGoalScoreMain.BuildDB(Utils.Json2Object("{" +
            "\"71\":{\"id\":\"71\",\"group_id\":7,\"tier\":\"left\",\"type\":2,\"name\":\"armor\",\"score\":200}," +
            "\"72\":{\"id\":\"72\",\"group_id\":7,\"tier\":\"left\",\"type\":1,\"name\":\"helmet\",\"score\":300,\"priority\":2}," +
            "\"73\":{\"id\":\"73\",\"group_id\":7,\"tier\":\"left\",\"type\":1,\"name\":\"helmet\",\"score\":100,\"priority\":1}," +
            "\"74\":{\"id\":\"74\",\"group_id\":7,\"tier\":\"right\",\"type\":1,\"name\":\"helmet\",\"score\":50}," +
            "\"81\":{\"id\":\"81\",\"group_id\":8,\"tier\":\"left\",\"type\":3,\"name\":\"boots\",\"score\":900}}", true));
        // start 1000 through end 9000 contains the time 5000, so config 7 is the running activity.
        TimeLimitedGoalPayload.Instance.Decode(Utils.Json2Object(
            "{\"id\":1,\"config_id\":7,\"score\":600,\"start_time\":1000,\"end_time\":9000,\"details\":{\"72\":600}}", true));

        var tiers = TimeLimitedGoalPayload.Instance.GetTargetScoreData();
        // One entry per type name of group 7's current tier, by type.
        Assert.Equal(new[] { "helmet", "armor" }, tiers.ConvertAll(t => t.Title).ToArray());
        // The helmet rows of this tier have targets 100 and 300, so the highest is 300; row 74's
        // 50 sits in the other tier.
        Assert.Equal(300, tiers[0].GetMaxScore());
        // 73 comes before 72, which matches both their priority (1, 2) and their scores (100,
        // 300).
        Assert.Equal(new long[] { 73, 72 }, tiers[0].GetData().ConvertAll(d => d.DataId).ToArray());
        // Row 72 holds the highest helmet target, 300; row 73, with 100, does not.
        Assert.True(TimeLimitedGoalPayload.Instance.IsMaxScore(1, 72));
        Assert.False(TimeLimitedGoalPayload.Instance.IsMaxScore(1, 73));
        Assert.Single(TimeLimitedGoalPayload.Instance.GetPreTargetScoreData());
        // 600 bought against a 300 target: two of it.
        Assert.Equal(2, TimeLimitedGoalPayload.Instance.GetItemCount(72));
        // Dispose resets the shared payload so later tests do not see config 7.
        TimeLimitedGoalPayload.Instance.Dispose();
    }

    [Fact]
    public void CMS_APushLightsTheHudAndAnUnpaidCmsPurchaseIsReportedFailedToTheCms()
    {
        using (new TestGame.Session())
        {
            // Switches the info center on before the HUD is created.
            SwitchManager.Instance.Append(Utils.Hash("is_cms_info_center", 1));
            // Created from its prefab outside the public HUD; the finally block destroys it even
            // when an assert fails.
            CMSHUD hud = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Huds/CMSHUD") as GameObject).GetComponent<CMSHUD>();
            GameObject redPoint = (GameObject)typeof(CMSHUD).GetField("_redPoint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(hud);
            try
            {
                Assert.False(redPoint.activeSelf);
                // The server's "CMS" push: news for the info center.
                MessageHub.inst.GetPortByAction("CMS").Dispatch(new Hashtable());
                Assert.True(CMSManager.Instance.NotifyPushNews);
                Assert.True(redPoint.activeSelf);
                // Clicking the HUD clears the red point again.
                hud.OnButtonClick();
                Assert.False(redPoint.activeSelf);

                var sent = new System.Collections.Generic.List<string>();
                // Records each log line with this prefix; these lines show what the purchase
                // reports to the CMS page.
                Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("ixnelix: cms")) sent.Add(text); };
                Application.logMessageReceived += log;
                CMSManager.Instance.BuyProduct(Utils.Hash("windowId", "w1", "cmsProductId", "c1", "iapId", "package_speedup_1", "pay_id", "pay_4_99", "groupName", "group_speedup"));
                // One tick lets the purchase's failure be reported before the listener is removed.
                PlayerLoop.Tick(0.02f);
                // Unsubscribed before the asserts, so the lambda does not outlive the test.
                Application.logMessageReceived -= log;
                // The billing stand-in never pays: the CMS page is told the payment failed.
                Assert.Contains(sent, text => text.Contains("cmsPayFailed"));
            }
            finally
            {
                UnityEngine.Object.Destroy(hud.gameObject);
            }
        }
    }

    [Fact]
    public void BackFlow_AReturningPlayersDataOpensTheWelcomeBackPopupFirst()
    {
        // Row key 9 matches reward_group_id 9 in the login data below.
        ConfigManager.inst.DB_RewardsSpecial.BuildDB(Utils.Json2Object("{\"9\":{\"id\":\"back_flow_9\",\"Rewards\":{\"5001\":2}}}", true));
        // The login's preload names the player's return reward and a package group: the popups opened after login start with it.
        using (var session = new TestGame.Session(data => data["login"]["payload"]["back_flow"] = new JObject { ["reward_group_id"] = 9, ["limit_packages"] = JArray.Parse("[[101, 3600]]") }, autoOpen: true))
        {
            session.RunUntil(() => UIManager.inst.IsPopupExist("BackFlowLoginMainPopup"));
            var popup = (BackFlowLoginMainPopup)UIManager.inst.GetPopup("BackFlowLoginMainPopup");
            // The welcome text is the translated format string filled with the player's name.
            Assert.Equal(string.Format(Utils.XLAT("event_return_welcome_description"), PlayerData.inst.userData.userName), popup.mainView.label.text);
            // Two pages while the group's package is on sale: the reward, then the package.
            session.RunUntil(() => popup.mainView.rightBtn.activeSelf);
            // Touching the right arrow moves to the package page.
            TestGame.Touch(popup.mainView.rightBtn);
            Assert.True(popup.mainView.limitPackageInfo.gameObject.activeSelf);
            // The package bought out on that page: one page only, the return reward: no arrows, and the confirm button shows.
            IAPStorePackagePayload.Instance.Decode(Utils.Json2Object("[{\"id\":\"package_speedup_1\",\"group_id\":\"group_speedup\",\"start_time\":1700000000,\"end_time\":1999000000,\"quantity\":1,\"max_quantity\":1}]"));
            Assert.False(popup.mainView.rightBtn.activeSelf);
            Assert.True(popup.mainView.knowBtnObj.activeSelf);
            // No sign popup was opened while the welcome back popup stayed up.
            Assert.False(UIManager.inst.IsPopupExist("Sign/SignPopup"));
            // Dispose resets the shared manager for later tests.
            BackFlowManager.Instance.Dispose();
        }
    }
}
