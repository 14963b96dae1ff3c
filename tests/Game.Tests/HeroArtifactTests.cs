/*
 * Tests of the hero artifact dialog's make, enhance, decompose and equip actions, each run in a
 * game session that answers the requests. UseTables replaces the item, parliament, handbook and
 * artifact config tables with a two-stage sword (item 9201, then 9202) and its material 9101.
 * Apply feeds player data through DBManager.UpdateDatas, and OpenDialog patches the dialog prefab
 * before opening it. Each test seeds the bag, opens the dialog and clicks through to a popup, then
 * waits with RunUntil for the reply's popup or item counts. Dispose closes popups, ticks once and
 * calls TestGame.FreshConfig after every test.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

// Hero artifacts: the artifact dialog's make, enhance, decompose and equip, each sent to
// the stand-in (data/server.json's legend:artifact* replies) and shown by the success/change popups.
public class HeroArtifactTests : IDisposable
{
    /// <summary>
    /// The host's uid. The item and legend_card rows given to Apply carry the same 1001, so they
    /// belong to the host.
    /// </summary>
    private const long Uid = 1001;

    public HeroArtifactTests()
    {
        // xUnit builds a new instance for each test, so the host uid is set before any of that
        // test's data is applied.
        PlayerData.inst.hostPlayer.SetUid(Uid);
    }

    public void Dispose()
    {
        // Popups are closed first, and one tick lets the close take effect before the config
        // tables are reset.
        UIManager.inst.CloseAllPopup();
        PlayerLoop.Tick(0.02f);
        TestGame.FreshConfig();
    }

    private static void UseTables()
    {
        // Rows 9101 and 9102 are materials and rows 9201 and 9202 are the two sword stages, with
        // the ids spelled exactly as the table needs them.
        UseTable(ConfigManager.inst.DB_Items, "{\"9101\":{\"id\":\"item_parliament_hero_artifact_material_nomral_1\",\"loc_name_id\":\"mat\",\"type\":\"parliament_hero_artifact_material\"}," +
            "\"9102\":{\"id\":\"item_parliament_hero_artifact_material_rare_1\",\"loc_name_id\":\"rare\",\"type\":\"parliament_hero_artifact_material\"}," +
            "\"9201\":{\"id\":\"item_sword_1\",\"loc_name_id\":\"sword_1\",\"type\":\"parliament_hero_artifact\"}," +
            "\"9202\":{\"id\":\"item_sword_2\",\"loc_name_id\":\"sword_2\",\"type\":\"parliament_hero_artifact\"}}");
        UseTable(ConfigManager.inst.DB_Parliament, "{\"1\":{\"id\":\"1\",\"name\":\"general\",\"priority\":1}}");
        UseTable(ConfigManager.inst.DB_GemHandbookSort, "{\"1\":{\"id\":\"hs_1\",\"slot_type\":\"parliament_hero_artifact\",\"priority\":1,\"suit_name\":\"suit_a\"}}");
        UseTable(ConfigManager.inst.DB_GemHandbook, "{\"11\":{\"id\":\"hb_sword\",\"sort_id\":\"1\",\"name\":\"sword\"}}");
        // Row 1 (item 9201, stage 1) links through next_id to row 2 (item 9202, stage 2), whose
        // next_id 0 ends the chain. Stage 1 costs 2 of item 9101 and stage 2 costs 5.
        UseTable(ConfigManager.inst.DB_ParliamentHeroArtifact,
            "{\"1\":{\"id\":\"sword_1\",\"item_id\":9201,\"type\":1,\"quality\":1,\"stage\":1,\"next_id\":2,\"handbook_id\":11,\"Benefits\":{},\"Materials\":{\"9101\":2}}," +
            "\"2\":{\"id\":\"sword_2\",\"item_id\":9202,\"type\":1,\"quality\":1,\"stage\":2,\"next_id\":0,\"handbook_id\":0,\"Benefits\":{},\"Materials\":{\"9101\":5}}}");
    }

    private static void UseTable(object table, string json)
    {
        // BuildDB(object) is found and invoked by reflection, so any table type with that method
        // works. If the method is missing, GetMethod returns null and the call throws.
        table.GetType().GetMethod("BuildDB", new[] { typeof(object) }).Invoke(table, new object[] { Utils.Json2Object(json, true) });
    }

    private static void Apply(string json)
    {
        DBManager.inst.UpdateDatas(Utils.Json2Object(json, true), 0);
    }

    private static HeroArtifactMainDialog OpenDialog(HeroArtifactType type)
    {
        // The prefab's two labels of the one parliament tab.
        var prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/HeroCard/HeroArtifactMainDialog") as GameObject;
        var bag = prefab.GetComponent<HeroArtifactMainDialog>().mainView.bagView;
        // Pads the prefab's tab labels up to two with bare UILabels, and a prefab that already has
        // two is left as it is.
        while (bag.tabLabelList.Count < 2)
            bag.tabLabelList.Add(new GameObject("tab").AddComponent<UILabel>());
        // The benefit panel the prefab loads.
        bag.artifactItemInfo.benefitsLoad.prefabPath = "Prefab/UI/Common/EquipmentLordBenefitsInfo";
        // The open parameter picks the artifact type the dialog shows. None is used for make and
        // Sword for the bag actions.
        var dlg = UIManager.inst.OpenDlg("HeroCard/HeroArtifactMainDialog",
            new HeroArtifactMainDialog.OpenParamter { artifactType = type }) as HeroArtifactMainDialog;
        // One tick lets the dialog finish opening before the test clicks on it.
        PlayerLoop.Tick(0.02f);
        return dlg;
    }

    [Fact]
    public void MakeSendsTheRequestAndShowsTheMadeArtifact()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            // Two of item 9101 exactly meet stage 1's cost of 2. After the reply the material
            // count drops to 0 and one 9201 appears.
            Apply("{\"item\":[{\"item_id\":9101,\"uid\":1001,\"quantity\":2}]}");
            var dlg = OpenDialog(HeroArtifactType.None);
            Assert.True(HeroArtifactManager.Instance.HaveArtifactCanMake());

            dlg.OnClickMakeBtn();
            session.RunUntil(() => UIManager.inst.GetPopup("HeroArtifact/HeroArtifactSuccessPopup") != null);

            Assert.NotNull(UIManager.inst.GetPopup("HeroArtifact/HeroArtifactSuccessPopup"));
            Assert.Equal(1, ItemBag.Instance.GetItemCount(9201));
            Assert.Equal(0, ItemBag.Instance.GetItemCount(9101));
        }
    }

    [Fact]
    public void EnhanceFromTheBagSendsTheRequestAndShowsTheNextStage()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            Apply("{\"item\":[{\"item_id\":9201,\"uid\":1001,\"quantity\":1},{\"item_id\":9101,\"uid\":1001,\"quantity\":3}]}");
            var dlg = OpenDialog(HeroArtifactType.Sword);
            // Stage 2 needs 5, stage 1 already used 2: the 3 in the bag are enough.
            Assert.True(HeroArtifactManager.Instance.HaveArtifactCanLevelUp(ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(1)));

            // Enhance only opens a popup, and the request is sent from the popup's own button, so
            // a tick comes before the popup is looked up.
            dlg.OnClickEnhanceBtn();
            PlayerLoop.Tick(0.02f);
            var enhance = UIManager.inst.GetPopup("HeroArtifact/HeroArtifactEnhancePopup") as HeroArtifactEnhancePopup;
            Assert.NotNull(enhance);
            enhance.OnClickEnhanceBtn();
            // The reply swaps the stage-1 item 9201 for the stage-2 item 9202.
            session.RunUntil(() => UIManager.inst.GetPopup("HeroArtifact/HeroArtifactSuccessPopup") != null);

            Assert.NotNull(UIManager.inst.GetPopup("HeroArtifact/HeroArtifactSuccessPopup"));
            Assert.Equal(1, ItemBag.Instance.GetItemCount(9202));
            Assert.Equal(0, ItemBag.Instance.GetItemCount(9201));
        }
    }

    [Fact]
    public void DecomposeFromTheBagSendsTheRequestAndEmptiesTheBag()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            Apply("{\"item\":[{\"item_id\":9201,\"uid\":1001,\"quantity\":1}]}");
            var dlg = OpenDialog(HeroArtifactType.Sword);
            // The one 9201 in the bag is the only artifact the manager reports.
            Assert.Single(HeroArtifactManager.Instance.GetAllHeroArtifactData());

            dlg.OnClickDecomposeBtn();
            PlayerLoop.Tick(0.02f);
            var decompose = UIManager.inst.GetPopup("HeroArtifact/HeroArtifactDecomposePopup") as HeroArtifactDecomposePopup;
            Assert.NotNull(decompose);
            decompose.OnClickDecomposeBtn();
            // Waits on the bag count rather than on a popup. Afterwards the artifact is gone and
            // one 9101 has come back.
            session.RunUntil(() => ItemBag.Instance.GetItemCount(9201) == 0);

            Assert.Empty(HeroArtifactManager.Instance.GetAllHeroArtifactData());
            Assert.Equal(1, ItemBag.Instance.GetItemCount(9101));
        }
    }

    [Fact]
    public void EquipNeedsAHeroOnThePositionThenShowsTheChange()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            Apply("{\"item\":[{\"item_id\":9201,\"uid\":1001,\"quantity\":1}]}");
            var dlg = OpenDialog(HeroArtifactType.Sword);

            // No hero on position 1: nothing is sent.
            dlg.OnClickEquipRemoveReplaceBtn();
            PlayerLoop.Tick(0.02f);
            // With no hero on the position, the click opens no change popup.
            Assert.Null(UIManager.inst.GetPopup("HeroArtifact/HeroArtifactChangePopup"));

            // A legend_card at position 1 for the host uid puts hero 7 on that position, after
            // which equipping is allowed.
            Apply("{\"legend_card\":{\"uid\":1001,\"legend_id\":7,\"position\":1}}");
            Assert.True(HeroArtifactManager.Instance.HaveArtifactCanEquip());
            dlg.OnClickEquipRemoveReplaceBtn();
            session.RunUntil(() => UIManager.inst.GetPopup("HeroArtifact/HeroArtifactChangePopup") != null);

            Assert.NotNull(UIManager.inst.GetPopup("HeroArtifact/HeroArtifactChangePopup"));
            // The equip is confirmed by looking up the card from the artifact item's id, which now
            // finds hero 7 holding item 9201.
            Assert.Equal(7, DBManager.inst.DB_LegendCard.GetLegendCardDataByArtifactItemInternalId(9201).LegendId);
        }
    }

    /// <summary>Logs in against a stand-in serving data/server.json.</summary>
}
