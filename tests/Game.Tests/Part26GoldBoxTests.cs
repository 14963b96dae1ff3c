using System;
using DB;
using UI;
using UnityEngine;
using Xunit;

// Part 26, the gold box: the HUD entrance opens the main dialog on the server's data, a draw sends
// goldBox:openBox and its reply updates the score.
public class Part26GoldBoxTests
{
    [Fact]
    public void GoldBox_HudOpensTheMainDialogAndADrawUpdatesTheScore()
    {
        using (new Part11ActivitiesTests.CitySession())
        {
            // The login's "op": "open" fetched the drop and score tables with goldBox:getConfig.
            Part11ActivitiesTests.RunUntil(() => ConfigManager.inst.DB_GoldenBoxDrop.InfoList != null && ConfigManager.inst.DB_GoldenBoxDrop.InfoList.Count == 2);
            GoldBoxActivityData activity = ActivityManager.Instance.goldBoxActivityData;
            Assert.True(activity.IsOpen());
            Assert.False(activity.isShow());
            PlayerPrefsEx.SetInt(activity.seasonId + "_GoldBoxFirstOpen", 1);

            GameObject hud = System.Linq.Enumerable.First(UIManager.inst.publicHUD.Entrances, go => go.name == "GoldBoxHUD");
            UICamera.Click(hud);
            Part11ActivitiesTests.RunUntil(() => UIManager.inst.GetDlg<GoldBoxMainDialog>("GoldBox/GoldBoxMainDialog") != null);
            GoldBoxMainView view = UIManager.inst.GetDlg<GoldBoxMainDialog>("GoldBox/GoldBoxMainDialog").mainView;
            Assert.Equal("40", view.scoreLabel.text);

            GoldBoxData data = DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
            GoldBoxManager.Instance.SendRequestOpenBox(ConfigManager.inst.DB_GoldenBoxMain.InfoList[0], GoldBoxManager.ONE_TIMES);
            Part11ActivitiesTests.RunUntil(() => data.score != 40);

            Assert.Equal(50, data.score);
            Assert.Equal(4, data.num);
            Assert.False(data.HaveFreeTime(1));
        }
    }

    [Fact]
    public void GoldBoxActivity_ShowPhaseIsBetweenTheDrawEndAndTheShowEnd()
    {
        var data = new GoldBoxActivityData();
        long now = NetServerTime.inst.ServerTimestamp;
        data.Decode(Utils.Hash("start_time", now - 100, "end_time", now - 10, "show_end_time", now + 100));
        Assert.True(data.isShow());
        Assert.Equal(now + 100, data.EndTime);
        data.Decode(Utils.Hash("start_time", now - 100, "end_time", now + 10, "show_end_time", now + 100));
        Assert.False(data.isShow());
    }
}
