/*
 * Tests the gem and dragon emblem features against config tables built from inline JSON and player
 * records applied through the data update path. Each test loads tables with UseTables or
 * UseDragonTables and applies gem, inventory, item or dragon records with Apply. It then either
 * drives a dialog or calls a manager directly, and checks labels, slot contents and counts. Tests
 * inside a TestGame.Session wait with RunUntil until a reply changes the data; the rest only read
 * local state. The constructor sets the host uid, and Dispose resets popups, player data and
 * config so one test's records don't reach the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

// Gems: the gem repository (set a gem in a piece's slot, take it out) and the smelt
// (gems into purity), each sent to the stand-in (data/server.json's Gem:* replies); the rules
// under them: the slot's gem list, the unlocked slots, the upgrade check, the smelt's choice.
public class GemsTests : IDisposable
{
    /// <summary>
    /// The same 1001 is written literally into every gem, inventory, item and dragon record below,
    /// so changing it here means changing those strings too.
    /// </summary>
    private const long Uid = 1001;

    public GemsTests()
    {
        PlayerData.inst.hostPlayer.SetUid(Uid);
    }

    public void Dispose()
    {
        // Closes popups, ticks once so the closing can run, then clears player data and rebuilds
        // fresh config, in that order, before the next test's constructor runs.
        UIManager.inst.CloseAllPopup();
        PlayerLoop.Tick(0.02f);
        // Loading an empty Hashtable is used as a reset, here and at the start of the tests that
        // run without a session.
        DBManager.inst.LoadDatas(new Hashtable(), 0);
        TestGame.FreshConfig();
    }

    /// <summary>
    /// Item 1 is the piece, items 4 and 5 are the level 1 and level 2 rubies, and 7005 is the
    /// purity resource. Equipment 101 opens a type 3 slot at enhance level 0 and a type 4 slot at
    /// level 5. Gem config 1 leads to config 2 after 100 essence; the exp_contain values 20 and 50
    /// feed the smelt sums.
    /// </summary>
    private static void UseTables()
    {
        UseTable(ConfigManager.inst.DB_Items, "{\"1\":{\"id\":\"item_sword\",\"loc_name_id\":\"sword\",\"type\":\"equipment\"}," +
            "\"4\":{\"id\":\"item_ruby_1\",\"loc_name_id\":\"ruby\",\"type\":\"equipment_gem\"}," +
            "\"5\":{\"id\":\"item_ruby_2\",\"loc_name_id\":\"ruby2\",\"type\":\"equipment_gem\"}," +
            "\"7005\":{\"id\":\"item_equipment_gem_purity\",\"loc_name_id\":\"purity\",\"type\":\"resource\"}}");
        UseTable(ConfigManager.inst.GetEquipmentMain(BagType.Hero), "{\"101\":{\"id\":\"eq_1\",\"type\":1,\"item_id\":1," +
            "\"gem_slot_conditions\":[{\"gem_type\":3,\"required_lv\":0},{\"gem_type\":4,\"required_lv\":5}]}}");
        UseTable(ConfigManager.inst.DB_EquipmentGem,
            "{\"1\":{\"id\":\"gem_ruby_1\",\"item_id\":4,\"type\":3,\"level\":1,\"next_id\":2,\"essence_to_next\":100,\"exp_contain\":20,\"expend_score\":1}," +
            "\"2\":{\"id\":\"gem_ruby_2\",\"item_id\":5,\"type\":3,\"level\":2,\"exp_contain\":50,\"expend_score\":2}}");
    }

    private static void UseTable(object table, string json)
    {
        // Finds BuildDB(object) by reflection so one helper fills tables of any type; a table
        // without that overload makes GetMethod return null and Invoke throw.
        table.GetType().GetMethod("BuildDB", new[] { typeof(object) }).Invoke(table, new object[] { Utils.Json2Object(json, true) });
    }

    private static void Apply(string json)
    {
        // Goes through UpdateDatas, so applying a record again with the same ids, as the
        // enhance-level test does, updates it rather than starting from empty.
        DBManager.inst.UpdateDatas(Utils.Json2Object(json, true), 0);
    }

    /// <summary>
    /// Level is always 1 and slot_type always 3 whatever configId is passed, so a config 2 gem
    /// still carries level 1 here; exp is the purity the gem already holds.
    /// </summary>
    private static string Gem(long id, long configId, long exp, long quantity, bool inlaid)
    {
        return "{\"gem_id\":" + id + ",\"uid\":1001,\"config_id\":" + configId + ",\"level\":1,\"exp\":" + exp + ",\"quantity\":" + quantity +
            ",\"slot_type\":3,\"inlaid\":" + (inlaid ? "true" : "false") + "}";
    }

    // The piece 5101 with the ruby 811 in its first slot; two spare rubies of one kind (812, 813).
    private static void ApplyPieceAndGems(int enhanced = 0)
    {
        // The key "1" in inlaid_gems is the slot index; internal_id 101 ties the piece to
        // equipment config 101; the spares total three rubies, 1 from 812 plus 2 from 813.
        Apply("{\"gem\":[" + Gem(811, 1, 0, 1, true) + "," + Gem(812, 1, 0, 1, false) + "," + Gem(813, 1, 0, 2, false) + "]," +
            "\"inventory\":[{\"item_id\":5101,\"uid\":1001,\"internal_id\":101,\"enhanced\":" + enhanced + ",\"equipped\":true,\"inlaid_gems\":{\"1\":811}}]}");
    }

    private static AvalonArtifactComponent Card(Transform grid, Func<AvalonArtifactComponentData, bool> which)
    {
        // Passing false skips inactive pooled cards, and cards without Data are passed over, so
        // the first active match wins or null comes back.
        foreach (var card in grid.GetComponentsInChildren<AvalonArtifactComponent>(false))
            if (card.Data != null && which(card.Data))
                return card;
        return null;
    }

    [Fact]
    public void RepositorySetsTheChosenGemInTheSlotAndTakesItOut()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            ApplyPieceAndGems();
            // The prefab's four shape tabs and slot tabs.
            var prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/Gem/GemRepositoryMainDialog") as GameObject;
            var view = prefab.GetComponent<GemRepositoryMainDialog>().mainView;
            var slotPrefab = AssetManager.Instance.Load("Prefab/UI/Common/GemRepositoryEquipmentSlot") as GameObject;
            // Edits the loaded prefab before OpenDlg builds the dialog from it, and only adds
            // entries that are missing, so a prefab that already has four is left as it is.
            while (view.tabObjs.Count < 4)
            {
                view.tabObjs.Add(new GameObject("tab"));
                view.gemTypeSprites.Add(new GameObject("shape").AddComponent<UISprite>());
                view.tabEquipTabSlots.Add(UnityEngine.Object.Instantiate(slotPrefab).GetComponent<GemRepositoryEquipmentSlot>());
            }
            var dlg = UIManager.inst.OpenDlg("Gem/GemRepositoryMainDialog") as GemRepositoryMainDialog;
            // One tick lets the opened dialog lay out its views before they are read.
            PlayerLoop.Tick(0.02f);

            // Opens on the worn piece's first slot, showing the ruby set there.
            Assert.Equal(1, dlg._curGemVO.slotIndex);
            Assert.Equal("ruby", dlg.mainView.gemInfoView.nameLabel.text);
            Assert.True(dlg.mainView.gemInfoView.removeBtn.gameObject.activeSelf);

            // The spare rubies are one card of three; picking it offers to set it.
            var spare = Card(dlg.mainView.gemTreasuryView.prefabPool.transform, x => x.Pos == 0);
            // Pos 0 marks a spare card, while the slot's own gem has Pos 1; the count 3 is 812's
            // one plus 813's two.
            Assert.Equal(3, spare.Data.Count);
            TestGame.Touch(spare.gameObject);
            Assert.True(dlg.mainView.gemInfoView.equipBtn.gameObject.activeSelf);

            dlg.OnClickEquipBtn();
            var piece = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(5101);
            // Checks for null before reading ID, because the slot may be empty until the reply
            // arrives.
            session.RunUntil(() => piece.inlaidGems.GetGemOnSlot(1) != null && piece.inlaidGems.GetGemOnSlot(1).ID == 812);
            Assert.Equal(812, piece.inlaidGems.GetGemOnSlot(1).ID);
            Assert.Equal("toast_embed_gemstone_success", UIManager.inst.toast.label.text);

            dlg.OnClickRemoveBtn();
            session.RunUntil(() => piece.inlaidGems.GetGemOnSlot(1) == null);
            Assert.Null(piece.inlaidGems.GetGemOnSlot(1));
            // Taking the gem out also clears the gem data on the dialog's current slot view.
            Assert.Null(dlg._curGemVO.gemData);
        }
    }

    [Fact]
    public void SmeltChoosesAllShowsThePurityAndSendsTheGems()
    {
        using (var session = new TestGame.Session())
        {
            UseTables();
            // 812 is a config 1 ruby holding 10 purity; 814 is two config 2 rubies holding none.
            Apply("{\"gem\":[" + Gem(812, 1, 10, 1, false) + "," + Gem(814, 2, 0, 2, false) + "]}");
            var dlg = UIManager.inst.OpenDlg("Gem/GemSmeltMainDialog") as GemSmeltMainDialog;
            PlayerLoop.Tick(0.02f);

            dlg.OnClickAutoSelectBtn();
            // (10 + 20) x 1 for the ruby with purity, (0 + 50) x 2 for the two of the next level.
            Assert.Equal("130", dlg.mainView.leftPurityLabel.text);
            Assert.True(dlg.mainView.smeltBtn.isEnabled);

            dlg.OnClickSmeltBtn();
            // Smelting first asks for confirmation in a two-button box, and touching yes sends the
            // request.
            var box = (MessageBoxWith2Buttons)UIManager.inst.GetPopup("MessageBoxWith2Buttons");
            TestGame.Touch(box.yesButton.gameObject);
            session.RunUntil(() => DBManager.inst.DB_Gems.Get(812) == null);

            Assert.Null(DBManager.inst.DB_Gems.Get(812));
            // The 130 purity shown before smelting is credited as purity items, and the left total
            // drops back to 0.
            Assert.Equal(130, ItemBag.Instance.GetItemCount("item_equipment_gem_purity"));
            Assert.Equal("0", dlg.mainView.leftPurityLabel.text);
        }
    }

    [Fact]
    public void SmeltPickTakesTheCountFromTheStackRecordsInOrder()
    {
        UseTables();
        DBManager.inst.LoadDatas(new Hashtable(), 0);
        // Two records of config 1 with no purity, 3 and 5 gems, which show as one stack of 8.
        Apply("{\"gem\":[" + Gem(812, 1, 0, 3, false) + "," + Gem(813, 1, 0, 5, false) + "]}");
        var dlg = UIManager.inst.OpenDlg("Gem/GemSmeltMainDialog") as GemSmeltMainDialog;
        PlayerLoop.Tick(0.02f);
        var stack = dlg.mainView.rightPrefabPool.GetComponentsInChildren<GemSmeltItem>(false)[0];
        Assert.Equal("8", stack.amountLabel.text);

        stack.OnClick();
        var pick = (DragonEmblemSmeltPickPopup)UIManager.inst.GetPopup("DragonEmblem/DragonEmblemSmeltPickPopup");
        // Picking 4 from the stack gives 4 x 20 = 80 purity, since these gems hold no purity of
        // their own.
        pick.OnSliderValueChanged(4);
        Assert.Equal("80", pick.purityLabel.text);
        pick.OnConfirmPressed();

        // 3 of the first record and 1 of the second: 4 on the left, worth 4 x 20.
        var chosen = dlg.mainView.leftPrefabPool.GetComponentsInChildren<GemSmeltItem>(false);
        Assert.Single(chosen);
        Assert.Equal("4", chosen[0].amountLabel.text);
        Assert.Equal("80", dlg.mainView.leftPurityLabel.text);
        UIManager.inst.CloseDlg();
    }

    [Fact]
    public void SlotListPutsTheSlotsGemFirstAndStacksSpareGemsOfOneKind()
    {
        UseTables();
        DBManager.inst.LoadDatas(new Hashtable(), 0);
        ApplyPieceAndGems();
        Apply("{\"gem\":[" + Gem(815, 1, 30, 1, false) + "]}");
        // The first inlaidable piece's first slot, the type 3 slot that holds ruby 811.
        var slot = DBManager.inst.GetInventory(BagType.Hero).CanInlaidEquipment()[0].slotItemDataVOList[0];

        var list = AvalonArtifactManager.GetInstance(AvalonType.Gem).GetGemSimpleDataListByType(3, slot);

        // The three entries are the slot's gem, the stack of 812 and 813, and 815 on its own.
        Assert.Equal(3, list.Count);
        Assert.Equal(1, list[0].Pos);
        Assert.Equal(new long[] { 811 }, list[0].overlapID.ToArray());
        Assert.Equal(new long[] { 812, 813 }, list[1].overlapID.ToArray());
        // The count adds the quantities, 1 from 812 and 2 from 813, not the number of records.
        Assert.Equal(3, list[1].Count);
        // Purity 30 keeps 815 apart.
        Assert.Equal(new long[] { 815 }, list[2].overlapID.ToArray());
    }

    [Fact]
    public void OnlySlotsOpenedByTheEnhanceLevelCount()
    {
        UseTables();
        DBManager.inst.LoadDatas(new Hashtable(), 0);
        // Enhance level 4 is below the 5 that the second slot needs, so only the first slot
        // counts.
        ApplyPieceAndGems(4);
        Assert.Single(DBManager.inst.GetInventory(BagType.Hero).CanInlaidEquipment()[0].slotItemDataVOList);

        ApplyPieceAndGems(5);
        var slots = DBManager.inst.GetInventory(BagType.Hero).CanInlaidEquipment()[0].slotItemDataVOList;
        // At level 5 the type 4 slot opens, and it starts empty because inlaid_gems only fills
        // slot 1.
        Assert.Equal(2, slots.Count);
        Assert.Equal(GemConstant.GemType.POLYGON_4, slots[1].gemType);
        Assert.Null(slots[1].gemData);
    }

    [Fact]
    public void AGemUpgradesWhenItsPurityAndThePurityItemsReachTheNextLevel()
    {
        UseTables();
        DBManager.inst.LoadDatas(new Hashtable(), 0);
        // 60 purity in the gem plus 39 purity items is 99, one short of the 100 that config 1
        // needs to reach config 2.
        Apply("{\"gem\":[" + Gem(812, 1, 60, 1, false) + "],\"item\":[{\"item_id\":7005,\"uid\":1001,\"quantity\":39}]}");
        var manager = AvalonArtifactManager.GetInstance(AvalonType.Gem);
        Assert.False(manager.CanUpgrade(1, DBManager.inst.DB_Gems.Get(812)));

        // 60 + 40 = 100 reaches essence_to_next, so the same gem can now upgrade.
        Apply("{\"item\":[{\"item_id\":7005,\"uid\":1001,\"quantity\":40}]}");
        Assert.True(manager.CanUpgrade(1, DBManager.inst.DB_Gems.Get(812)));
        // The last level has nothing to reach.
        Assert.False(manager.CanUpgrade(2, DBManager.inst.DB_Gems.Get(812)));
    }

    // A dragon of level 1 (two open skill slots) with a fire skill in its first attack slot, and
    // a blade emblem 7201 in the bag for emblem slots of type 1.
    private static void UseDragonTables()
    {
        UseTable(ConfigManager.inst.DB_Items, "{\"7201\":{\"id\":\"item_emblem_blade_1\",\"loc_name_id\":\"blade\",\"type\":\"dragon_emblem\"}}");
        UseTable(ConfigManager.inst.DB_DragonEmblem, "{\"1\":{\"id\":\"blade_1\",\"item_id\":7201,\"type\":1,\"can_learn\":true,\"Benefits\":{}}}");
        UseTable(ConfigManager.inst.DB_DragonEmblemSlot, "{\"1\":{\"id\":\"s1\",\"slot_id\":1,\"emblem_type\":1},\"2\":{\"id\":\"s2\",\"slot_id\":2,\"emblem_type\":1}}");
        // Level 1 gives two skill slots, indices 0 and 1, and level 5 gives a third, so index 2
        // opens at level 5.
        UseTable(ConfigManager.inst.DB_ConfigDragon, "{\"1\":{\"id\":\"dragon_1\",\"level\":1,\"skill_slot\":2},\"2\":{\"id\":\"dragon_5\",\"level\":5,\"skill_slot\":3}}");
        UseTable(ConfigManager.inst.DB_ConfigDragonSkillMain, "{\"11\":{\"id\":\"fire_1\",\"level\":1,\"group_id\":1}}");
        UseTable(ConfigManager.inst.DB_ConfigDragonSkillGroup, "{\"1\":{\"id\":\"fire\",\"localization_name\":\"fire\",\"image\":\"fire\"}}");
        // The attack bar has eight entries with skill 11 at index 0; the emblems start empty.
        Apply("{\"dragon\":{\"uid\":1001,\"level\":1,\"skill_bar\":{\"attack\":[11,0,0,0,0,0,0,0]},\"emblems\":{}}," +
            "\"item\":[{\"item_id\":7201,\"uid\":1001,\"quantity\":1}]}");
    }

    [Fact]
    public void EmblemScreenShowsTheSkillBarAndSetsTheEmblemInTheSlot()
    {
        using (var session = new TestGame.Session())
        {
            UseDragonTables();
            // The prefab's eight skill bar slots and four tab red points.
            var prefab = AssetManager.Instance.Load("Prefab/UI/Dialogs/DragonEmblem/DragonEmblemMainDialog") as GameObject;
            var view = prefab.GetComponent<DragonEmblemMainDialog>().mainView;
            var slotPrefab = AssetManager.Instance.Load("Prefab/UI/Common/DragonEmblemSkillBarSlot") as GameObject;
            // Pads the prefab with eight bar slots and four red points, adding only the ones
            // missing.
            while (view.skillBarSlotList.Count < 8)
                view.skillBarSlotList.Add(UnityEngine.Object.Instantiate(slotPrefab).GetComponent<DragonEmblemSkillBarSlot>());
            while (view.tabRedPointList.Count < 4)
                view.tabRedPointList.Add(new GameObject("red"));
            var dlg = UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemMainDialog",
                new DragonEmblemMainDialog.OpenParameter { usability = "attack", slotIndex = 0 }) as DragonEmblemMainDialog;
            PlayerLoop.Tick(0.02f);

            // The name comes from skill 11's group 1, whose localization_name is "fire".
            Assert.Equal("fire", dlg.mainView.skillBarSlotList[0].nameLabel.text);
            // Index 2 is past the two slots that dragon level 1 opens.
            Assert.True(dlg.mainView.skillBarSlotList[2].lockObj.activeSelf);
            // The attack tab calls for attention; the defend tab, with no skill bar, does not.
            Assert.True(dlg.mainView.tabRedPointList[0].activeSelf);
            Assert.False(dlg.mainView.tabRedPointList[1].activeSelf);
            // The blade in the bag is picked and offered for the slot.
            Assert.Equal("blade", dlg.mainView.emblemInfoView.nameLabel.text);
            Assert.True(dlg.mainView.emblemInfoView.equipBtn.gameObject.activeSelf);

            dlg.OnClickEquipBtn();
            // EmblemDic is keyed by slot index and holds the emblem's item id.
            session.RunUntil(() => PlayerData.inst.dragonData.EmblemDic.ContainsKey(0));
            Assert.Equal(7201, PlayerData.inst.dragonData.EmblemDic[0]);
            // One tick refreshes the info view after the data change so the remove button shows.
            PlayerLoop.Tick(0.02f);
            Assert.True(dlg.mainView.emblemInfoView.removeBtn.gameObject.activeSelf);
        }
    }

    [Fact]
    public void SkillSlotsBeyondTheDragonLevelStayLockedUntilTheLevelThatOpensThem()
    {
        DBManager.inst.LoadDatas(new Hashtable(), 0);
        UseDragonTables();

        Assert.False(DragonEmblemManager.Instance.IsLocked(1));
        Assert.True(DragonEmblemManager.Instance.IsLocked(2));
        // The unlock level comes from the first dragon level whose skill_slot count covers index
        // 2, which is dragon_5 with 3.
        Assert.Equal(5, ConfigManager.inst.DB_ConfigDragon.GetSlotUnlockLevel(2));
        // An empty open slot with a blade at hand calls for attention.
        Assert.True(DragonEmblemManager.Instance.DragonEmblemRedPoint("attack"));
    }
}
