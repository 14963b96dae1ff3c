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
}
