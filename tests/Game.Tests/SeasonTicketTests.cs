/*
 * Tests the season ticket through TestGame.Session, which supplies the login's data. They drive
 * the UI by touching the HUD entrance and calling click handlers, then wait with RunUntil until
 * the server's replies show up in the DBManager tables or the UI. MyData reads the player's ticket
 * record for the current activity from the DB on every access. The last tests build
 * UserSeasonTicketData straight from JSON through Ticket and check the rules on their own: which
 * rewards can be claimed, the open-count rewards, and the exp rate.
 */
using System;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using Xunit;

// The season ticket: its HUD on the login's data, the main dialog with levels, rewards
// and challenges, claims, the activation popup, chest opening and the level-up popup.
public class SeasonTicketTests
{
    private static void RunUntil(Func<bool> done)
    {
        // Uses the same waiting loop as the activity tests.
        ActivitiesTests.RunUntil(done);
    }

    private static SeasonTicketMainDialog OpenFromHud()
    {
        // Finds the HUD entrance by its instantiated name; First throws if it is not there.
        GameObject hud = System.Linq.Enumerable.First(UIManager.inst.publicHUD.Entrances, go => go.name == "SeasonTicketHUD(Clone)");
        TestGame.Touch(hud);
        // The dialog is not there right after the touch, so this waits until UIManager can return
        // it.
        RunUntil(() => UIManager.inst.GetDlg<SeasonTicketMainDialog>("SeasonTicket/SeasonTicketMainDialog") != null);
        return UIManager.inst.GetDlg<SeasonTicketMainDialog>("SeasonTicket/SeasonTicketMainDialog");
    }

    private static UserSeasonTicketData MyData
    {
        // Looked up again on every read, so it returns the record as updated by the latest reply.
        get { return DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(SeasonTicketManager.Instance.SeasonTicketActivityInfo.id); }
    }

    [Fact]
    public void Hud_ShowsOnTheLoginsSeasonTicketAndOpensTheMainDialog()
    {
        using (new TestGame.Session())
        {
            SeasonTicketHUD hud = SeasonTicketManager.Instance.SeasonTicketHud;
            Assert.True(hud.Visible);
            Assert.Equal("1", hud.levelLabel.text);
            // A challenge of the login is done and not claimed yet.
            Assert.True(hud.redObj.activeSelf);

            SeasonTicketMainDialog dlg = OpenFromHud();
            Assert.NotNull(dlg);
            // The player never started this season: the start popup comes over the dialog.
            Assert.NotNull(UIManager.inst.GetPopup("SeasonTicket/SeasonTicketStartPopup"));
        }
    }

    [Fact]
    public void MainDialog_ShowsTheLevelTheRewardsAndTheChallenges()
    {
        using (new TestGame.Session())
        {
            SeasonTicketMainDialog dlg = OpenFromHud();
            SeasonTicketMainView view = dlg.mainView;
            Assert.Equal("1", view.lvlLabel.text);
            // exp 120 between the totals 100 and 250 of the level table
            Assert.StartsWith("20/150", view.expProgressLbl.text);
            // Exp 120 gives 120 - 100 = 20 into a level of 250 - 100 = 150, so the value is
            // 20/150, about 0.133.
            Assert.Equal(20f / 150, view.expProgress.value, 3);
            // The free reward of level 1 is there to claim.
            Assert.True(view.rewardTabRed.activeSelf);
            Assert.True(view.allClameObj.activeSelf);

            view.tab.SelectedIndex = 1;
            Assert.True(view.challengeView.gameObject.activeSelf);
            // One of the two daily challenges is done.
            Assert.EndsWith("(1/2)", view.challengeView.tabDailyLabel1.text);
            Assert.Equal("50", view.challengeView.unclaimedExpLabel.text);
        }
    }

    [Fact]
    public void StartPopup_StartsTheSeasonAndCloses()
    {
        using (new TestGame.Session())
        {
            OpenFromHud();
            SeasonTicketStartPopup popup = UIManager.inst.GetPopup("SeasonTicket/SeasonTicketStartPopup") as SeasonTicketStartPopup;
            popup.OnClickOpen();
            // Waits for status 1 from the server, then runs one more tick so the popup can close.
            RunUntil(() => MyData.status == 1);
            PlayerLoop.Tick(0.02f);
            Assert.Null(UIManager.inst.GetPopup("SeasonTicket/SeasonTicketStartPopup"));
        }
    }

    [Fact]
    public void ClaimingAReward_SendsTheClaimAndTheRewardShowsClaimed()
    {
        using (new TestGame.Session())
        {
            SeasonTicketMainDialog dlg = OpenFromHud();
            HonorPassMainInfo free1 = ConfigManager.inst.DB_HonorPassMain.GetData(1);
            Assert.False(MyData.HaveReward(1, 1));

            dlg.OnClickRewardItem(free1);
            RunUntil(() => MyData.HaveReward(1, 1));

            // The claim is expected to put one item 5001 in the bag.
            Assert.Equal(1, ItemBag.Instance.GetItemCount(5001));
            // Level 1 holds nothing else the free group may claim.
            Assert.False(dlg.mainView.rewardTabRed.activeSelf);
            Assert.False(SeasonTicketManager.Instance.HaveCanReward());
        }
    }

