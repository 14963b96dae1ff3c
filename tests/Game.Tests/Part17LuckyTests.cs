using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using Xunit;

// Part 17, the fortune herald: the player's draws in a layer, what is left of its pool, and the
// wish history.
public class Part17LuckyTests
{
    [Fact]
    public void FortuneHerald_PoolCountsAndHistoryComeFromTheDrawRecord()
    {
        using (new Part11ActivitiesTests.CitySession())
        {
            DBManager.inst.DB_FortuneHerald.GroupId = "fortune_herald_1";
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"fortune_herald\":{\"layer_id\":11,\"amount\":7,\"reset_times\":0," +
                "\"record\":{\"101\":[300],\"102\":[100,200],\"1\":[400]}}}", true), 0);
            FortuneHeraldData data = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(11);

            long total;
            Assert.Equal(1, data.GetRemainCount(out total, FortuneHeraldManager.QualityType.sliver));
            Assert.Equal(2, total);
            Assert.Equal(6, data.GetRemainCount(out total, FortuneHeraldManager.QualityType.bronze));
            Assert.Equal(8, total);
            Assert.True(data.WinSpecialReward);
            Assert.Equal(12, DBManager.inst.DB_FortuneHerald.GetMaxLayerInfo().internalId);

            UIManager.inst.OpenPopup("FortuneHerald/FortuneHeraldWishHistoryPopup", new FortuneHeraldWishHistoryPopup.OpenParameter { fortuneHeraldData = data });
            FortuneHeraldWishHistoryPopup popup = UIManager.inst.GetPopup("FortuneHerald/FortuneHeraldWishHistoryPopup") as FortuneHeraldWishHistoryPopup;
            List<FortuneHeraldWishHistoryDataVO> rows = popup.GetHistoryDataVOList(data.recordDic, data.LayerInfo);
            // Newest first; the jackpot (record 1) is the layer's special reward.
            Assert.Equal(new long[] { 400, 300, 200, 100 }, rows.ConvertAll(r => r.timeStamp));
            Assert.True(rows[0].bigReward);
            Assert.Equal(5002, rows[0].internalId);
            Assert.Equal(5, rows[1].value);

            // A wish: the server's reward ids reach the listeners and the record grows.
            List<long> drawn = null;
            FortuneHeraldManager.Instance.OnResponseWish = (layer, times, rewards, reset) => drawn = rewards;
            FortuneHeraldManager.Instance.SendRequestWish(11, 1);
            Part11ActivitiesTests.RunUntil(() => drawn != null);
            FortuneHeraldManager.Instance.OnResponseWish = null;
            Assert.Equal(new long[] { 102 }, drawn);
            Assert.Equal(6, data.amount);
            Assert.Equal(5, data.GetRemainCount(out total, FortuneHeraldManager.QualityType.bronze));
        }
    }
}
