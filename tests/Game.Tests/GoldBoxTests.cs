/*
 * Tests of the gold box event inside a running game session. One test drives the HUD entrance, the
 * main dialog and the draw requests end to end. A second checks the activity data's show-phase
 * timing on its own. A third checks the get-more popup's list of ways to earn and its two buy
 * buttons. The session tests wait with RunUntil for each reply instead of a fixed number of ticks,
 * so every assertion after a RunUntil reads state the reply has already updated.
 */
using System;
using DB;
using UI;
using UnityEngine;
using Xunit;

// The gold box: the HUD entrance opens the main dialog on the server's data, a draw sends
// goldBox:openBox and its reply updates the score.
public class GoldBoxTests
{
    [Fact]
    public void GoldBox_HudOpensTheMainDialogAndADrawUpdatesTheScore()
    {
        using (new TestGame.Session())
        {
            // The login's "op": "open" fetched the drop and score tables with goldBox:getConfig.
            ActivitiesTests.RunUntil(() => ConfigManager.inst.DB_GoldenBoxDrop.InfoList != null && ConfigManager.inst.DB_GoldenBoxDrop.InfoList.Count == 3);
            GoldBoxActivityData activity = ActivityManager.Instance.goldBoxActivityData;
            Assert.True(activity.IsOpen());
            // The second test shows isShow is true once end_time has passed and false before it,
            // and here the draw phase is still running.
            Assert.False(activity.isShow());
            // The key is built from the season id, so the flag is set for this season only, before
            // the HUD is touched.
            PlayerPrefsEx.SetInt(activity.seasonId + "_GoldBoxFirstOpen", 1);

            // Entrances are matched by the name of the instantiated object, which Unity suffixes
            // with "(Clone)". First throws if no entrance matches, which fails the test at this
            // line.
            GameObject hud = System.Linq.Enumerable.First(UIManager.inst.publicHUD.Entrances, go => go.name == "GoldBoxHUD(Clone)");
            TestGame.Touch(hud);
            ActivitiesTests.RunUntil(() => UIManager.inst.GetDlg<GoldBoxMainDialog>("GoldBox/GoldBoxMainDialog") != null);
            GoldBoxMainView view = UIManager.inst.GetDlg<GoldBoxMainDialog>("GoldBox/GoldBoxMainDialog").mainView;
            // Before any draw the label shows 40, the value the draw below is judged against.
            Assert.Equal("40", view.scoreLabel.text);

            // RunUntil polls this same object, so the test counts on the reply updating it in
            // place rather than replacing it.
            GoldBoxData data = DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
            // A single draw on the first main config row. The wait ends on any change from 40, not
            // on 50 exactly, and the exact values are asserted after it.
            GoldBoxManager.Instance.SendRequestOpenBox(ConfigManager.inst.DB_GoldenBoxMain.InfoList[0], GoldBoxManager.ONE_TIMES);
            ActivitiesTests.RunUntil(() => data.score != 40);

            // One draw takes the score from 40 to 50 and the reply sets num to 4, and
            // HaveFreeTime(1) then reports false.
            Assert.Equal(50, data.score);
            Assert.Equal(4, data.num);
            Assert.False(data.HaveFreeTime(1));

            // Ten draws spin the wheel to the drop's slot, then the result popup shows them.
            TestGame.Touch(view.transform.Find("tenBtn").gameObject);
            // Waiting for the result popup also covers the wheel spin that runs before it.
            ActivitiesTests.RunUntil(() => UIManager.inst.GetPopup("GoldBox/GoldBoxResultPopup") != null);
            Assert.NotNull(UIManager.inst.GetPopup("GoldBox/GoldBoxResultPopup"));
        }
    }