    [Fact]
    public void ClaimingAChallenge_SendsItsQuestAndTheLevelUpPopupShowsTheNewLevel()
    {
        using (new TestGame.Session())
        {
            SeasonTicketMainDialog dlg = OpenFromHud();
            dlg.mainView.tab.SelectedIndex = 1;
            SeasonTicketChallengeCategoryView category = dlg.mainView.challengeView.prefabPoolDaily.GetComponentInChildren<SeasonTicketChallengeCategoryView>();
            category.OnClickCatetory();
            // The finished challenge is the first one whose claim button is shown; First throws if
            // none is.
            SeasonTicketChallengeItem done = System.Linq.Enumerable.First(category.prefabPool.GetComponentsInChildren<SeasonTicketChallengeItem>(), r => r.getBtn.gameObject.activeSelf);

            done.OnClickGetBtn();
            RunUntil(() => UIManager.inst.GetPopup("SeasonTicket/SeasonTicketLevelUpPopup") != null);

            Assert.Equal(UserSeasonTicketQuestData.Statue.Reward, DBManager.inst.DB_UserSeasonTicketQuest.Get(1).status);
            // Claiming the challenge's exp takes the level from 1 to 2.
            Assert.Equal("2", dlg.mainView.lvlLabel.text);
            SeasonTicketLvlUpPopup popup = UIManager.inst.GetPopup("SeasonTicket/SeasonTicketLevelUpPopup") as SeasonTicketLvlUpPopup;
            // Below level 6 the popup lists the level's rewards of the groups the player holds.
            Assert.Equal("2", popup.mainView.m_rewardView.GameObject().transform.Find("Left/Label").GetComponent<UILabel>().text);
            Assert.False(popup.mainView.m_unlockView.GameObject().activeSelf);
        }
    }

    [Fact]
    public void ActivatePopup_OpensOnceForAnOpenSeasonAndLeadsToTheHud()
    {
        using (new TestGame.Session())
        {
            SeasonTicketManager manager = SeasonTicketManager.Instance;
            // Deletes the "{uid}_{activityId}_ActivatePopup" key so the popup counts as never
            // shown.
            PlayerPrefs.DeleteKey(string.Format("{0}_{1}_ActivatePopup", PlayerData.inst.uid, manager.SeasonTicketActivityInfo.id));
            // what the game checks before opening it after the login
            Assert.True(manager.IsOpen() && manager.IsStrongHoldLevel() && manager.HaveNotOpenActivatePopup());
            // The test expects true on the first call and false on the second, so the check itself
            // marks the popup as shown.
            Assert.False(manager.HaveNotOpenActivatePopup());

            UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketActivatePopup", null);
            SeasonTicketActivatePopup popup = UIManager.inst.GetPopup("SeasonTicket/SeasonTicketActivatePopup") as SeasonTicketActivatePopup;
            Assert.Equal("event_season_pass_top_up_description", popup.mainView.descLabel.text);
            Assert.True(popup.mainView.gotoBtn.gameObject.activeSelf);

            popup.OnClickGotoBtn();
            PlayerLoop.Tick(0.02f);
            // The goto button closes the popup by the next tick.
            Assert.Null(UIManager.inst.GetPopup("SeasonTicket/SeasonTicketActivatePopup"));
        }
    }

    [Fact]
    public void ChestOpenDialog_OpensTheChestWithTheKeyAndShowsWhatCameOut()
    {
        using (new TestGame.Session())
        {
            SeasonTicketComposeAndUseInfo result = null;
            Action<long, long, SeasonTicketComposeAndUseInfo> onResult = (id, count, info) => result = info;
            // Removed in finally, so the handler does not outlive the test.
            SeasonTicketManager.Instance.OnResponseGetSeasonTicketComposeAndUse += onResult;
            try
            {
                // Raises the event that shows the chest dialog directly, without going through the
                // UI.
                SeasonTicketEvent.Listen_OnShowOpenChestView();
                SeasonTicketChestOpenDlg dlg = UIManager.inst.GetDlg<SeasonTicketChestOpenDlg>("SeasonTicket/SeasonTicketChestOpenDlg");
                Assert.NotNull(dlg);
                // The season's chest, its key and the compose that opens one.
                ItemStaticInfoHashWrapper[] chests = SeasonTicketManager.Instance.GetChestAndKeyDataInBag();
                Assert.Single(chests);
                Assert.Equal(6002, chests[0].m_keyInfo.internalId);
                Assert.Equal(1, chests[0].m_keyCount);

                dlg.mainView.Tell_OnWishClicked(chests[0].m_composeId1, 1);
                RunUntil(() => result != null);

                Assert.Equal(2, result.MAllDropGroupInfo[0][0].amount_);
                Assert.Equal(0, ItemBag.Instance.GetItemCount(6002));
                // The open count goes from the login's 6 to 7.
                Assert.Equal(7, SeasonTicketManager.Instance.GetOpenChestCount());
            }
            finally
            {
                SeasonTicketManager.Instance.OnResponseGetSeasonTicketComposeAndUse -= onResult;
            }
        }
    }

