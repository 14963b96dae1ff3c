using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using Xunit;

// The tutorial and its record, the tiny assistant's guides, the go-to manager.
public class TasksTutorialTests : IDisposable
{
    public TasksTutorialTests()
    {
        // The frames these tests run also tick the HUDs that earlier tests left, which read the engine as in the game.
        TestGame.Reset();
        // A disabled engine in mode None, so screens that read GameEngine.Instance find one
        // without a login starting.
        TestGame.IdleEngine();
        PlayerData.inst.hostPlayer.SetUid(1301);
        // Gives the DB a user 1301 to match the host player's uid set just before.
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"user\":[{\"uid\":1301,\"name\":\"Lord1301\"}]}", true), 0);
    }

    public void Dispose()
    {
        // Stops in the reverse order of what the tests start, then puts back an empty record and
        // no tutorial data before the final Reset.
        TutorialManager.Instance.Terminate();
        TinyAssistantProxy.Instance.Stop();
        LinkerHub.Instance.DisposeHintAnyway();
        NewTutorial.Instance.SetTutorialProgress(new NewTutorialRecord());
        NewTutorial.Instance.DataSource = null;
        JobManager.Instance.Clear();
        TestGame.Reset();
    }

    private static void UseTutorials(string json)
    {
        // The tests build their own tutorial tables from JSON in place of the game's configured
        // ones.
        NewTutorial.Instance.DataSource = NewTutorialDataSource.Decode(Utils.Json2Object(json, true) as Hashtable);
    }

    /// <summary>
    /// Looks only at direct children and returns the first whose name starts with "LinkerHint", or
    /// null when the target has no hint.
    /// </summary>
    private static Transform HintUnder(GameObject target)
    {
        foreach (Transform child in target.transform)
        {
            if (child.name.StartsWith("LinkerHint"))
                return child;
        }
        return null;
    }

    [Fact]
    public void TutorialResumesAtTheRecordedStepAndRecordsASkippedStepAsFinished()
    {
        // Two steps that both point at a target that never exists, so neither step can ever show.
        UseTutorials("{\"pipeline\":{\"Tutorial_test\":[\"Tutorial_test.1\",\"Tutorial_test.2\"]}," +
            "\"steps\":{\"Tutorial_test.1\":{\"mode\":\"CLICK\",\"parent\":\"NoSuchTarget\"}," +
            "\"Tutorial_test.2\":{\"mode\":\"CLICK\",\"parent\":\"NoSuchTarget\"}}}");
        NewTutorialRecord record = NewTutorial.Instance.GetNewRecord();
        // The record says the pipeline is at step 2, so step 1 is expected to be passed over on
        // resume.
        record.currentProcess["Tutorial_test"] = "Tutorial_test.2";
        NewTutorial.Instance.SetTutorialProgress(record);
        int finished = 0;
        Action onFinished = () => finished++;
        // The event name is used as it stands.
        TutorialManager.Instance.onTutotialFinished += onFinished;
        try
        {
            // Checks the record and starts any pipeline it shows as begun.
            CitadelSystem.inst.CheckTutorial();

            Assert.True(TutorialManager.Instance.IsRunning);
            Assert.Equal("Tutorial_test.2", TutorialManager.Instance.CurrentStep.name);

            // The step's target never shows: after 7 seconds the step is skipped for good.
            for (int i = 0; i < 9; i++)
                PlayerLoop.Tick(1f);
        }
        finally
        {
            // Removed in a finally so a failed assertion leaves no handler on the shared manager.
            TutorialManager.Instance.onTutotialFinished -= onFinished;
        }

        // Nine one-second ticks pass the seven-second limit, so the step is skipped, the pipeline
        // ends once and its record becomes "finished".
        Assert.False(TutorialManager.Instance.IsRunning);
        Assert.Equal(1, finished);
        Assert.Equal("finished", NewTutorial.Instance.GetRecordPoint("Tutorial_test"));
        // A finished pipeline must not start again on the next check.
        CitadelSystem.inst.CheckTutorial();
        Assert.False(TutorialManager.Instance.IsRunning);
    }

    [Fact]
    public void TutorialNotBegunOrFinishedDoesNotStartByItself()
    {
        UseTutorials("{\"pipeline\":{\"Tutorial_a\":[\"Tutorial_a.1\"],\"Tutorial_b\":[\"Tutorial_b.1\"]}," +
            "\"steps\":{\"Tutorial_a.1\":{\"mode\":\"CLICK\",\"parent\":\"x\"},\"Tutorial_b.1\":{\"mode\":\"CLICK\",\"parent\":\"x\"}}}");
        // Tutorial_b is recorded as finished; Tutorial_a has no record at all.
        NewTutorialRecord record = NewTutorial.Instance.GetNewRecord();
        record.currentProcess["Tutorial_b"] = "finished";
        NewTutorial.Instance.SetTutorialProgress(record);

        // Neither a pipeline with no record nor a finished one is resumed by the check.
        CitadelSystem.inst.CheckTutorial();
        Assert.False(TutorialManager.Instance.IsRunning);

        // An explicit start is refused for the finished pipeline but works for the one never
        // begun.
        NewTutorial.Instance.StartPipeline("Tutorial_b");
        Assert.False(TutorialManager.Instance.IsRunning);
        NewTutorial.Instance.StartPipeline("Tutorial_a");
        Assert.Equal("Tutorial_a.1", TutorialManager.Instance.CurrentStep.name);
    }

    [Fact]
    public void AssistantGuidePointsAtTheHudButtonThenLetsTheNpcSpeak()
    {
        // The HUD's own buttons are all the guide needs (not its feature entrances).
        UIManager.inst.publicHUD.gameObject.SetActive(true);
        GameObject questBtn = UIManager.inst.publicHUD.mQuestBtn.gameObject;

        // The tasks run in list order: the HUD quest guide first, then the NPC line.
        TinyAssistantProxy.Instance.Start(new List<TinyAssistantData>
        {
            new TinyAssistantData { Type = TinyAssistantProxy.AssistantType.HUD_QUEST },
            new TinyAssistantData { Type = TinyAssistantProxy.AssistantType.NPC_DIALOG, Param1 = "npc_line_1" },
        });

        Assert.NotNull(HintUnder(questBtn));
        Assert.IsType<TinyAssistantHUDTask>(TinyAssistantProxy.Instance.CurrentTask);

        // Touching the guided button ends the HUD task and moves the assistant to the NPC dialog
        // task.
        TestGame.Touch(questBtn);
        PlayerLoop.Tick(0.02f);

        Assert.Null(HintUnder(questBtn));
        NpcDialogPopup npc = UIManager.inst.GetPopup("GroupQuest/NpcDialogPopup") as NpcDialogPopup;
        Assert.NotNull(npc);
        Assert.Equal("npc_line_1", npc.content.text);

        // A touch on the dialog closes it, and with no task left the assistant stops.
        TestGame.Touch(npc.gameObject);

        Assert.False(UIManager.inst.IsPopupExist("GroupQuest/NpcDialogPopup"));
        Assert.False(TinyAssistantProxy.Instance.IsRunning);
    }

    [Fact]
    public void GoToPointsTheHintAtTheNamedObject()
    {
        // The hint is looked up by object name, so a bare GameObject named by the constant is
        // enough as a target.
        GameObject target = new GameObject(GoToManager.Generic.AllianceBtn);
        try
        {
            GoToManager.Instance.GoToGeneric(GoToManager.Generic.AllianceBtn);

            Assert.NotNull(HintUnder(target));
        }
        finally
        {
            UnityEngine.Object.Destroy(target);
        }
    }

    [Fact]
    public void TavernCardShowsTheDailyChestReadyToOpenAndHidesWhenNothingWaits()
    {
        // 30 points reach the 20-point chest, which is unopened, so the daily reward row shows;
        // the 60-point chest is not reached.
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"daily_actives\":{\"points\":30,\"chests\":[{\"points\":20,\"opened\":0},{\"points\":60,\"opened\":0}]}}", true), 0);
        GameObject go = new GameObject("Tavern");
        DailyTaskTavern tavern = go.AddComponent<DailyTaskTavern>();
        tavern.m_dailyRewardObj = new GameObject("daily");
        tavern.m_ProphetObj = new GameObject("prophet");
        tavern.m_CrystalBallObj = new GameObject("crystal");
        tavern.m_ShooterObj = new GameObject("shooter");
        tavern.m_uitable = new GameObject("table").AddComponent<UITable>();

        tavern.Init();

        Assert.True(tavern.m_dailyRewardObj.activeSelf);
        Assert.False(tavern.m_ProphetObj.activeSelf);
        Assert.False(tavern.m_ShooterObj.activeSelf);
        Assert.True(go.activeSelf);

        // With the 20-point chest opened and 30 of 60 points, no chest waits, so the reward row
        // and the whole card hide.
        DBManager.inst.UpdateDatas(Utils.Json2Object(
            "{\"daily_actives\":{\"points\":30,\"chests\":[{\"points\":20,\"opened\":1},{\"points\":60,\"opened\":0}]}}", true), 0);
        tavern.Init();

        Assert.False(tavern.m_dailyRewardObj.activeSelf);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void BuildQueueAndMarchesCountAsIdleUntilTheirJobsRun()
    {
        // One march slot, so a single march job fills it.
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":{\"uid\":1301,\"city_id\":2301},\"city\":{\"city_id\":2301,\"uid\":1301,\"march_slot\":1}}", true), 0);
        // Job times are set against the game's server clock, so both jobs are running now and end
        // 600 seconds later.
        long now = NetServerTime.inst.ServerTimestamp;
        Assert.True(DailyTaskManager.Instance.IsBuildingQueueIdle);
        Assert.True(DailyTaskManager.Instance.IsMarchIdle());

        JobManager.Instance.Decode(Utils.Json2Object(
            "[{\"job_id\":1,\"class\":\"JOB_BUILDING_CONSTRUCTION\",\"start_time\":" + now + ",\"end_time\":" + (now + 600) +
            ",\"data\":{\"queue\":\"paid\",\"building_id\":3}}," +
            "{\"job_id\":2,\"class\":\"JOB_PVP_GATHERING\",\"start_time\":" + now + ",\"end_time\":" + (now + 600) + "}]", true));

        // A build in the hired queue leaves the normal one free; one march fills the one slot.
        Assert.True(DailyTaskManager.Instance.IsBuildingQueueIdle);
        Assert.False(BuildQueueManager.Instance.IsNormalQueueFull());
        Assert.False(DailyTaskManager.Instance.IsMarchIdle());

        // A job in the "free" queue takes the normal queue, which is then full and no longer idle.
        JobManager.Instance.Decode(Utils.Json2Object(
            "{\"job_id\":3,\"class\":\"JOB_BUILDING_DECONSTRUCTION\",\"start_time\":" + now + ",\"end_time\":" + (now + 600) +
            ",\"data\":{\"queue\":\"free\",\"building_id\":4}}", true));

        Assert.False(DailyTaskManager.Instance.IsBuildingQueueIdle);
        Assert.True(BuildQueueManager.Instance.IsNormalQueueFull());
    }

    /// <summary>
    /// Reads a private instance field by name through reflection; a wrong name makes GetField
    /// return null and the call throw.
    /// </summary>
    private static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
    }

    [Fact]
    public void TutorialHelper_TheHudOpensThePopupWithTheServerProgressAndAnEntryGoesToItsPanel()
    {
        // A full login whose player has seen today's login popups, so only the screens this test
        // opens are up.
        using (new TestGame.Session())
        {
            // No place kept from an earlier opening.
            TutorialHelperPayload.Instance.CacheHelperPopupCacheData(new TutorialHelperPayload.TutorialHelperPopupCacheData());
            TutorialHelperHUD hud = UIManager.inst.publicHUD.tutorialHelperHUD;
            // No group quest left: the entrance shows.
            Assert.True(Field<GameObject>(hud, "_root").activeSelf);
            // The click is expected to open the popup as the top controller.
            hud.OnHelperButtonClick();
            var popup = Assert.IsType<TutorialHelperPopup>(UIManager.inst.GetTopController());
            // The tabs fill in once the server's progress is in.
            ActivitiesTests.RunUntil(() => Field<TutorialHelperTabView>(popup, "_topTabView").TypeInfo != null);
            // Opening the popup is expected to clear the entrance's red point.
            Assert.False(TutorialHelperPayload.Instance.IsEntranceRedPointShow);

            // First tab, first group: its one-entry sort shows the entry, the two-entry sort only its row.
            TutorialHelperContentSubSlot[] slots = popup.GetComponentsInChildren<TutorialHelperContentSubSlot>(false);
            Assert.Single(slots);
            Assert.Equal("([fe3f3f]2[-]/5)", Field<UILabel>(slots[0], "_progress").text);
            // Finds the sort's row by its localized label text and touches it to expand it.
            UILabel queues = Array.Find(popup.GetComponentsInChildren<UILabel>(false), l => l.text == Utils.XLAT("tutorial_helper_sort_queues"));
            TestGame.Touch(queues.gameObject);
            Assert.Equal(3, popup.GetComponentsInChildren<TutorialHelperContentSubSlot>(false).Length);

            // Uses the slot found before the expand; its go-to opens the search popup and closes
            // the helper.
            slots[0].OnGotoClick();
            Assert.True(UIManager.inst.IsPopupExist("QuickSearchPopup"));
            Assert.False(UIManager.inst.IsPopupExist("Tutorial/TutorialHelperPopup"));
        }
    }

    [Fact]
    public void TutorialHelper_ClosedBeforeTheServerProgressIsInClosesCleanly()
    {
        using (new TestGame.Session())
        {
            // Opened and closed within the same frame, so the close happens before any server
            // reply arrives.
            UIManager.inst.publicHUD.tutorialHelperHUD.OnHelperButtonClick();
            var popup = Assert.IsType<TutorialHelperPopup>(UIManager.inst.GetTopController());
            // Closed at once, before the server's progress has filled the tabs.
            popup.OnCloseClick();
            Assert.False(UIManager.inst.IsPopupExist("Tutorial/TutorialHelperPopup"));
        }
    }

    [Fact]
    public void TutorialHelperEntranceHidesWhileAGroupQuestRunsAndThePopupPlaceIsKept()
    {
        // Quest 31 belongs to group 3 and is still open, which hides the entrance; quest 32 has no
        // group.
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"quest\":[{\"quest_id\":31,\"group_id\":3,\"status\":0},{\"quest_id\":32,\"status\":0}]}", true), 0);
        Assert.False(TutorialHelperPayload.Instance.IsEntranceShow);
        // Once quest 31's status becomes 1, no group quest is open and the entrance shows again.
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"quest\":[{\"quest_id\":31,\"status\":1}]}", true), 0);
        Assert.True(TutorialHelperPayload.Instance.IsEntranceShow);

        // Stores all five fields and reads them back through the ref copy unchanged.
        TutorialHelperPayload.Instance.CacheHelperPopupCacheData(new TutorialHelperPayload.TutorialHelperPopupCacheData(3, 12, 40, -215.5f, "2,5"));
        var cache = new TutorialHelperPayload.TutorialHelperPopupCacheData();
        TutorialHelperPayload.Instance.GetHelperPopupCacheData(ref cache);
        // The ids come back as long and the scroll position as float, so the expected array uses
        // those types.
        Assert.Equal(new object[] { 3L, 12L, 40L, -215.5f, "2,5" }, new object[] { cache.typeId, cache.groupId, cache.sortId, cache.midScrollViewPositionY, cache.expandedSortStr });
        // A '|' in the stored text spoils the five fields: all defaults.
        TutorialHelperPayload.Instance.CacheHelperPopupCacheData(new TutorialHelperPayload.TutorialHelperPopupCacheData(3, 12, 40, 0f, "2|5"));
        TutorialHelperPayload.Instance.GetHelperPopupCacheData(ref cache);
        // After the spoiled entry the read gives default values, so typeId is back to 0.
        Assert.Equal(0, cache.typeId);
    }

    [Fact]
    public void AutoOpen_AfterLoginOpensTheSignInThenTheCalendarTheLoginDataAsksFor()
    {
        using (new TestGame.Session(autoOpen: true))
        {
            // Waits until the login's calendar data is in before looking for popups.
            ActivitiesTests.RunUntil(() => SuperLoginPayload.Instance.CanClaimRewardToday(SuperLoginPayload.THREE_YEAR_GROUP));
            // The game runs the checks on entering the city. Not signed in today: the sign-in popup comes first, and nothing else while it is open.
            ActivitiesTests.RunUntil(() => UIManager.inst.IsPopupExist("Sign/SignPopup"));
            Assert.True(UIManager.inst.IsPopupExist("Sign/SignPopup"));
            // Five frames with the sign-in popup open; the calendar must not open over it.
            for (int i = 0; i < 5; i++)
                PlayerLoop.Tick(0.02f);
            Assert.False(UIManager.inst.IsPopupExist("SuperLogin/SuperLoginThreeYearPopup"));

            // Closing the sign-in lets the next check open the calendar.
            UIManager.inst.CloseAllPopup();
            // Then the checks that may each open one: the three-year calendar has a day to claim.
            ActivitiesTests.RunUntil(() => UIManager.inst.IsPopupExist("SuperLogin/SuperLoginThreeYearPopup"));
            Assert.True(UIManager.inst.IsPopupExist("SuperLogin/SuperLoginThreeYearPopup"));
            UIManager.inst.CloseAllPopup();
        }
    }

    [Fact]
    public void DailyTaskPopup_OpensFromTheHudButtonShowsTheWaitingTimerChestAndTheTavernGoesToTheJackpot()
    {
        using (new TestGame.Session())
        {
            // Touch retries until the screen takes touches, since the HUD may still be blocked.
            TestGame.Touch(UIManager.inst.publicHUD.dailyTaskBtn.gameObject);
            var popup = Assert.IsType<DailyTaskPopup>(UIManager.inst.GetTopController());
            // The timer chest's next time has passed: the gift row shows it.
            Assert.True(popup.popupView.giftTask.m_giftObj.activeSelf);
            Assert.True(popup.popupView.giftTask.gameObject.activeSelf);
            // The login's jackpot coins show the tavern's crystal ball, which leaves for the jackpot.
            TestGame.Touch(popup.transform.Find("popupView/tavern/m_CrystalBallObj/crystalBallBtn").gameObject);
            Assert.False(UIManager.inst.IsPopupExist("DailyTaskPopup"));
            Assert.NotNull(UIManager.inst.GetDlg<JackpotDlg>("Jackpot/JackpotDlg"));
        }
    }

    [Fact]
    public void DailyTaskPopup_TheMarchRowShowsTheLoginsGatheringJobFromItsMarch()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        using (new TestGame.Session(data =>
        {
            // Edits the session's login data: one march slot and a gathering job on march 3001
            // running for an hour.
            data["login"]["data"]["city"]["march_slot"] = 1;
            data["login"]["data"]["job"] = Newtonsoft.Json.Linq.JArray.Parse("[{\"job_id\":9001,\"class\":\"JOB_PVP_GATHERING\",\"start_time\":" + now +
                ",\"end_time\":" + (now + 3600) + ",\"data\":{\"march_id\":3001}}]");
        }))
        {
            TestGame.Touch(UIManager.inst.publicHUD.dailyTaskBtn.gameObject);
            var popup = Assert.IsType<DailyTaskPopup>(UIManager.inst.GetTopController());
            // The row of the one march slot.
            DailyTaskMarchItem row = popup.popupView.marchTask.marchItems[0];

            Assert.Equal(MarchStateEnum.GATHER, row.CurState);
            Assert.Equal(Utils.XLAT("tutorial_daily_deed_gathering"), row.m_stateText.text);
            // The march (the login's march 3001) gathers on a level 3 farm.
            Assert.Equal(I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_farm_title", new Dictionary<string, string> { { "num", "3" } }, true), row.m_descText2.text);
        }
    }
}

// The go-to manager from the start: a go-to from the world map goes back to the city behind
// the clouds, and they lift once the city is there.
public class GoToFromTheMapTests
{
    [Fact]
    public void GoToFromTheMapEndsInTheCityWithTheCloudsLifted()
    {
        // A full login that ends in the city.
        using (var game = new TestGame.Session())
        {
            // The kingdom button switches to the world map before the go-to is asked.
            TestGame.Touch(UIManager.inst.publicHUD.mKingdomBtn.gameObject);
            Assert.Equal(GameEngine.GameMode.PVPMode, GameEngine.Instance.CurrentGameMode);

            // A go-to to the tavern from the map must first take the game back to the city.
            GoToManager.Instance.GoToGeneric(GoToManager.Generic.tavern);
            // Waits for both the city mode and the clouds of the switch to be gone, since the
            // clouds lift after the city is shown.
            game.RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode && !UIManager.inst.Cloud.HadCloud);

            Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
            Assert.False(UIManager.inst.Cloud.HadCloud);
            // The clouds' object is also switched off, not just marked as gone.
            Assert.False(UIManager.inst.Cloud.gameObject.activeSelf);
        }
    }
}
