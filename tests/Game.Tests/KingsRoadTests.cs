/*
 * Tests of the King's Road activity, each run inside a TestGame.Session. A test first loads a
 * kings_road record through DBManager.UpdateDatas. Its offset_register_time is set relative to the
 * server clock, and that offset decides which phase of the activity is current. The tests then
 * read KingsRoadMgr's quest and chest lists, drive the main dialog, and wait on a server reply
 * before checking the counts the reply changed.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using Xunit;

// King's Road: quests, exchange, rewards.
public class KingsRoadTests
{
    [Fact]
    public void KingsRoad_ShowsTheQuestsAndClaimingOneCommitsIt()
    {
        // The using block disposes the session when the test ends, including when an assertion
        // throws.
        using (new TestGame.Session())
        {
            // The login's data: group 2, quest 21 done (3/3), quest 22 doing (1/5), started today.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"kings_road\": {\"uid\": 1001, \"offset_register_time\": "
                + (NetServerTime.inst.ServerTimestamp - 3600) + "}}", true), 0);
            UIManager.inst.OpenDlg("KingsRoad/KingsRoadMainDlg");
            KingsRoadMainDlg dlg = UIManager.inst.GetDlg<KingsRoadMainDlg>("KingsRoad/KingsRoadMainDlg");
            Assert.NotNull(dlg);
            // The quest count and the red point come from the loaded record alone, before any
            // dialog interaction; the red point is expected while quest 21 is done but unclaimed.
            Assert.Equal(2, KingsRoadMgr.Instance.GetTotalQuestCnt());
            List<KingsRoad_SomDayQuestItem> tab = KingsRoadMgr.Instance.GetQuestList_DayIdx_MissonTabIdx(0, 0);
            Assert.Equal(new long[] { 21, 22 }, tab.ConvertAll(q => q.questNetData.Questid).ToArray());
            Assert.True(KingsRoadMgr.Instance.IsShowRedPoint_Activity());

            // The done quest's row shows its claim button; claiming sends kingsRoad:questReceiveReward.
            KingsRoadMainDlgQuestViewItem row = System.Array.Find(dlg.GetComponentsInChildren<KingsRoadMainDlgQuestViewItem>(false),
                r => ((KingsRoadMainDlgQuestViewItemData)r.data).element.questNetData.Questid == 21);
            Assert.NotNull(row);
            row.OnAwardBtnClick();
            // The wait ends on any change away from DONE, so the next assertion checks that the
            // state became COMMIT and not some other state.
            ActivitiesTests.RunUntil(() => DBManager.inst.DB_KingsRoadQuest.Get(21).State != KingsRoadQuestData.EQuestState.QUEST_STATE_DONE);

            Assert.Equal(KingsRoadQuestData.EQuestState.QUEST_STATE_COMMIT, DBManager.inst.DB_KingsRoadQuest.Get(21).State);
            Assert.Equal(1, KingsRoadMgr.Instance.GetRewardQuestCnt());
            // With the only done quest committed, nothing is left to claim, so the red point must
            // go off.
            Assert.False(KingsRoadMgr.Instance.IsShowRedPoint_Activity());
        }
    }

    [Fact]
    public void KingsRoadExchange_TheChestCountsItsExchangeFromTheReply()
    {
        using (new TestGame.Session())
        {
            // Past the mission end (7 days) and before the award end (8 days): the exchange phase.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"kings_road\": {\"uid\": 1001, \"offset_register_time\": "
                + (NetServerTime.inst.ServerTimestamp - 7 * 86400 - 3600) + "}}", true), 0);
            KingsRoad_ChestItem chest = KingsRoadMgr.Instance.GetChestList().Find(c => c.mainData.internalId == 21);
            Assert.Equal(0, chest.exchangeCnt);
            // The offset puts registration at 7 × 86400 + 3600 = 608400 seconds before now, which
            // is one hour past the seven days.
            Assert.True(NetServerTime.inst.ServerTimestamp > KingsRoadMgr.Instance.GetMissionEndTime());

            bool replied = false;
            // The request is sent directly, without a button. The callback sets replied only when
            // ok is true, so a failed reply leaves the wait unsatisfied.
            RequestManager.inst.SendRequest("kingsRoad:questExchangeReward", Utils.Hash("chest_id", 21L), (ok, payload) => replied = ok);
            ActivitiesTests.RunUntil(() => replied);

            // The chest list is fetched again, so the count is read from the data the reply
            // updated rather than from the earlier chest object.
            Assert.Equal(1, KingsRoadMgr.Instance.GetChestList().Find(c => c.mainData.internalId == 21).exchangeCnt);

            // The main dialog's exchange button opens the exchange popup (prefab KingsRoadExchangePopup).
            UIManager.inst.OpenDlg("KingsRoad/KingsRoadMainDlg");
            TestGame.Touch(UIManager.inst.GetDlg<KingsRoadMainDlg>("KingsRoad/KingsRoadMainDlg").transform.Find("exchangeBtn").gameObject);
            // One tick lets the touch be handled before the popup is looked up.
            PlayerLoop.Tick(0.1f);
            Assert.IsType<KingsRoadExchangePopDlg>(UIManager.inst.GetPopup("KingsRoad/KingsRoadExchangePopup"));
        }
    }
}