    // ---- the rules the jobs rest on ----

    private static UserSeasonTicketData Ticket(string json)
    {
        // Decodes the same Hashtable form that Json2Object produces from the server's JSON.
        var data = new UserSeasonTicketData();
        data.Decode(Utils.Json2Object(json, true) as System.Collections.Hashtable);
        return data;
    }

    [Fact]
    public void ClaimableRewards_NeedTheLevelAnUnlockedGroupAndNoEarlierClaim()
    {
        // Two levels, each with a reward for group 1 and one for group 2.
        var levels = new Dictionary<long, List<HonorPassMainInfo>>
        {
            { 1, new List<HonorPassMainInfo> { Main(1, 1, 1), Main(4, 2, 1) } },
            { 2, new List<HonorPassMainInfo> { Main(2, 1, 2), Main(5, 2, 2) } },
        };
        SeasonTicketManager manager = SeasonTicketManager.Instance;
        // The free group holds level 1 claimed; level 2 is not reached and the honor group is locked.
        Assert.False(manager.HaveCanReward(levels, Ticket("{\"season_id\":1,\"season_group_id\":1,\"level\":1,\"rewards\":{\"1\":[1]}}")));
        // Buying the honor group unlocks its level 1 reward.
        Assert.True(manager.HaveCanReward(levels, Ticket("{\"season_id\":1,\"season_group_id\":2,\"level\":1,\"rewards\":{\"1\":[1]}}")));
        // Reaching level 2 makes the free level 2 reward claimable.
        Assert.True(manager.HaveCanReward(levels, Ticket("{\"season_id\":1,\"season_group_id\":1,\"level\":2,\"rewards\":{\"1\":[1]}}")));
        // A missing ticket never has anything to claim.
        Assert.False(manager.HaveCanReward(levels, null));
    }

    private static HonorPassMainInfo Main(long internalId, long group, long level)
    {
        return new HonorPassMainInfo { internalId = internalId, groupInternalId = group, level = level };
    }

    [Fact]
    public void OpenTimesRewards_AreReachedByTheOpenCountAndClaimedOnce()
    {
        using (new TestGame.Session())
        {
            // 6 chests opened: the reward at 5 is reached, the one at 20 is 14 away.
            UserSeasonTicketData data = MyData;
            Assert.Equal(UserSeasonTicketData.ENUM_OPEN_TIMES_REWARD_STATUS.E_REACH, data.GetOpenTimesRewardStatus(1));
            Assert.Equal(UserSeasonTicketData.ENUM_OPEN_TIMES_REWARD_STATUS.E_NO_REACH, data.GetOpenTimesRewardStatus(2));
            // An id with no open-times reward gives E_UNKOWN.
            Assert.Equal(UserSeasonTicketData.ENUM_OPEN_TIMES_REWARD_STATUS.E_UNKOWN, data.GetOpenTimesRewardStatus(99));
            Assert.Equal(14, data.GetDeltaNumToNearestUnClaimed());
            Assert.Equal(5001, data.GetCurRewardCanClaim().internalId);
            Assert.Equal(0.3f, data.GetClaimedOpenTimesRewardProgress(), 3);

            SeasonTicketManager.Instance.SendRequestClaimBonusTimes(1);
            // The claim is sent to the server, and the status changes only when the reply arrives.
            RunUntil(() => data.GetOpenTimesRewardStatus(1) == UserSeasonTicketData.ENUM_OPEN_TIMES_REWARD_STATUS.E_CLAIMED);
            Assert.Null(data.GetCurRewardCanClaim());
        }
    }

    [Fact]
    public void ExpRate_ComesFromTheHeldGroupAndScalesTheUnclaimedExp()
    {
        UserSeasonTicketData royal = Ticket("{\"season_id\":1,\"season_group_id\":3,\"origin_exp\":1000,\"unclaimed_exp\":50}");
        Assert.Equal(1.25, royal.GetCurSeasonGroupExpRate(), 6);
        // 50 unclaimed exp times the rate 1.25 is 62.5, and the test expects 62.
        Assert.Equal(62, royal.UnclaimedExp());
        // A ticket of group 3 also counts group 2 as unlocked; the free group 1 does not.
        Assert.True(royal.IsUnLock(2));
        UserSeasonTicketData free = Ticket("{\"season_id\":1,\"season_group_id\":1,\"origin_exp\":1000}");
        Assert.False(free.IsUnLock(2));
        // What buying the honor group adds at once: its 10% of the base exp.
        Assert.Equal(100, free.ImmediatelyGetExp(2));
    }
}
