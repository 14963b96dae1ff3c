/*
 * Checks kingdom mobilization, kingdom revival, the kingdom war throne ranking, the kingdom buff
 * row and two report mails, mostly by feeding rows into DBManager and then reading the UI's
 * private fields. Tests that send requests run inside a TestGame.Session and use
 * ActivitiesTests.RunUntil to wait until the reply shows up in a label, a callback or a table. The
 * decode tests for quest cards and show data need no session. Tests that change process-wide state
 * (host uid, localization, event handlers) undo it in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DB;
using I2.Loc;
using IxneLix.BlackFriday;
using UI;
using UI.Kingdom;
using UnityEngine;
using Xunit;

// The kingdom: kingdom mobilization (quests, ranks, records), kingdom revival and the
// kingdom war's throne ranking, against the game-server stand-in serving data/server.json; and
// the kingdom buff rows (value, the king skill's war supply use, expiry).
public class KingdomTests
{
    /// <summary>
    /// Unlike the helper in the hero tests, only fields declared on the runtime type are searched,
    /// so a private field of a base class is not found and GetValue fails on null.
    /// </summary>
    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }

    private static void Feed(string json)
    {
        DBManager.inst.UpdateDatas(Utils.Json2Object(json, true), 0);
    }

    /// <summary>The player joins alliance 5 and the kingdom mobilization runs, as the server tells it.</summary>
    private static void FeedAllianceAndKingdomQuest()
    {
        // Times are set relative to server time so the activity has started 10 seconds ago and
        // runs for a day, whatever the clock reads.
        long now = NetServerTime.inst.ServerTimestamp;
        Feed("{\"user\":{\"uid\":1001,\"alliance_id\":5}," +
             "\"alliance\":{\"alliance_id\":5,\"name\":\"Abc Guild\",\"acronym\":\"ABC\",\"members\":[{\"uid\":1001,\"title\":4,\"join_time\":1000}]}," +
             "\"activity\":{\"kingdom_quest\":{\"start_time\":" + (now - 10) + ",\"end_time\":" + (now + 86400) + ",\"state\":1," +
             "\"action_end_time\":" + (now + 86400) + "}}}");
    }

    [Fact]
    public void KingdomMobilization_TheCalendarRowOpensTheQuestsWithTheServersScores()
    {
        using (new TestGame.Session())
        {
            FeedAllianceAndKingdomQuest();
            new KingdomQuestActivityUIData().DisplayActivityDetail();
            KMQuestMainDialog dlg = UIManager.inst.GetDlg<KMQuestMainDialog>("KingdomMobilization/KMQuestMainDialog");
            Assert.NotNull(dlg);

            UILabel kingdomRank = Field<UILabel>(dlg, "_labelKingdomRank");
            UILabel myScore = Field<UILabel>(dlg, "_labelMyScore");
            // The labels fill in only after the server's scores come back, so the test waits for
            // the kingdom rank text before asserting.
            ActivitiesTests.RunUntil(() => kingdomRank.text == Utils.XLAT("event_alliance_tourney_kingdom_rank", "0", "2"));
            Assert.Equal(Utils.XLAT("event_alliance_tourney_kingdom_rank", "0", "2"), kingdomRank.text);
            Assert.Equal(Utils.XLAT("event_my_points_variable", "0", "300"), myScore.text);
            // No release score yet: the top layer of the release bar is empty.
            Assert.Equal(0f, Field<MultiLayerSlider>(dlg, "_sliderPublishTimes").Value);
            // The board's two cards, one per star tab.
            Assert.Equal(2, DBManager.inst.DB_KingdomQuest.GetDataList(0).Count);
            Assert.Equal(101, DBManager.inst.DB_KingdomQuest.GetDataList(1)[0].QuestID);
            Assert.Equal(2, KMQuestManager.Instance.ShowData.RankDataList.Count);
        }
    }

    [Fact]
    public void KingdomMobilization_TheDialogCountsTheDailyQuestsAndTheBonusPopupListsTheAllianceLevels()
    {
        using (new TestGame.Session())
        {
            FeedAllianceAndKingdomQuest();
            new KingdomQuestActivityUIData().DisplayActivityDetail();
            KMQuestMainDialog dlg = UIManager.inst.GetDlg<KMQuestMainDialog>("KingdomMobilization/KMQuestMainDialog");
            UILabel remain = Field<UILabel>(dlg, "_labelRemainTimes");
            // Three of the game config's five a day left.
            string threeOfFive = Utils.XLAT("event_alliance_tourney_times_remaining", "0", "3", "1", "5");
            // The remaining count arrives with a reply, so the test waits for that text before
            // asserting.
            ActivitiesTests.RunUntil(() => remain.text == threeOfFive);
            Assert.Equal(threeOfFive, remain.text);

            dlg.OnButtonAllianceBonusInfoClicked();
            KMAllianceBonusItem[] rows = UIManager.inst.GetPopup("KingdomMobilization/KMAllianceBonusPopup").GetComponentsInChildren<KMAllianceBonusItem>(false);
            // Rows are taken in hierarchy order and only active ones are kept, so the three levels
            // have to appear as 1, 2 and 3.
            Assert.Equal(new[] { "1", "2", "3" }, Array.ConvertAll(rows, r => Field<UILabel>(r, "_labelBonusLevel").text));
            Assert.Equal("25%", Field<UILabel>(rows[1], "_labelBonusValue").text);
            // The alliance's level (1) has its own background.
            Assert.True(Field<GameObject>(rows[0], "_rootBgSelf").activeSelf);
            Assert.False(Field<GameObject>(rows[1], "_rootBgSelf").activeSelf);
        }
    }

    [Fact]
    public void KingdomMobilization_RankPopupListsTheGroupsKingdomsOnceAndMarksOurs()
    {
        using (new TestGame.Session())
        {
            var popup = (KMKingdomPersonRankPopup)UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomPersonRankPopup");
            // A function rather than an array, because the rows are replaced, and each call has to
            // see the current children.
            Func<KmRankElement[]> rows = () => popup.GetComponentsInChildren<KmRankElement>(false);
            ActivitiesTests.RunUntil(() => rows().Length > 0);
            // Asked again (as the tab does): the new rows take the old ones' place.
            KMQuestManager.Instance.KingdomRanks.Clear();
            KMQuestManager.Instance.RequestGetGroupKingdomRank();
            ActivitiesTests.RunUntil(() => KMQuestManager.Instance.KingdomRanks.Count > 0);
            // One frame lets the popup build its rows from the new ranks before they are read.
            PlayerLoop.Tick(0.02f);

            Assert.Equal(new[] { "Kingdom 2 #2", "Kingdom 1 #1" }, Array.ConvertAll(rows(), r => r.LbKingdomName.text));
            Assert.Equal("5400", rows()[1].LbScore.text);
            // The player's kingdom 1 ranks second.
            Assert.False(rows()[0].CurrentBg.gameObject.activeSelf);
            Assert.True(rows()[1].CurrentBg.gameObject.activeSelf);
        }
    }

    [Fact]
    public void KingdomMobilization_AcceptTakesTheQuestOfTheSlot()
    {
        using (new TestGame.Session())
        {
            // Null means no reply has come yet; true or false is what the server answered.
            bool? accepted = null;
            Action<bool> onAccept = ok => accepted = ok;
            KMQuestManager.Instance.OnRequestAccept += onAccept;
            try
            {
                KMQuestManager.Instance.RequestAccept(1, 101, 201);
                ActivitiesTests.RunUntil(() => accepted != null);
            }
            finally
            {
                // Removing the handler in finally keeps it from firing in later tests, even when
                // the wait times out.
                KMQuestManager.Instance.OnRequestAccept -= onAccept;
            }
            Assert.True(accepted);
            UserKingdomQuestData mine = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
            Assert.Equal(101, mine.QuestID);
            Assert.Equal(1, mine.AcceptedSlot);
            Assert.Equal(UserKingdomQuestData.QuestState.Doing, mine.State);
        }
    }

    [Fact]
    public void KingdomMobilization_RanksCarryNamesAndOnlyTheAllianceRankCountsQuests()
    {
        using (new TestGame.Session())
        {
            List<PersonRankData> ranks = null;
            Action<List<PersonRankData>> onRank = list => ranks = list;
            KMQuestManager.Instance.OnResponsePersonRankData += onRank;
            try
            {
                KMQuestManager.Instance.RequestGetAllianceUserRank();
                ActivitiesTests.RunUntil(() => ranks != null);
                Assert.Equal(2, ranks.Count);
                Assert.Equal(1001, ranks[0].id);
                Assert.Equal("(ABC)Lord1001", ranks[0].rankDataName.Name);
                Assert.Equal(5, ranks[0].accept);
                Assert.Equal(3, ranks[0].commit);

                // Reset so that the next wait ends on the second reply rather than on the first
                // list.
                ranks = null;
                KMQuestManager.Instance.RequestGetKingdomAllianceRank();
                ActivitiesTests.RunUntil(() => ranks != null);
                Assert.Equal(9, ranks[0].id);
                // -1 is the accept count in the kingdom's alliance ranking, where quests are not
                // counted.
                Assert.Equal(-1, ranks[0].accept);
            }
            finally
            {
                KMQuestManager.Instance.OnResponsePersonRankData -= onRank;
            }
        }
    }

    [Fact]
    public void KingdomMobilization_RecordPopupLoadsTheLogNewestFirst()
    {
        using (new TestGame.Session())
        {
            Popup popup = UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomRecordPopup");
            Assert.IsType<KMKingdomRecordPopup>(popup);
            // The log loads only after the popup's request is answered, so the wait is for both
            // entries.
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_KingdomQuestLog.GetDataList().Count == 2);
            List<KingdomQuestLogData> log = DBManager.inst.DB_KingdomQuestLog.GetDataList();
            Assert.Equal(2, log[0].logId);
            Assert.Equal(UserKingdomQuestData.QuestState.Commit, log[1].state);
            Assert.Equal("(ABC)Lord1001", log[1].rankDataName.Name);
        }
    }

    [Fact]
    public void KingdomRevival_LoadsTasksAndChestsAndClaimsATask()
    {
        using (new TestGame.Session())
        {
            // The revival activity started long ago and ends a day after the current server time,
            // so it is running.
            Feed("{\"activity\":{\"kingdom_revival\":{\"id\":1,\"tab_id\":1,\"start_time\":1,\"end_time\":" +
                 (NetServerTime.inst.ServerTimestamp + 86400) + "}}}");
            bool loaded = false;
            KRActivityManager.Instance.RequestGetData(() => loaded = true);
            ActivitiesTests.RunUntil(() => loaded);

            // The done task sorts first; with one task done the first chest can be claimed.
            List<ActivitySevenDayQuestMain> tasks = KRActivityManager.Instance.GetTaskList();
            Assert.Equal(1, tasks[0].internalId);
            Assert.Equal(KRTaskState.Done, KRActivityManager.Instance.GetTaskState(1));
            Assert.Equal(KRTaskState.Doing, KRActivityManager.Instance.GetTaskState(2));
            Assert.Equal(KRChestState.CanClaim, KRActivityManager.Instance.GetChestState(11));
            Assert.True(new KingdomRevolutionUIData().HadRedPoint());

            bool claimed = false;
            // Claiming task 1, the done task, moves it to Commit once the callback has run.
            KRActivityManager.Instance.RequestClaim(1, () => claimed = true);
            ActivitiesTests.RunUntil(() => claimed);
            Assert.Equal(KRTaskState.Commit, KRActivityManager.Instance.GetTaskState(1));
        }
    }

    [Fact]
    public void KingdomWar_RankPopupShowsWhoHoldsTheThrone()
    {
        using (new TestGame.Session())
        {
            WonderUtils.ShowWonderWarRankPopup(2);
            KingdomWarRankPopup popup = UIManager.inst.GetPopup("KingdomWar/KingdomWarRankPopup") as KingdomWarRankPopup;
            Assert.NotNull(popup);
            // The popup's rank data stays null until the reply comes back, which is why the test
            // polls that field.
            ActivitiesTests.RunUntil(() => Field<WonderUtils.WonderWarOccupyTimeRankData>(popup, "_rankData") != null);
            WonderUtils.WonderWarOccupyTimeRankData rank = Field<WonderUtils.WonderWarOccupyTimeRankData>(popup, "_rankData");
            Assert.True(rank.underWar);
            Assert.Equal("(XYZ)Xyz Guild", rank.curOccupyAllianceData.AllianceName);
            Assert.Equal("Lord1003", rank.occupyAllianceRankData[0].leaderName);
            Assert.False(rank.userSame);
        }
    }

    [Fact]
    public void QuestCardBecomesAcceptableAtItsPrepareTime()
    {
        KingdomQuestData card = new KingdomQuestData();
        // An unaccepted card with a prepare time reports that time as its EndTime until it becomes
        // acceptable.
        card.Decode(Utils.Json2Object("{\"slot\":3,\"quest_id\":101,\"state\":0,\"prepare_time\":100,\"end_time\":500}", true) as Hashtable);
        Assert.Equal(100, card.EndTime);
        // At 99 the prepare time has not been reached, so nothing changes and false comes back; at
        // 100 the state turns Acceptable and EndTime moves to end_time 500.
        Assert.False(KingdomQuestDataEx.UpdateState(card, 99));
        Assert.True(KingdomQuestDataEx.UpdateState(card, 100));
        Assert.Equal(KingdomQuestData.RefreshState.Acceptable, card.State);
        Assert.Equal(500, card.EndTime);
        // At 600 the card is already acceptable, so UpdateState reports no change.
        Assert.False(KingdomQuestDataEx.UpdateState(card, 600));
    }

    [Fact]
    public void ShowDataKeepsTheTopThreeAndEarlierRewardsWhenAKeyIsMissing()
    {
        KMShowData data = new KMShowData();
        // Four ranks are given and only the top three are kept; user_reward maps item 5001 to a
        // count of 2.
        data.Decode(Utils.Json2Object("{\"rank\":[{\"world_id\":1},{\"world_id\":2},{\"world_id\":3},{\"world_id\":4}]," +
                                      "\"user_reward\":{\"5001\":2}}", true) as Hashtable);
        Assert.Equal(3, data.RankDataList.Count);
        // This payload has only kingdom_score, so the ranks and rewards from before must survive
        // it.
        data.Decode(Utils.Json2Object("{\"kingdom_score\":7}", true) as Hashtable);
        Assert.Equal(3, data.RankDataList.Count);
        Assert.Equal(new KeyValuePair<long, long>(5001, 2), data.UserRewardList[0]);
        Assert.Equal(7, data.KingdomScore);
    }

    [Fact]
    public void KingdomBuffRow_ShowsTheBuffAndTheWarSuppliesUsedAndEnds()
    {
        // The user_benefit_param rows below are keyed to 1001, so the host must be that player.
        PlayerData.inst.hostPlayer.SetUid(1001);
        // A one-key English source gives the war supply label a known "Used {0}" format; the
        // source and the previous language are restored in finally.
        LanguageSource source = LanguageSource.FromCsv("Key,en\nthrone_king_skill_2_limit,Used {0}\n");
        LocalizationManager.AddSource(source);
        string language = LocalizationManager.CurrentLanguage;
        LocalizationManager.CurrentLanguage = "en";
        KingdomBuffSubItemRenderer row = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Kingdom/KingdomBuffSubItemRenderer") as GameObject).GetComponent<KingdomBuffSubItemRenderer>();
        try
        {
            // King skill 1 of type after_war_training links to kingdom buff 77, which grants
            // property 3001 at 0.15.
            ConfigManager.inst.DB_KingSkill.BuildDB(Utils.Json2Object("{\"1\":{\"id\":\"ks_1\",\"type\":\"after_war_training\",\"kingdom_buff_id\":77}}", true));
            ConfigManager.inst.DB_Properties.BuildDB(Utils.Json2Object("{\"3001\":{\"id\":\"troop_attack_percent\",\"name\":\"prop_attack\"}}", true));
            ConfigManager.inst.DB_KingdomBuff.BuildDB(Utils.Json2Object("{\"77\":{\"id\":\"kb_77\",\"benefit_id\":3001,\"benefit_value\":0.15,\"image\":\"kb\"}}", true));
            // 10 war supplies in all and 3 left, so 7 are used.
            Feed("{\"user_benefit_param\":{\"uid\":1001,\"kingdom_train_total\":10,\"kingdom_train_left\":3}}");
            int finished = 0;
            row.onKingdomBuffFinished = () => finished++;
            KingdomBuffPayload.KingdomBuffData buff = new KingdomBuffPayload.KingdomBuffData
            {
                buffType = KingdomBuffPayload.KingdomBuffType.KINGDOM,
                buffId = 77,
                benefitValue = 0.15,
                finishedTime = NetServerTime.inst.ServerTimestamp + 60,
            };

            row.SetData(buff);
            // benefit_value 0.15 is shown as a percentage with its sign.
            Assert.Equal("+15%", row.buffValue.text);
            Assert.True(row.buffValue.gameObject.activeSelf);
            // 10 war supplies, 3 left: 7 used.
            Assert.Equal("Used 7/10", row.buffExtInfo.text);
            Assert.Equal(0, finished);
            // The row is cleared before it is given data again.
            row.ClearData();

            // All used: the count turns red; past its end the row reports the buff finished.
            Feed("{\"user_benefit_param\":{\"uid\":1001,\"kingdom_train_left\":0}}");
            // A finish time one second in the past makes SetData report the buff as finished,
            // exactly once.
            buff.finishedTime = NetServerTime.inst.ServerTimestamp - 1;
            row.SetData(buff);
            Assert.Equal("Used [ff0000]10/10[-]", row.buffExtInfo.text);
            Assert.Equal(1, finished);
        }
        finally
        {
            row.ClearData();
            UnityEngine.Object.Destroy(row.gameObject);
            LocalizationManager.Sources.Remove(source);
            LocalizationManager.CurrentLanguage = language;
            TestGame.FreshConfig();
        }
    }

    private static BaseReportPopup.Parameter Mail(string record)
    {
        // Builds a mail entry from the JSON record and wraps it in the parameter that report
        // popups take.
        var mail = new AbstractMailEntry();
        mail.ApplyData((Hashtable)Utils.Json2Object(record, true));
        return new BaseReportPopup.Parameter { mail = mail };
    }

    [Fact]
    public void KMRewardsMail_ClaimingDisablesTheButtonOnTheServersReply()
    {
        using (new TestGame.Session())
        {
            var popup = (KMRewardsMailPopup)UIManager.inst.OpenPopup("Report/KMRewardsMailPopup", Mail(
                "{\"mail_id\":31,\"category\":2,\"body\":\"mail_kingdom_mobilization_reward\",\"attachment_status\":1,\"attachment\":{\"item\":{\"5001\":2}}}"));
            Assert.Equal(Utils.XLAT("mail_kingdom_mobilization_reward"), popup.content.text);
            UIButton claim = popup.btnCollection.GetComponent<UIButton>();
            // An AudioManager is added to the engine object only when the scene has none, so a
            // second one is never stacked on.
            if (UnityEngine.Object.FindObjectOfType<AudioManager>() == null)
                GameEngine.Instance.gameObject.AddComponent<AudioManager>();
            Assert.True(popup.btnCollection.activeSelf);
            Assert.True(claim.isEnabled);

            popup.OnClaimRewardClicked();
            // The button is disabled only when the claim reply comes back, so the test waits for
            // that.
            ActivitiesTests.RunUntil(() => !claim.isEnabled);
            Assert.False(claim.isEnabled);
        }
    }

    [Fact]
    public void KingdomWarAssignMail_ListsTheFourResourcesAssigned()
    {
        // No session is used here; TestGame.Reset sets up the state before the popup opens.
        TestGame.Reset();
        var popup = (KingdomWarAssignPopup)UIManager.inst.OpenPopup("Report/KingdomWarAssignPopup", Mail(
            "{\"mail_id\":32,\"type\":6,\"body\":\"mail_wonder_war_assign\",\"data\":{\"resource\":{\"food\":1200,\"ore\":5}}}"));
        var rows = ((IconListComponentData)Field<RewardItemComponent>(popup, "_ric").data).data;
        // Four rows come out although the mail names only food and ore; the first shows 1200 in
        // short thousands form.
        Assert.Equal(4, rows.Count);
        Assert.Equal("+" + Utils.FormatShortThousandsLong(1200), rows[0].contents[1]);
        Assert.Equal("+0", rows[1].contents[1]);
        Assert.Equal(Utils.XLAT("mail_wonder_war_assign"), Field<UILabel>(popup, "_content").text);
    }
}
