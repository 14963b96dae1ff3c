/*
 * Drives the avalon artifact screens as a player would. Tables are rebuilt through each config
 * table's BuildDB, and items and learned stats arrive through DBManager.UpdateDatas. Dialogs open
 * through UIManager, and buttons are pressed with TestGame.Touch. Crafting, activating and
 * equipping wait on a server reply, so session.RunUntil polls for its effect, such as a success
 * popup or an entry in ArtifactsDic. Every test runs under the uid the constructor sets. Dispose
 * closes the UI, resets the static CurrentAvalonType, loads empty data and restores config.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

// Artifacts: the avalon artifact screen (a slot's treasury, activating a blueprint,
// crafting and wearing an artifact) and the artifacts treasury, each sent to the stand-in
// (data/server.json's city:avalonArtifact* replies).
public class ArtifactsTests : IDisposable
{
    /// <summary>
    /// The item rows applied in the tests carry uid 1001 too, so they count as the host's.
    /// </summary>
    private const long Uid = 1001;

    public ArtifactsTests()
    {
        PlayerData.inst.hostPlayer.SetUid(Uid);
    }

    public void Dispose()
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
        PlayerLoop.Tick(0.02f);
        // The treasury test sets this static to Artifacts; it is reset so later tests do not open
        // as if from the artifact screen.
        AvalonArtifactManager.CurrentAvalonType = AvalonType.None;
        // An empty Hashtable is loaded after the items and stats each test applied.
        DBManager.inst.LoadDatas(new Hashtable(), 0);
        TestGame.FreshConfig();
    }

    // Two swords for slots of type 1: 7101 (its blueprint learned) and 7102; holy sand 7111
    // crafts, the scroll 7110 teaches.
    private static void UseTables()
    {
        // 7101 and 7102 are the artifact items, 7110 the scroll, and 7111 and 7112 the holy sand
        // and water. loc_name_id is the name text the screens show, such as "sword".
        UseTable(ConfigManager.inst.DB_Items, "{\"7101\":{\"id\":\"item_artifact_sword\",\"loc_name_id\":\"sword\",\"type\":\"avalon_artifact\"}," +
            "\"7102\":{\"id\":\"item_artifact_spear\",\"loc_name_id\":\"spear\",\"type\":\"avalon_artifact\"}," +
            "\"7110\":{\"id\":\"item_artifact_scroll\",\"loc_name_id\":\"scroll\",\"type\":\"resource\"}," +
            "\"7111\":{\"id\":\"item_holy_sand\",\"loc_name_id\":\"sand\",\"type\":\"resource\"}," +
            "\"7112\":{\"id\":\"item_holy_water\",\"loc_name_id\":\"water\",\"type\":\"resource\"}}");
        // Both slots are of type 1 with no stronghold level needed, so either takes the sword or
        // spear.
        UseTable(ConfigManager.inst.DB_AvalonArtifactSlot, "{\"1\":{\"id\":\"slot_1\",\"slot_id\":1,\"slot_type\":1,\"need_stronghold_level\":0}," +
            "\"2\":{\"id\":\"slot_2\",\"slot_id\":2,\"slot_type\":1,\"need_stronghold_level\":0}}");
        // Row 1 (sword) needs 2 sand and row 2 (spear) 5, both learned with one scroll 7110. The
        // sword's handbook_id 11 ties it to the handbook row in the last test.
        UseTable(ConfigManager.inst.DB_AvalonArtifact,
            "{\"1\":{\"id\":\"sword\",\"item_id\":7101,\"handbook_id\":11,\"type\":1,\"can_learn\":true,\"learning_item_id\":7110,\"learning_item_value\":1,\"Materials\":{\"7111\":2},\"Benefits\":{}}," +
            "\"2\":{\"id\":\"spear\",\"item_id\":7102,\"type\":1,\"can_learn\":true,\"learning_item_id\":7110,\"learning_item_value\":1,\"Materials\":{\"7111\":5},\"Benefits\":{}}}");
    }

    private static void UseTable(object table, string json)
    {
        // The table is typed object, so its public BuildDB(object) is found by reflection; a table
        // lacking that exact overload makes GetMethod return null and the call throw.
        table.GetType().GetMethod("BuildDB", new[] { typeof(object) }).Invoke(table, new object[] { Utils.Json2Object(json, true) });
    }

    private static void Apply(string json)
    {
        DBManager.inst.UpdateDatas(Utils.Json2Object(json, true), 0);
    }

    private static AvalonArtifactComponent Card(Component root, long itemId, bool owned)
    {
        // false skips inactive cards. A card counts as owned when its Count is above 0, so
        // Card(view, 7102, false) finds the spear's card while none is held.
        foreach (var card in root.GetComponentsInChildren<AvalonArtifactComponent>(false))
            if (card.Data != null && card.Data.ArtifactInfo.ItemID == itemId && (card.Data.Count > 0) == owned)
                return card;
        return null;
    }

    private static AvalonArtifactMainDialog OpenMainDialog()
    {
        // The prefab's eight places for the slots around the goddess.
        var prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/AvalonArtifact/AvalonArtifactMainDlg") as GameObject;
        // The loaded prefab itself is padded with empty "place" children until its slot root has
        // eight. Only then is the dialog opened. The loop adds nothing once eight exist.
        var root = prefab.GetComponent<AvalonArtifactMainDialog>().TransSlotRoot;
        while (root.childCount < 8)
            new GameObject("place").transform.SetParent(root);
        var dlg = UIManager.inst.OpenDlg("AvalonArtifact/AvalonArtifactMainDlg") as AvalonArtifactMainDialog;
        PlayerLoop.Tick(0.02f);
        return dlg;
    }

    [Fact]
    public void MainScreenCraftsTheLearnedArtifactAndWearsItInTheSlot()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            // The sword is learned and the host holds exactly the 2 sand its row needs.
            Apply("{\"stats\":[{\"name\":\"avalon_artifact_learned@id=7101\",\"count\":1}],\"item\":[{\"item_id\":7111,\"uid\":1001,\"quantity\":2}]}");
            var dlg = OpenMainDialog();
            var slot = dlg.TransSlotRoot.GetChild(0).GetComponentInChildren<AvalonArtifactSlotComponent>();

            TestGame.Touch(slot.gameObject);
            // The learned sword is picked first and offered for crafting.
            Assert.Equal(1, AvalonArtifactManager.Instance.CurrentInternalID);
            // Touching the slot picks row 1, the learned sword, and the button offers forging.
            Assert.Equal("id_forge", dlg.CraftView.LabelButton.text);

            TestGame.Touch(dlg.CraftView.ButtonConfirm.gameObject);
            // The success popup appearing shows the craft reply has been handled.
            session.RunUntil(() => UIManager.inst.GetPopup("AvalonArtifact/AvalonArtifactSuccessPopup") != null);
            var success = (AvalonArtifactSuccessPopup)UIManager.inst.GetPopup("AvalonArtifact/AvalonArtifactSuccessPopup");
            // One sword is now in the bag, and the popup offers to equip it.
            Assert.Equal(1, ItemBag.Instance.GetItemCount(7101));
            Assert.Equal("sword", success.LabelName.text);
            Assert.True(success.ButtonEquip.gameObject.activeSelf);

            TestGame.Touch(success.ButtonEquip.gameObject);
            // Equipping waits until slot 1 has an entry in ArtifactsDic.
            session.RunUntil(() => PlayerData.inst.playerCityData.ArtifactsDic.ContainsKey(1));
            Assert.Equal(7101, PlayerData.inst.playerCityData.ArtifactsDic[1]);
            Assert.Equal("sword", slot.LabelName.text);
            Assert.Equal("toast_artifact_equip_complete", UIManager.inst.toast.label.text);
        }
    }

    [Fact]
    public void MainScreenActivatesABlueprintWithItsScroll()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            // One scroll and nothing learned: the spear can only be activated.
            Apply("{\"item\":[{\"item_id\":7110,\"uid\":1001,\"quantity\":1}]}");
            var dlg = OpenMainDialog();
            TestGame.Touch(dlg.TransSlotRoot.GetChild(0).GetComponentInChildren<AvalonArtifactSlotComponent>().gameObject);

            // The spear is not owned, so its unowned card is touched.
            TestGame.Touch(Card(dlg.TreasuryView, 7102, false).gameObject);
            Assert.Equal("id_activate_button", dlg.CraftView.LabelButton.text);
            Assert.Equal("forge_artifact_blueprint_activate", dlg.LabelTip.text);

            TestGame.Touch(dlg.CraftView.ButtonConfirm.gameObject);
            // Activation is done once CheckLearned(7102) turns true; one more tick precedes the
            // check for its success popup.
            session.RunUntil(() => AvalonArtifactManager.Instance.CheckLearned(7102));
            Assert.True(AvalonArtifactManager.Instance.CheckLearned(7102));
            PlayerLoop.Tick(0.02f);
            Assert.NotNull(UIManager.inst.GetPopup("AvalonArtifact/AvalonArtifactActivateSuccessPopup"));
        }
    }

    [Fact]
    public void CraftingWithoutTheMaterialsSaysWhatIsMissing()
    {
        using (new TestGame.Session())
        {
            UseTables();
            // 1 sand against the sword's 2, so confirming opens the missing-resource popup.
            Apply("{\"stats\":[{\"name\":\"avalon_artifact_learned@id=7101\",\"count\":1}],\"item\":[{\"item_id\":7111,\"uid\":1001,\"quantity\":1}]}");
            var dlg = OpenMainDialog();
            TestGame.Touch(dlg.TransSlotRoot.GetChild(0).GetComponentInChildren<AvalonArtifactSlotComponent>().gameObject);

            TestGame.Touch(dlg.CraftView.ButtonConfirm.gameObject);

            var popup = (AvalonArtifactNoResPopup)UIManager.inst.GetPopup("AvalonArtifact/AvalonArtifactNoResPopup");
            // The material's name, then held over needed: 1 of 2.
            Assert.Equal("sand 1/2", popup.LabelDesc.text);
        }
    }

    [Fact]
    public void TreasuryShowsTheHolyMaterialsAndWearsAnOwnedArtifact()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            Apply("{\"item\":[{\"item_id\":7101,\"uid\":1001,\"quantity\":1},{\"item_id\":7111,\"uid\":1001,\"quantity\":1200}," +
                "{\"item_id\":7112,\"uid\":1001,\"quantity\":3}]}");
            // The prefab's tab of slot type 1.
            var prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/AvalonArtifact/ArtifactsTreasuryDialog") as GameObject;
            // The treasury prefab's slot view is given a single nav component of slot type 1 in
            // place of its list; the field is a long, hence 1L.
            var slotView = (ArtifactsTreasurySlotView)Field(prefab.GetComponent<ArtifactsTreasuryDialog>(), "_slotView");
            var nav = UnityEngine.Object.Instantiate(AssetManager.Instance.Load("Prefab/UI/Common/ArtifactsTreasurySlotNavComponent") as GameObject)
                .GetComponent<ArtifactsTreasurySlotNavComponent>();
            typeof(ArtifactsTreasurySlotNavComponent).GetField("_slotType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(nav, 1L);
            typeof(ArtifactsTreasurySlotView).GetField("_slotNavComponentList", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(slotView, new[] { nav });
            // Opened from the artifact screen, on its first slot.
            AvalonArtifactManager.CurrentAvalonType = AvalonType.Artifacts;
            // As if opened from the artifact screen on slot 1, the slot the equip below fills.
            AvalonArtifactManager.Instance.CurrentPos = 1;
            var dlg = UIManager.inst.OpenDlg("AvalonArtifact/ArtifactsTreasuryDialog") as ArtifactsTreasuryDialog;
            PlayerLoop.Tick(0.02f);

            // Sand uses the short thousands format, while water shows its plain count "3".
            Assert.Equal(Utils.FormatShortThousandsLong(1200), ((UILabel)Field(dlg, "_labelSand")).text);
            Assert.Equal("3", ((UILabel)Field(dlg, "_labelWater")).text);
            var tip = (AvalonArtifactBenefitTipView)Field(dlg, "_tipView");
            Assert.Equal("sword", tip.LabelName.text);
            Assert.Equal("equipment_storage_equip_button", tip.LabelButton.text);

            TestGame.Touch(tip.ButtonEquip.gameObject);
            session.RunUntil(() => PlayerData.inst.playerCityData.ArtifactsDic.ContainsKey(1));
            Assert.Equal(7101, PlayerData.inst.playerCityData.ArtifactsDic[1]);
        }
    }

    [Fact]
    public void HandbookListsEachCategorysArtifactsWithTheirSlot()
    {
        using (new TestGame.Session())
        {
            UseTables();
            // One category "blades" for avalon artifacts, holding entry 11, the sword's
            // handbook_id.
            UseTable(ConfigManager.inst.DB_GemHandbookSort, "{\"1\":{\"id\":\"hs_1\",\"slot_type\":\"avalon_artifacts\",\"priority\":1,\"name\":\"blades\"}}");
            UseTable(ConfigManager.inst.DB_GemHandbook, "{\"11\":{\"id\":\"hb_sword\",\"sort_id\":\"1\",\"name\":\"sword\"}}");
            var dlg = OpenMainDialog();

            dlg.OnHandbookClick(null);

            var popup = (HandbookPopup)UIManager.inst.GetPopup("HandbookPopup");
            Assert.Equal("building_artifact_illustration", popup.LabelTitle.text);
            var lines = new System.Collections.Generic.List<string>();
            // false collects only active labels, in hierarchy order.
            foreach (var label in popup.PrefabPool.GetComponentsInChildren<UILabel>(false))
                lines.Add(label.text);
            // The category title first, then the entry's name with its slot label.
            Assert.Equal(new[] { "blades", "sword building_artifact_slot_1" }, lines.ToArray());
        }
    }

    private static object Field(object target, string name)
    {
        // Unlike Field<T> in AllianceTests, this finds only non-public instance fields.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
