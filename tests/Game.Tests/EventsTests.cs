/*
 * These tests cover the strength prove, VIP package, single rebate, grading rewards and festival
 * visit views. Most of them run inside a TestGame.Session, open a dialog through UIManager and
 * drive it by touches, button handlers or port requests. They wait on ActivitiesTests.RunUntil
 * until a reply changes manager or DB state, then check labels and buttons reached through the
 * private-field reader. The grading test instead resets the game, reads config from the
 * repository's data folder, and reloads the config in a finally block; the rebate times test only
 * decodes a tier and updates DB rows.
 */
using System;
using System.Collections;
using DB;
using UI;
using UnityEngine;
using Xunit;

// The events: strength prove.
public class EventsTests
{
    [Fact]
    public void StrengthProve_ShowsTheGroupAndClaimingAStageMarksItClaimed()
    {
        // The session is disposed when the using block ends, even if an assertion throws.
        using (new TestGame.Session())
        {
            UIManager.inst.OpenDlg("StrengthProve/StrengthProveDlg", null);
            StrengthProveDlg dlg = UIManager.inst.GetDlg<StrengthProveDlg>("StrengthProve/StrengthProveDlg");
            Assert.NotNull(dlg);
            // Group 1 of the login's activity data, stage 1 (1000) reached with 1500 and not claimed.
            Assert.Equal(1, StrengthProveManager.Instance.CurGroupId);
            Assert.Equal(1500, StrengthProveManager.Instance.CurProgressValue);
            Assert.True(StrengthProveManager.Instance.HasRewardAvailable());

            bool replied = false;
            // replied takes the reply's success flag, so only a successful reply ends the wait.
            MessageHub.inst.GetPortByAction("StrengthProve:receiveRewards").SendRequest(Utils.Hash("stage_index", 1), (ok, payload) => replied = ok, true);
            ActivitiesTests.RunUntil(() => replied);

            // After the claim, stage 1 reads as claimed and the current stage moves on to 2.
            Assert.True(StrengthProveManager.Instance.IsStageRewardClaim(1));
            Assert.Equal(2, StrengthProveManager.Instance.CurStage);
            // Stage 2 needs 5000: nothing left to claim.
            Assert.False(StrengthProveManager.Instance.HasRewardAvailable());
        }
    }

    [Fact]
    public void StrengthProve_ANotReachedOrClaimedStagesButtonTakesNoTouch()
    {
        using (new TestGame.Session())
        {
            UIManager.inst.OpenDlg("StrengthProve/StrengthProveDlg", null);
            StrengthProveDlg dlg = UIManager.inst.GetDlg<StrengthProveDlg>("StrengthProve/StrengthProveDlg");
            // The rows come from the dialog's template generator: slot 0 is stage 1 and slot 1 is
            // stage 2.
            TemplateAutoGenerator rows = Field<TemplateAutoGenerator>(dlg, "_autoGenerator");
            GameObject stage1 = Field<UIButton>(rows.GetSlotByIndex(0), "_buttonClaim").gameObject;
            GameObject stage2 = Field<UIButton>(rows.GetSlotByIndex(1), "_buttonClaim").gameObject;
            int replies = 0;
            // Every reply arriving on the port's event adds one, counting the claims actually
            // sent.
            System.Action<object> count = data => replies++;
            MessageHub.inst.GetPortByAction("StrengthProve:receiveRewards").AddEvent(count);

            // stage 2 needs 5000 of 1500; stage 1 is reached, then claimed
            TestGame.Touch(stage2);
            TestGame.Touch(stage1);
            // Only the touch on stage 1 should bring a reply.
            ActivitiesTests.RunUntil(() => replies == 1);
            Assert.True(StrengthProveManager.Instance.IsStageRewardClaim(1));
            // A second touch on the now claimed stage 1 is expected to send nothing.
            TestGame.Touch(stage1);
            // Waits for a second reply that should never come, then falls through.
            ActivitiesTests.RunUntil(() => replies > 1, 1);
            // The handler is removed before the assertion, so it doesn't stay on the shared port
            // if the assertion fails.
            MessageHub.inst.GetPortByAction("StrengthProve:receiveRewards").RemoveEvent(count);
            Assert.Equal(1, replies);
        }
    }