    [Fact]
    public void GoldBoxActivity_ShowPhaseIsBetweenTheDrawEndAndTheShowEnd()
    {
        // A bare activity object with no session. The timestamps are set relative to the current
        // server time, so each boundary sits 10 to 100 seconds from now.
        var data = new GoldBoxActivityData();
        long now = NetServerTime.inst.ServerTimestamp;
        // The draw ended 10 seconds ago and the show ends in 100, so now is inside the show phase,
        // and EndTime reports show_end_time rather than end_time.
        data.Decode(Utils.Hash("start_time", now - 100, "end_time", now - 10, "show_end_time", now + 100));
        Assert.True(data.isShow());
        Assert.Equal(now + 100, data.EndTime);
        // Decoding into the same object with end_time 10 seconds ahead puts now back in the draw
        // phase, so the second Decode's times replace the first's.
        data.Decode(Utils.Hash("start_time", now - 100, "end_time", now + 10, "show_end_time", now + 100));
        Assert.False(data.isShow());
    }

    [Fact]
    public void GoldBoxGetMore_ListsTheWaysToEarnAndItsBuyButtonOpensTheTokenPackages()
    {
        using (new TestGame.Session())
        {
            // The gold box event with its token 5002, and the player's draws, as the login gives them.
            DBManager.inst.UpdateDatas(Utils.Json2Object("{\"activity\":{\"gold_box\":{\"start_time\":1700000000,\"end_time\":1999000000,\"item_id\":5002}}," +
                "\"gold_box\":{\"uid\":1001,\"score\":40,\"num\":3}}", true), 0);
            IAPStorePackagePayload.Instance.RequestServerData();
            // The package list is requested and then awaited until both packages are present,
            // before the popup's buy button needs them.
            ActivitiesTests.RunUntil(() => IAPStorePackagePayload.Instance.GetAllPackages().Count == 2);
            GameObject prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/IAP/IAPPackageDialog") as GameObject;
            // The private _itemList field is read by reflection from the loaded dialog prefab, and
            // its _template is set by name before the dialog is ever opened.
            StoreTests.SetTemplate(typeof(IAPPackageDialog).GetField("_itemList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(prefab.GetComponent<IAPPackageDialog>()), "_template", "IAPStoreContentRenderer");
            GameObject popupPrefab = AssetManager.Instance.Load("Prefab/UI/Popups/GoldBox/GoldBoxGetMorePopup") as GameObject;
            // Same reflection for the popup prefab's private _gotoComponentList, so the popup's
            // earn rows use the named component template.
            UIComponentList gotoList = (UIComponentList)typeof(GoldBoxGetMorePopup).GetField("_gotoComponentList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(popupPrefab.GetComponent<GoldBoxGetMorePopup>());
            StoreTests.SetTemplate(gotoList, "_template", "GoldBoxGetMoreGoToComponent");

            UIManager.inst.OpenPopup("GoldBox/GoldBoxGetMorePopup", null);
            GoldBoxGetMorePopup popup = UIManager.inst.GetPopup("GoldBox/GoldBoxGetMorePopup") as GoldBoxGetMorePopup;
            // The opened popup's own list is read back through the same private field.
            UIComponentList shown = (UIComponentList)typeof(GoldBoxGetMorePopup).GetField("_gotoComponentList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(popup);
            // The gold box drop row: visit first, then monsters.
            Assert.NotNull(shown.GetChild(1));
            Assert.Null(shown.GetChild(2));

            // The token (item 5002) is sold in package group 101.
            popup.OnBuyClicked();
            // Buying opens the package dialog and closes the get-more popup, and both are checked.
            Assert.NotNull(UIManager.inst.GetDlg<IAPPackageDialog>("IAP/IAPPackageDialog"));
            Assert.False(UIManager.inst.IsPopupExist2("GoldBox/GoldBoxGetMorePopup"));

            // No alliance package sells it: the alliance buy says so and opens no dialog.
            UIManager.inst.CloseDlg();
            popup = (GoldBoxGetMorePopup)UIManager.inst.OpenPopup("GoldBox/GoldBoxGetMorePopup", null);
            popup.OnBuyAllianceClicked();
            // The toast shows the localisation key as its text.
            Assert.Equal("toast_building_totem_no_pack", UIManager.inst.toast.label.text);
            Assert.Null(UIManager.inst.GetDlg<IAPPackageDialog>("IAP/IAPPackageDialog"));
        }
    }
}
