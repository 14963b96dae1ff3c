using System;
using System.Collections;
using DB;
using UI;
using UnityEngine;
using Xunit;

// Part 28, the events: strength prove.
public class Part28EventsTests
{
    [Fact]
    public void StrengthProve_ShowsTheGroupAndClaimingAStageMarksItClaimed()
    {
        using (new Part11ActivitiesTests.CitySession())
        {
            UIManager.inst.OpenDlg("StrengthProve/StrengthProveDlg", null);
            StrengthProveDlg dlg = UIManager.inst.GetDlg<StrengthProveDlg>("StrengthProve/StrengthProveDlg");
            Assert.NotNull(dlg);
            // Group 1 of the login's activity data, stage 1 (1000) reached with 1500 and not claimed.
            Assert.Equal(1, StrengthProveManager.Instance.CurGroupId);
            Assert.Equal(1500, StrengthProveManager.Instance.CurProgressValue);
            Assert.True(StrengthProveManager.Instance.HasRewardAvailable());

            bool replied = false;
            MessageHub.inst.GetPortByAction("StrengthProve:receiveRewards").SendRequest(Utils.Hash("stage_index", 1), (ok, payload) => replied = ok, true);
            Part11ActivitiesTests.RunUntil(() => replied);

            Assert.True(StrengthProveManager.Instance.IsStageRewardClaim(1));
            Assert.Equal(2, StrengthProveManager.Instance.CurStage);
            // Stage 2 needs 5000: nothing left to claim.
            Assert.False(StrengthProveManager.Instance.HasRewardAvailable());
        }
    }

    [Fact]
    public void VIPPackage_ShowsThePurchasesLeftAndTheBillingStandInLeavesItUnbought()
    {
        using (new Part11ActivitiesTests.CitySession())
        {
            long level = PlayerData.inst.hostPlayer.VIPLevel;
            ActivityManager.Instance.vipPackageData.Decode(Utils.Json2Object("{\"activityId\":7,\"start_time\":1,\"end_time\":2000000000," +
                "\"levelConfigs\":[{\"level\":" + level + ",\"payId\":\"vip_pack\",\"limit\":3,\"rewards\":[[5001,0,4]]}]}", true) as Hashtable);
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"vip_package\":{\"activity_id\":7,\"level\":" + level + ",\"buy_times\":1}}", true), 0);
            Assert.Equal(1, VIPPackageManager.Instance.GetData(level).BuyTimes);

            UIManager.inst.OpenDlg("VIP/VIPPackageDialog");
            VIPPackageDialog dlg = UIManager.inst.GetDlg<VIPPackageDialog>("VIP/VIPPackageDialog");
            UILabel remain = Array.Find(dlg.GetComponentsInChildren<UILabel>(true), l => l.name == "_labelRemainTimes");
            Assert.Equal(Utils.XLAT("vip_level_bundle_purchase_attempt", "0", 2), remain.text);

            bool bought = false;
            VIPPackageManager.Instance.BuyPackage(ActivityManager.Instance.vipPackageData.ConfigList[0], () => bought = true);
            for (int i = 0; i < 20; i++)
                PlayerLoop.Tick(0.02f);
            Assert.False(bought);
        }
    }
}