    [Fact]
    public void VIPPackage_ShowsThePurchasesLeftAndTheBillingStandInLeavesItUnbought()
    {
        using (new TestGame.Session())
        {
            // the login's VIP package (activity "vip_package": 3 a level), bought once
            long level = PlayerData.inst.hostPlayer.VIPLevel;
            // The row sits at the host's current VIP level, so the dialog reads it for that level.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"vip_package\":{\"activity_id\":7,\"level\":" + level + ",\"buy_times\":1}}", true), 0);
            Assert.Equal(1, VIPPackageManager.Instance.GetData(level).BuyTimes);

            TestGame.Touch(UIManager.inst.publicHUD.vipPackageHUD.gameObject);
            VIPPackageDialog dlg = UIManager.inst.GetDlg<VIPPackageDialog>("VIP/VIPPackageDialog");
            UILabel remain = Array.Find(dlg.GetComponentsInChildren<UILabel>(true), l => l.name == "_labelRemainTimes");
            // Three purchases a level, one already bought, leaves 3 - 1 = 2 in argument "0".
            Assert.Equal(Utils.XLAT("vip_level_bundle_purchase_attempt", "0", 2), remain.text);

            bool bought = false;
            VIPPackageManager.Instance.BuyPackage(ActivityManager.Instance.vipPackageData.ConfigList[0], () => bought = true);
            // Twenty ticks of 0.02 seconds give the purchase time to complete, and the callback is
            // still not expected to run.
            for (int i = 0; i < 20; i++)
                PlayerLoop.Tick(0.02f);
            Assert.False(bought);
        }
    }

    /// <summary>
    /// When the argument is left out, CallerFilePath fills here with this source file's path; from
    /// tests/Game.Tests the two ".." steps reach the repository root, and the result is its "data"
    /// folder.
    /// </summary>
    private static string RepoData([System.Runtime.CompilerServices.CallerFilePath] string here = "")
    {
        return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), "..", "..", "data"));
    }

    /// <summary>
    /// Only non-public instance fields are searched, and a name that isn't found leads to a
    /// NullReferenceException.
    /// </summary>
    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
    }

    [Fact]
    public void SingleRebate_HudOpensTheTiersAndAClaimSpendsTheClaimableTimes()
    {
        using (new TestGame.Session())
        {
            // IapSingleRebate:checkActivity of the login: open, tier 1 (3 times) and tier 2 (once).
            ActivitiesTests.RunUntil(() => SingleRebateManager.Instance.IsActivityOpen);
            // Unity appends "(Clone)" to instantiated objects, and First throws if no entrance has
            // that name.
            GameObject entrance = System.Linq.Enumerable.First(UIManager.inst.publicHUD.Entrances, go => go.name == "SingleRebateHUD(Clone)");
            SingleRebateHUD hud = entrance.GetComponent<SingleRebateHUD>();
            ActivitiesTests.RunUntil(() => hud.Visible, 3);
            Assert.True(hud.Visible);
            GameObject prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/SingleRebate/SingleRebateDlg") as GameObject;
            // The template is set on the loaded prefab before the touch opens the dialog, so the
            // dialog built from it has its slot template.
            StoreTests.SetTemplate(prefab.GetComponent<SingleRebateDlg>(), "_itemPrefab", "SingleRebateSlot");

            TestGame.Touch(hud.rootNode);
            SingleRebateDlg dlg = UIManager.inst.GetDlg<SingleRebateDlg>("SingleRebate/SingleRebateDlg");
            // getUserData: tier 1 received once, one claim waiting.
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_IapSingleRebate.Get() != null);
            SingleRebateSlot tier1 = (SingleRebateSlot)Field<TemplateAutoGenerator>(dlg, "_autoGenerator").GetSlotByIndex(0);
            // Slot 0 holds the tier with internal id 1.
            Assert.Equal(1, ((SingleRebateManager.ActivityConfigData)tier1.Data).InternalId);
            // Tier 1 grants 3 times and 1 was received, giving 3 - 1 = 2 in argument "0" and the
            // total 3 in argument "1".
            Assert.Equal(Utils.XLAT("event_top_up_remaining", "0", 2, "1", 3), Field<UILabel>(tier1, "_labelLeftTimes").text);
            // A claim is waiting, so the claim button is shown.
            Assert.True(Field<UIButton>(tier1, "_buttonClaim").gameObject.activeSelf);
            Assert.EndsWith("4.99", ((SingleRebateManager.ActivityConfigData)tier1.Data).CurFormattedPrice);

            tier1.OnClaimClick();
            // Waits until the server's reply leaves tier 1 with no claims waiting.
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_IapSingleRebate.Get().GetCanClaimTimesById(1) == 0);
            // One time left to earn by paying: the store button instead of the claim.
            Assert.Equal(Utils.XLAT("event_top_up_remaining", "0", 1, "1", 3), Field<UILabel>(tier1, "_labelLeftTimes").text);
            Assert.False(Field<UIButton>(tier1, "_buttonClaim").gameObject.activeSelf);
            Assert.True(Field<UIButton>(tier1, "_buttonGoto").gameObject.activeSelf);
        }
    }

    [Fact]
    public void SingleRebate_TimesLeftAreTheTierTimesLessTheReceivedOnesAndNeverBelowZero()
    {
        var tier = new SingleRebateManager.ActivityConfigData();
        // Tier 9 grants 3 times and its rewards map yields two reward rows.
        tier.Decode(9, Utils.Json2Object("{\"times\":3,\"rewards\":{\"5001\":2,\"5002\":1}}", true) as Hashtable);
        Assert.Equal(2, tier.RewardList.Count);
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"iap_single_rebate\":{\"uid\":1001,\"received\":{\"9\":1},\"can_claim\":{\"9\":2}}}", true), 0);
        // Times left are the tier's 3 less the 1 received: 2.
        Assert.Equal(2, tier.LeftTimes);
        // The claimable count comes straight from can_claim for tier 9.
        Assert.Equal(2, tier.CurCanClaimTimes);
        DBManager.inst.UpdateDatas(Utils.Json2Object("{\"iap_single_rebate\":{\"uid\":1001,\"received\":{\"9\":5},\"can_claim\":{}}}", true), 0);
        // Receiving 5 of 3 would give 3 - 5 = -2, which is clamped to 0; the empty can_claim gives
        // 0 as well.
        Assert.Equal(0, tier.LeftTimes);
        Assert.Equal(0, tier.CurCanClaimTimes);
    }

    [Fact]
    public void GradingRewards_ShowsTheFirstGradeAndASelectedGradesRewardsAndProduction()
    {
        TestGame.Reset();
        // Data is read from the repository's data folder after the reset, and the finally block
        // reloads the config.
        Resources.DataFolder = RepoData();
        try
        {
            // Bronze starts at 0 cups with one daily and one season reward and food rate 10;
            // silver starts at 1200 with two daily rewards, one season reward and food rate 20.
            ConfigManager.inst.DB_MagicEnergyLadder.BuildDB(Utils.Json2Object(
                "{\"1\":{\"id\":\"bronze\",\"rank\":1,\"name\":\"grade_bronze\",\"min_score\":0,\"food_recover_rate\":10,\"DailyRewards\":{\"5001\":2},\"SeasonRewards\":{\"5002\":1}}," +
                "\"2\":{\"id\":\"silver\",\"rank\":2,\"name\":\"grade_silver\",\"min_score\":1200,\"food_recover_rate\":20,\"DailyRewards\":{\"5001\":4,\"5002\":1},\"SeasonRewards\":{\"5002\":2}}}", true));
            // The prefab's templates: a grade item and a reward icon (with its drag area).
            GradingRewardsDlg prefab = (AssetManager.Instance.Load("Prefab/UI/Dialogs/MagicLadder/GradingRewardsDlg") as GameObject).GetComponent<GradingRewardsDlg>();
            // The templates are set on the loaded prefab before the dialog opens, so the instance
            // is built with them.
            prefab._gradingTemplate = AssetManager.Instance.Load("Prefab/UI/Common/GradingItemRender") as GameObject;
            GameObject icon = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Common/Icon") as GameObject);
            new GameObject("drag").AddComponent<UIDragScrollView>().transform.parent = icon.transform;
            prefab._rewardsTab._template = icon;

            UIManager.inst.OpenDlg("MagicLadder/GradingRewardsDlg");
            GradingRewardsDlg dlg = UIManager.inst.GetDlg<GradingRewardsDlg>("MagicLadder/GradingRewardsDlg");
            // No ladder record: the first grade, its daily and season rewards.
            Assert.Equal(">=0", dlg._cupCount.text);
            // Bronze shows 1 daily + 1 season reward = 2 icons.
            Assert.Equal(2, Field<System.Collections.Generic.List<Icon>>(dlg._rewardsTab, "_icons").Count);

            var renders = Field<System.Collections.Generic.List<GradingItemRender>>(dlg, "_renders");
            GradingItemRender silver = renders.Find(r => r.Data.magicLadderInfo.rank == 2);
            // Selecting silver switches the cup threshold to its min_score of 1200.
            silver.OnClick();
            Assert.True(silver.Selected);
            Assert.Equal(">=1200", dlg._cupCount.text);
            // Silver shows 2 daily + 1 season rewards = 3 icons.
            Assert.Equal(3, Field<System.Collections.Generic.List<Icon>>(dlg._rewardsTab, "_icons").Count);

            // Tab 1 hides the rewards tab and shows production, where silver's food rate of 20
            // fills argument "0" and the others are "0".
            dlg._uiButtonBar.SelectedIndex = 1;
            Assert.False(dlg._rewardsTab.gameObject.activeSelf);
            Assert.Equal(Utils.XLAT("event_magic_tower_production_resource", "0", 20, "1", "0", "2", "0"), dlg._productivityTab._foodLabel.text);
            UIManager.inst.CloseDlg();
        }
        finally
        {
            TestGame.FreshConfig();
        }
    }

    [Fact]
    public void FestivalVisit_TheGoldBoxNpcShowsItsVisitsLeftSpiritCostAndRewards()
    {
        using (new TestGame.Session())
        {
            try
            {
                // The NPC (festival_visit 1, of the gold box's drop row 1): 3 visits a day for 10 spirit; 2 tokens and one more reward.
                ConfigManager.inst.DB_FestivalVisit.BuildDB(Utils.Json2Object("{\"1\":{\"id\":\"visit_gold\",\"daily_times\":3,\"cost_energy\":10," +
                    "\"special_item_group\":1,\"special_item_reward_value\":2,\"reward_display_image_1\":\"icon_a\",\"reward_display_name_1\":\"name_a\"}}", true));
                // The tile at x 10, y 20 is a visit NPC whose resource_id 1 points at
                // festival_visit row 1, and the dialog below is opened on that coordinate.
                PVPMapData.MapData.UpdateTiles(Utils.Json2Object("[{\"k\":1,\"x\":10,\"y\":20,\"type\":\"EventVisitNPC\",\"resource_id\":1}]", true));
                // Visited once today; the hero has 5 spirit.
                DBManager.inst.UpdateDatas(Utils.Json2Object("{\"hero\":{\"uid\":" + PlayerData.inst.cityId + ",\"spirit\":5}," +
                    "\"stats\":[{\"name\":\"visit_npc_daily_times@id=1\",\"count\":1,\"mtime\":" + NetServerTime.inst.ServerTimestamp + "}]}", true), 0);
                FestivalVisitDlg prefab = (AssetManager.Instance.Load("Prefab/UI/Dialogs/FestivalVisitDlg") as GameObject).GetComponent<FestivalVisitDlg>();
                // The reward pool's prefab is set on the loaded dialog prefab before opening, so
                // the instance spawns reward items from it.
                prefab.rewardPrefabPool.game_Prefab = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Common/ItemStaticInfoComponent") as GameObject);

                UIManager.inst.OpenDlg("FestivalVisitDlg", new FestivalVisitDlg.Parameter { coordinate = new Coordinate(1, 10, 20) }, true, true, true);
                FestivalVisitDlg dlg = UIManager.inst.GetDlg<FestivalVisitDlg>("FestivalVisitDlg");
                Assert.True(dlg.spiritObj.activeSelf);
                // Three visits a day with one used today leaves 3 - 1 = 2.
                Assert.Equal("2", dlg.leftCount.text);
                Assert.Equal("10", dlg.itemCost.text);
                // The hero holds 5 spirit against a cost of 10, so the cost turns red and the
                // attack button is off.
                Assert.Equal(Color.red, dlg.itemCost.color);
                Assert.False(dlg.attackBt.isEnabled);
                var rewards = new System.Collections.Generic.List<ItemStaticInfoComponent>();
                // GetAllSpawnList fills the list passed by ref with the pool's spawned items.
                dlg.rewardPrefabPool.GetAllSpawnList(ref rewards);
                // The last active reward item shows the row's reward_display_name_1.
                Assert.Equal("name_a", System.Linq.Enumerable.Last(rewards, r => r.gameObject.activeSelf).nameLabel.text);
            }
            finally
            {
                // The festival table rebuilt here would otherwise persist, so the config is
                // reloaded after the session.
                TestGame.FreshConfig();
            }
        }
    }
}
