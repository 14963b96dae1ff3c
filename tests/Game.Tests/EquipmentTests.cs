/*
 * Tests lord equipment and gems by driving the game's own singletons. Each test loads small config
 * tables from inline JSON, feeds player rows (inventory, gems, hero, city, items) through the data
 * store's update path, then opens popups or dialogs and asserts on their widgets or on the stored
 * data. The constructor sets host uid 1001 and a shared set of tables: six equipment main rows
 * keyed 101–106 with types 1–6, enhance rows for 101, a scroll, a gem and two resonance tiers at
 * +3 and +6. Some tests overwrite one of these tables for themselves. Tests that send a request
 * run inside a TestGame.Session and wait with RunUntil until the result appears in the data; the
 * others only tick PlayerLoop after opening UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

// Lord equipment: decomposing a piece, the worn slots, the enhance resonance and what a
// change of worn pieces changes; and the gems the pieces hold (the player's gems and their tables).
public class EquipmentTests : IDisposable
{
    /// <summary>
    /// Owner uid written into every inventory and gem row, and the host player's uid, so that rows
    /// read through the "my item" lookups belong to the host.
    /// </summary>
    private const long Uid = 1001;

    public EquipmentTests()
    {
        // The uid is set before any rows are applied, so the rows fed later match the host player.
        PlayerData.inst.hostPlayer.SetUid(Uid);
        UseTable(ConfigManager.inst.DB_Items, "{\"1\":{\"id\":\"item_sword\",\"loc_name_id\":\"sword\",\"type\":\"equipment\"}," +
            "\"2\":{\"id\":\"item_iron\",\"loc_name_id\":\"iron\",\"type\":\"equipment\"}," +
            "\"3\":{\"id\":\"item_scroll\",\"loc_name_id\":\"scroll\",\"type\":\"equipment_layout\"}," +
            "\"4\":{\"id\":\"item_ruby\",\"loc_name_id\":\"ruby\",\"type\":\"equipment_gem\"}}");
        // Builds the main table in a loop. For example, type 1 adds
        // "101":{"id":"eq_1","type":1,"item_id":1}, and every entry after the first is preceded by
        // a comma. All six pieces therefore share item 1 (the sword) for their name and icon.
        var main = new StringBuilder("{");
        for (int type = 1; type <= 6; type++)
            main.Append(type > 1 ? "," : "").Append("\"" + (100 + type) + "\":{\"id\":\"eq_" + type + "\",\"type\":" + type + ",\"item_id\":1}");
        UseTable(ConfigManager.inst.GetEquipmentMain(BagType.Hero), main.Append("}").ToString());
        // Enhance rows for piece 101 only. Decomposing a piece at +1 sums the rows for levels 0
        // and 1 and leaves out level 2, as the decompose test's 150 steel shows.
        UseTable(ConfigManager.inst.GetEquipmentProperty(BagType.Hero),
            "{\"1\":{\"id\":\"101_0\",\"equip_id\":101,\"enhance_level\":0,\"steel_value\":100,\"scroll_value\":1,\"materials\":{\"2\":3}}," +
            "\"2\":{\"id\":\"101_1\",\"equip_id\":101,\"enhance_level\":1,\"steel_value\":50,\"scroll_value\":2,\"materials\":{\"2\":1}}," +
            "\"3\":{\"id\":\"101_2\",\"equip_id\":101,\"enhance_level\":2,\"steel_value\":70,\"scroll_value\":2}}");
        UseTable(ConfigManager.inst.GetEquipmentScroll(BagType.Hero), "{\"1\":{\"id\":\"scroll_101\",\"item_id\":3,\"equipment_id\":101,\"materials\":{\"2\":1}}}");
        UseTable(ConfigManager.inst.DB_EquipmentGem, "{\"1\":{\"id\":\"gem_ruby_1\",\"item_id\":4,\"type\":3,\"level\":1}}");
        UseTable(ConfigManager.inst.DB_EquipmentSuitEnhance,
            "{\"1\":{\"id\":\"res_3\",\"bag_type\":" + (int)BagType.Hero + ",\"enhance_level_req\":3,\"enhance_value\":0.05}," +
            "\"2\":{\"id\":\"res_6\",\"bag_type\":" + (int)BagType.Hero + ",\"enhance_level_req\":6,\"enhance_value\":0.1}}");
        // Feeds the data store an empty Hashtable with timestamp 0 once the tables are in place,
        // before the test adds its own rows.
        DBManager.inst.LoadDatas(new Hashtable(), 0);
    }

    /// <summary>
    /// Teardown runs after every test: open popups are closed and one frame ticks, then the player
    /// data is emptied and FreshConfig is called.
    /// </summary>
    public void Dispose()
    {
        UIManager.inst.CloseAllPopup();
        PlayerLoop.Tick(0.02f);
        DBManager.inst.LoadDatas(new Hashtable(), 0);
        TestGame.FreshConfig();
    }

    /// <summary>
    /// Config tables of different classes are filled through one helper. Reflection finds the
    /// public BuildDB(object) on the table's runtime type and passes it the parsed JSON. A table
    /// without that exact overload makes GetMethod return null, and the Invoke then throws a
    /// NullReferenceException.
    /// </summary>
    private static void UseTable(object table, string json)
    {
        table.GetType().GetMethod("BuildDB", new[] { typeof(object) }).Invoke(table, new object[] { Utils.Json2Object(json, true) });
    }

    /// <summary>
    /// Applies the JSON as a data update through UpdateDatas, merging the rows into what the store
    /// already holds rather than replacing it.
    /// </summary>
    private static void Apply(string json)
    {
        DBManager.inst.UpdateDatas(Utils.Json2Object(json, true), 0);
    }

    /// <summary>
    /// One inventory row for the host. Piece(1, 102, 1, false) gives
    /// {"item_id":1,"uid":1001,"internal_id":102,"enhanced":1,"equipped":false}. The item_id is
    /// what GetMyItemByItemID looks up, and internal_id picks the equipment main row, whose type
    /// decides the slot.
    /// </summary>
    private static string Piece(long itemId, long internalId, int enhanced, bool equipped)
    {
        return "{\"item_id\":" + itemId + ",\"uid\":" + Uid + ",\"internal_id\":" + internalId + ",\"enhanced\":" + enhanced + ",\"equipped\":" + (equipped ? "true" : "false") + "}";
    }

    [Fact]
    public void DecomposeShowsWhatThePieceGivesBackAndSendsTheDisassemble()
    {
        using (var session = new TestGame.Session())
        {
            // Gem 801 is inlaid in slot 1 of piece 5001. The piece points at main row 101 and is
            // at +1, which is the input behind the expected rewards.
            Apply("{\"gem\":[{\"gem_id\":801,\"uid\":1001,\"config_id\":1,\"level\":1,\"quantity\":1,\"slot_type\":3,\"inlaid\":true}]," +
                "\"inventory\":[{\"item_id\":5001,\"uid\":1001,\"internal_id\":101,\"enhanced\":1,\"inlaid_gems\":{\"1\":801}}]}");
            var popup = UIManager.inst.OpenPopup("Equipment/EquipmentDecomposePopup", new EquipmentDecomposePopup.Parameter
            {
                bagType = BagType.Hero,
                equipmentMainInfo = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(101),
                itemID = 5001,
            }) as EquipmentDecomposePopup;
            // One frame lets the opened popup fill the rewards preview before it is read.
            PlayerLoop.Tick(0.02f);

            // Levels 0 and 1 give back 150 steel; iron: 3 + 1 for the levels and 1 for the scroll;
            // the ruby set in the piece comes back too.
            Assert.Equal(150, RewardsCollectionAnimator.Instance.Ress[0].count);
            // Turns each item reward into "icon xcount" text, so the two rewards can be checked
            // without depending on their order.
            var items = RewardsCollectionAnimator.Instance.items.ConvertAll(x => x.icon + " x" + x.count);
            Assert.Equal(2, items.Count);
            Assert.Contains(ConfigManager.inst.DB_Items.GetItem(2).ImagePath + " x5", items);
            // Gem config 1 names item 4 in the gem table, so the ruby preview shows item 4's image
            // with the inlaid quantity of 1.
            Assert.Contains(ConfigManager.inst.DB_Items.GetItem(4).ImagePath + " x1", items);

            popup.OnDecomposeBtnClick();
            // The disassemble reply removes the row; the wait ends once item 5001 can no longer be
            // found in the hero inventory.
            session.RunUntil(() => DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(5001) == null);

            // One more frame before asserting that the popup has closed as well.
            PlayerLoop.Tick(0.02f);
            Assert.Null(DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(5001));
            Assert.Null(UIManager.inst.GetPopup("Equipment/EquipmentDecomposePopup"));
        }
    }

    [Fact]
    public void ScrollGetMorePopupRunsItsActionAndRemembersNotToRemindAgain()
    {
        // The remind flag is stored under a uid-prefixed PlayerPrefs key, so the key is deleted
        // for this uid first and the test starts with the flag unset. xUnit builds a new instance
        // per test, so the next test's constructor sets uid 1001 again.
        PlayerData.inst.hostPlayer.SetUid(15015);
        PlayerPrefs.DeleteKey("15015_EquipmentLayoutRemind");
        try
        {
            int asked = 0;
            var popup = UIManager.inst.OpenPopup("EquipmentLord/EquipmentScrollItemGetMorePopUp",
                new EquipmentScrollItemGetMorePopUp.OpenParameter { onClickGetMore = () => asked++ }) as EquipmentScrollItemGetMorePopUp;
            PlayerLoop.Tick(0.02f);
            Assert.False(RequireResourceManager.Instance.GetEquipmentLayoutRemind());

            popup.mainView.toggle.value = true;
            popup.OnClickGetMore();
            PlayerLoop.Tick(0.02f);

            Assert.Equal(1, asked);
            Assert.Null(UIManager.inst.GetPopup("EquipmentLord/EquipmentScrollItemGetMorePopUp"));
            Assert.True(RequireResourceManager.Instance.GetEquipmentLayoutRemind());
        }
        finally
        {
            // Deleted again in finally, so the stored flag never reaches a later run even when an
            // assertion fails.
            PlayerPrefs.DeleteKey("15015_EquipmentLayoutRemind");
        }
    }

    [Fact]
    public void TreasuryListsWornPiecesFirstThenByPriorityAndEnhanceLeavingOutPiecesOnSale()
    {
        // Overwrites the shared main table with two rows: 101 at priority 1 and 102 at priority 5.
        UseTable(ConfigManager.inst.GetEquipmentMain(BagType.Hero), "{\"101\":{\"id\":\"eq_1\",\"type\":1,\"item_id\":1,\"priority\":1}," +
            "\"102\":{\"id\":\"eq_2\",\"type\":2,\"item_id\":1,\"priority\":5}}");
        // Four pieces are applied: item 2 (row 101) worn at +0, items 1 and 3 (row 102) at +1 and
        // +4, and item 4 (row 102, +9) on sale.
        Apply("{\"inventory\":[" + Piece(1, 102, 1, false) + "," + Piece(2, 101, 0, true) + "," + Piece(3, 102, 4, false) + "," +
            "{\"item_id\":4,\"uid\":1001,\"internal_id\":102,\"enhanced\":9,\"in_sale\":true}]}");

        var list = EquipmentLordManager.Instance.GetAllEquipmentLordData();

        // The worn item 2 leads. Items 3 and 1 share row 102 and so share its priority, and the
        // higher enhance (+4) comes first. Item 4 is missing because it is on sale, despite its
        // +9.
        Assert.Equal(new long[] { 2, 3, 1 }, list.ConvertAll(x => x.inventoryItemData.itemId).ToArray());
        // The worn piece's action is to take it off.
        Assert.Equal(EquipmentLordDataVO.HandleState.remove, list[0].CanHandleState);
    }

    [Fact]
    public void WornSlotsComeFromTheEquippedPiecesOfEachType()
    {
        // Item 3 and item 2 both point at row 103, but only the equipped one (item 3) fills the
        // armor slot. No worn piece has the ring's type, so that slot reads 0.
        Apply("{\"hero\":{\"uid\":1001,\"level\":12},\"inventory\":[" + Piece(1, 101, 0, true) + "," + Piece(2, 103, 0, false) + "," + Piece(3, 103, 0, true) + "]}");

        Assert.Equal(12, PlayerData.inst.heroData.level);
        Assert.Equal(1, PlayerData.inst.heroData.equipments.GetSlotEquipID((int)HeroItemType.WEAPON));
        Assert.Equal(3, PlayerData.inst.heroData.equipments.GetSlotEquipID((int)HeroItemType.ARMOR));
        Assert.Equal(0, PlayerData.inst.heroData.equipments.GetSlotEquipID((int)HeroItemType.RING));
    }

    [Fact]
    public void ResonanceTierFollowsTheLowestEnhanceOfSixWornPieces()
    {
        var resonance = ConfigManager.inst.DB_EquipmentSuitEnhance;
        // Tiers exist at +3 and +6 for the hero bag. The lookup finds the highest tier at or below
        // a level, and the one above it, as the asserts show: below 3 there is none, at 5 it is
        // tier 3 with tier 6 above, and above 6 there is none. The DragonKnight bag has no rows at
        // all.
        Assert.Null(resonance.GetLessEqual(2, BagType.Hero));
        Assert.Equal(3, resonance.GetLessEqual(5, BagType.Hero).enhanceLevelReq);
        Assert.Equal(6, resonance.GetGreater(5, BagType.Hero).enhanceLevelReq);
        Assert.Null(resonance.GetGreater(6, BagType.Hero));
        Assert.Null(resonance.GetLessEqual(9, BagType.DragonKnight));

        // Five pieces at +4 worn: no tier. Putting on a sixth at +3 reaches the +3 tier.
        var rows = new List<string>();
        // Types 1–5 map to rows 101–105, worn at +4, so five slots are filled. The sixth, type 6
        // at +3, is not yet worn.
        for (int type = 1; type <= 5; type++)
            rows.Add(Piece(type, 100 + type, 4, true));
        rows.Add(Piece(6, 106, 3, false));
        Apply("{\"inventory\":[" + string.Join(",", rows) + "]}");
        var sixth = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(6);

        // Passing the sixth piece as the one put on and null as the one taken off: with six worn,
        // the lowest enhance is min(4, 3) = 3, which reaches the +3 tier. Nothing was held before,
        // so nothing is lost.
        Utils.GetEquipmentBenefitChangedInfo(BagType.Hero, sixth, null, out var removed, out var added, out var gained, out var lost);
        Assert.Equal(3, gained.enhanceLevelReq);
        Assert.Null(lost);

        // Worn at +3, taking it off loses the tier; enhancing it from +2 to +3 gained it.
        Apply("{\"inventory\":[" + Piece(6, 106, 3, true) + "]}");
        // The arguments are reversed here: nothing put on and the sixth taken off. Five worn
        // pieces no longer count for a tier, so tier 3 is lost and none is gained.
        Utils.GetEquipmentBenefitChangedInfo(BagType.Hero, null, sixth, out removed, out added, out gained, out lost);
        Assert.Null(gained);
        Assert.Equal(3, lost.enhanceLevelReq);
        // Compares the tier at the piece's level before and after its last enhance. At +2 the
        // lowest of the six is 2, below the first tier, so before is null; at +3 it is tier 3.
        Utils.GetEquipmentBenefitChangeInfoAfterEnhancement(BagType.Hero, sixth, out var before, out var after);
        Assert.Null(before);
        Assert.Equal(3, after.enhanceLevelReq);
    }

    [Fact]
    public void GemsLeaveWhenUsedUpAndInlaidGemsAreNotEdible()
    {
        // All three gems use config 1 with slot_type 3, which the lord queries below match. Gem 1
        // is inlaid (quantity 2), gem 2 carries 5 exp, and gem 3 is plain.
        Apply("{\"gem\":[{\"gem_id\":1,\"uid\":1001,\"config_id\":1,\"quantity\":2,\"slot_type\":3,\"inlaid\":true}," +
            "{\"gem_id\":2,\"uid\":1001,\"config_id\":1,\"quantity\":1,\"slot_type\":3,\"exp\":5}," +
            "{\"gem_id\":3,\"uid\":1001,\"config_id\":1,\"quantity\":1,\"slot_type\":3}]}");

        Assert.Equal(GemConstant.GemType.POLYGON_3, DBManager.inst.DB_Gems.Get(1).GemType);
        // Inlaid gem 1 is never offered to be eaten. With -1 both free gems come back in id order;
        // passing 2 leaves gem 2 itself out of the list.
        Assert.Equal(new long[] { 2, 3 }, DBManager.inst.DB_Gems.GetEdibleGems(GemConstant.SlotType.lord, -1).ConvertAll(x => x.ID).ToArray());
        Assert.Equal(new long[] { 3 }, DBManager.inst.DB_Gems.GetEdibleGems(GemConstant.SlotType.lord, 2).ConvertAll(x => x.ID).ToArray());
        // This list ignores inlaying but drops gem 2 because it holds exp.
        Assert.Equal(new long[] { 1, 3 }, DBManager.inst.DB_Gems.GetAllNoExpGems(GemConstant.SlotType.lord).ConvertAll(x => x.ID).ToArray());

        // A row is dropped either by "removed":true or by a quantity of 0. Afterwards only the
        // inlaid gem 1 remains, and it is not edible, so the list is empty.
        Apply("{\"gem\":[{\"gem_id\":2,\"removed\":true},{\"gem_id\":3,\"quantity\":0}]}");
        Assert.Null(DBManager.inst.DB_Gems.Get(2));
        Assert.Null(DBManager.inst.DB_Gems.Get(3));
        Assert.Empty(DBManager.inst.DB_Gems.GetEdibleGems(GemConstant.SlotType.lord, -1));
    }

    [Fact]
    public void GemHandbookListsTheEntriesOfTheSlotTypesCategories()
    {
        // Two lord categories with priorities 2 and 1, and one dragon_knight category.
        UseTable(ConfigManager.inst.DB_GemHandbookSort, "{\"1\":{\"id\":\"s_lord_b\",\"slot_type\":\"lord\",\"priority\":2}," +
            "\"2\":{\"id\":\"s_lord_a\",\"slot_type\":\"lord\",\"priority\":1},\"3\":{\"id\":\"s_dk\",\"slot_type\":\"dragon_knight\",\"priority\":1}}");
        // Each entry names its category by sort_id: ruby in the lord category with priority 2,
        // opal in the lord category with priority 1, and rune in the dragon_knight one.
        UseTable(ConfigManager.inst.DB_GemHandbook, "{\"11\":{\"id\":\"ruby\",\"sort_id\":\"1\",\"name\":\"ruby\"}," +
            "\"12\":{\"id\":\"opal\",\"sort_id\":\"2\",\"name\":\"opal\"},\"13\":{\"id\":\"rune\",\"sort_id\":\"3\",\"name\":\"rune\"}}");

        var popup = UIManager.inst.OpenPopup("Gem/EquipmentGemHandbookPopup",
            new EquipmentGemHandbookPopup.Parameter { slotType = GemConstant.SlotType.lord }) as EquipmentGemHandbookPopup;
        PlayerLoop.Tick(0.02f);

        Assert.True(popup.gemhandbookContent.gameObject.activeSelf);
        Assert.False(popup.runeHandbookContent.gameObject.activeSelf);
        var shown = new List<string>();
        foreach (UILabel label in popup.gemhandbookContent.GetComponentsInChildren<UILabel>())
            shown.Add(label.text);
        // Only the lord entries appear, ordered by their category's priority: opal (priority 1)
        // before ruby (priority 2). Rune belongs to the dragon_knight category and is left out.
        Assert.Equal(new[] { "opal", "ruby" }, shown.ToArray());
    }

    /// <summary>Logs in against a stand-in serving data/server.json (its "Equipment:disassemble" reply).</summary>
    [Fact]
    public void LordEquipmentShowsThePieceAndEnhancesItAtTheForge()
    {
        using (var session = new TestGame.Session())
        {
            // Enhancing needs a forge; the next level costs nothing here.
            UseTable(ConfigManager.inst.DB_Building, "{\"90\":{\"id\":\"forge_1\",\"type\":\"forge\",\"type_id\":9,\"level\":1}}");
            UseTable(ConfigManager.inst.DB_Items, "{\"1\":{\"id\":\"item_sword\",\"loc_name_id\":\"sword\",\"type\":\"equipment\"}}");
            UseTable(ConfigManager.inst.GetEquipmentMain(BagType.Hero), "{\"101\":{\"id\":\"eq_1\",\"type\":1,\"item_id\":1}}");
            // Enhance rows for +0 and +1 only, with empty benefits and no materials or steel, so
            // the step to +1 has no cost to check.
            UseTable(ConfigManager.inst.GetEquipmentProperty(BagType.Hero),
                "{\"1\":{\"id\":\"101_0\",\"equip_id\":101,\"enhance_level\":0,\"benefits\":{}},\"2\":{\"id\":\"101_1\",\"equip_id\":101,\"enhance_level\":1,\"benefits\":{}}}");
            Apply("{\"hero\":{\"uid\":1001,\"level\":1},\"city_map\":[{\"building_id\":9,\"uid\":1001,\"city_id\":2001,\"type_id\":9,\"level\":1}]," +
                "\"inventory\":[" + Piece(5101, 101, 0, true) + "]}");
            var piece = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(5101);
            // Both prefabs load panels by path, so those paths are set before the dialog and the
            // enhance popup open.
            PanelPaths("Prefab/UI/Dialogs/EquipmentLord/EquipmentLordMainDialog");
            PanelPaths("Prefab/UI/Popups/EquipmentLord/EquipmentLordEnhancePopup");
            var dlg = UIManager.inst.OpenDlg("EquipmentLord/EquipmentLordMainDialog", new EquipmentLordMainDialog.OpenParameter
            {
                bagType = BagType.Hero,
                equipmentType = HeroItemType.WEAPON,
                inventoryItemData = piece,
            }) as EquipmentLordMainDialog;
            PlayerLoop.Tick(0.02f);

            // The only listed piece is the worn one. Its name comes through row 101's item_id 1,
            // so the label reads "sword" even though the inventory item is 5101.
            dlg.OnClickItem(EquipmentLordManager.Instance.GetAllEquipmentLordData()[0], true);
            Assert.Equal("sword", dlg.mainView.equipmentInfo.nameLabel.text);

            dlg.OnClickEnhanceBtn();
            var enhance = (EquipmentLordEnhancePopup)UIManager.inst.GetPopup("EquipmentLord/EquipmentLordEnhancePopup");
            enhance.OnClickEnhanceBtn();
            // Both conditions are waited on together, because the data change and the success
            // popup may show up on different frames.
            session.RunUntil(() => piece.enhanced == 1 && UIManager.inst.GetPopup("EquipmentLord/EquipmentLordSuccessPopup") != null);

            Assert.Equal(1, piece.enhanced);
            Assert.NotNull(UIManager.inst.GetPopup("EquipmentLord/EquipmentLordSuccessPopup"));
            UIManager.inst.CloseDlg();
        }
    }

    [Fact]
    public void SettingAGemWhileTheLordScreenShowsAnEmptyTabRaisesNoError()
    {
        using (var session = new TestGame.Session())
        {
            Apply("{\"hero\":{\"uid\":1001,\"level\":1},\"gem\":[{\"gem_id\":812,\"uid\":1001,\"config_id\":1,\"quantity\":1,\"slot_type\":3}]," +
                "\"inventory\":[" + Piece(5101, 101, 0, true) + "]}");
            var piece = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(5101);
            PanelPaths("Prefab/UI/Dialogs/EquipmentLord/EquipmentLordMainDialog");
            // The helmet tab: no helmet is owned, so no piece is selected.
            UIManager.inst.OpenDlg("EquipmentLord/EquipmentLordMainDialog", new EquipmentLordMainDialog.OpenParameter
            {
                bagType = BagType.Hero,
                equipmentType = HeroItemType.HELMET,
            });
            PlayerLoop.Tick(0.02f);

            var errors = new List<string>();
            // Records only exceptions whose stack trace goes through the lord dialog. It is
            // attached just for the inlay and the frame after, then detached.
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception && trace.Contains("EquipmentLordMainDialog")) errors.Add(text); };
            Application.logMessageReceived += log;
            // The dialog stays open on the helmet tab with no piece selected while the weapon
            // piece gets gem 812 in slot 1.
            GemManager.Instance.InlayGem(DBManager.inst.DB_Gems.Get(812), piece, 1);
            session.RunUntil(() => piece.inlaidGems.GetGemOnSlot(1) != null);
            PlayerLoop.Tick(0.02f);
            Application.logMessageReceived -= log;
            Assert.Empty(errors);
            UIManager.inst.CloseDlg();
        }
    }

    [Fact]
    public void PolishShowsThePiecesPropertyAndSendsTheRefine()
    {
        using (var session = new TestGame.Session())
        {
            // The sword at its top enhance level, one attack property (group 1, level 0 of 5), one
            // polish stone a refine.
            UseTable(ConfigManager.inst.DB_Items, "{\"1\":{\"id\":\"item_sword\",\"loc_name_id\":\"sword\",\"type\":\"equipment\"}," +
                "\"7301\":{\"id\":\"item_polish_stone\",\"loc_name_id\":\"stone\",\"type\":\"resource\"}}");
            UseTable(ConfigManager.inst.GetEquipmentMain(BagType.Hero), "{\"101\":{\"id\":\"eq_1\",\"type\":1,\"item_id\":1,\"loc_name_id\":\"sword\"}}");
            UseTable(ConfigManager.inst.GetEquipmentProperty(BagType.Hero), "{\"1\":{\"id\":\"101_0\",\"equip_id\":101,\"enhance_level\":0,\"benefits\":{}}}");
            // The property table is built with a direct BuildDB call; entry 3001 is the attack
            // property the polish rows raise.
            ConfigManager.inst.DB_Properties.BuildDB(Utils.Json2Object("{\"3001\":{\"id\":\"troop_attack_percent\",\"name\":\"prop_attack\"}}", true));
            // Piece 101's first polish group is group 1, and one item 7301 pays for a refine. The
            // player holds 2 of them, applied below.
            UseTable(ConfigManager.inst.DB_EquipmentBaptize, "{\"1\":{\"id\":\"b101\",\"equip_id\":101,\"baptize_group_1\":1,\"normal_item_id_1\":7301,\"normal_item_value_1\":1}}");
            UseTable(ConfigManager.inst.DB_EquipmentBaptizeGroup, "{\"1\":{\"id\":\"g1\",\"level_limit\":5}}");
            // Group 1 gives 10 attack at level 0, 20 at level 1 and 50 at its limit of 5. The
            // piece starts at refine level 0.
            UseTable(ConfigManager.inst.DB_EquipmentBaptizeLevel, "{\"1\":{\"id\":\"g1_0\",\"baptize_group\":1,\"baptize_level\":0,\"Benefits\":{\"3001\":10}}," +
                "\"2\":{\"id\":\"g1_1\",\"baptize_group\":1,\"baptize_level\":1,\"Benefits\":{\"3001\":20}}," +
                "\"3\":{\"id\":\"g1_5\",\"baptize_group\":1,\"baptize_level\":5,\"Benefits\":{\"3001\":50}}}");
            Apply("{\"inventory\":[{\"item_id\":5101,\"uid\":1001,\"internal_id\":101,\"enhanced\":0,\"refine_levels\":[0]}]," +
                "\"item\":[{\"item_id\":7301,\"uid\":1001,\"quantity\":2}]}");
            // The prefab's rows: a piece, a property, a material.
            var prefab = (AssetManager.Instance.Load("Prefab/UI/Dialogs/EquipmentPolish/EquipmentPolishMainDlg") as GameObject).GetComponent<EquipmentPolishMainDlg>();
            prefab._equipmentTemplate.GetComponent<EquipmentPolishRender>();
            prefab._propertyTemplate.GetComponent<EquipmentPolishPropertyRender>();
            prefab._itemTemplate.GetComponent<EquipmentPolishItemRender>();
            // Each of the two buttons that has no UILabel anywhere under it gets a new child
            // object carrying one.
            foreach (var button in new[] { prefab._polishButton, prefab._resetButton })
                if (button.GetComponentInChildren<UILabel>() == null)
                    new GameObject("label").AddComponent<UILabel>().transform.SetParent(button.transform);
            var dlg = UIManager.inst.OpenDlg("EquipmentPolish/EquipmentPolishMainDlg", new EquipmentPolishMainDlg.OpenParamter
            {
                inventoryItemData = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(5101),
            }) as EquipmentPolishMainDlg;
            PlayerLoop.Tick(0.02f);
            Assert.Equal("sword", dlg._equipmentLabel.text);
            // The attack row, 10 of its limit 50, shows no completion effect.
            var row = dlg._propertyGrid.GetComponentInChildren<EquipmentPolishPropertyRender>();
            Assert.DoesNotContain(row._progressSlider.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("fx_EquipmentPolish_ben0"));

            dlg.OnPolishBtnClicked();
            session.RunUntil(() => UIManager.inst.GetPopup("EquipmentPolish/EquipmentPolishComfirmPopup") != null);

            // One refine raises the first group from level 0 to 1, which the stored list of refine
            // levels shows.
            Assert.Equal(new List<int> { 1 }, DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(5101).CurrentRefineLevelList);
            Assert.NotNull(UIManager.inst.GetPopup("EquipmentPolish/EquipmentPolishComfirmPopup"));
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
        }
    }

    // The panels a prefab loads by path (benefits, gems, baptize, suit), named after their field.
    private static void PanelPaths(string prefabPath)
    {
        // Maps each loader object's name to the panel prefab it loads. A LoadPrefabPool under a
        // child whose name is not listed makes the lookup throw KeyNotFoundException.
        var names = new Dictionary<string, string>
        {
            { "benefitsLoad", "EquipmentLordBenefitsInfo" }, { "gemLoad", "EquipmentLordGemInfo" },
            { "baptizeLoad", "EquipmentLordBaptizeInfo" }, { "suitLoad", "EquipmentLordSuitInfo" },
        };
        var prefab = AssetManager.Instance.Load(prefabPath) as GameObject;
        // Passing true also visits inactive children, so loaders on hidden parts of the prefab get
        // a path too.
        foreach (var load in prefab.GetComponentsInChildren<LoadPrefabPool>(true))
            load.prefabPath = "Prefab/UI/Common/" + names[load.gameObject.name];
    }

    [Fact]
    public void AListTileOfAnUnequippedPieceShowsNoRedDot()
    {
        Apply("{\"inventory\":[" + Piece(5101, 101, 0, false) + "]}");
        // A tile as the equipment list makes it: a copy of its template, fed the piece.
        var template = AssetManager.Instance.Load("Prefab/UI/Common/EquipmentRender") as GameObject;
        // The copy is made under a fresh parent with NGUITools.AddChild, as the list builds its
        // tiles.
        var tile = NGUITools.AddChild(new GameObject("grid"), template).GetComponent<EquipmentRender>();
        // Fed row 101, 0, the hero bag and item 5101, matching the unworn piece applied above.
        tile.FeedData(new EquipmentComponentData(101, 0, BagType.Hero, 5101));
        Assert.False(tile.redDot.activeSelf);
    }

    [Fact]
    public void EnhancingWithoutAForgeOnlySaysSo()
    {
        // Enhance rows for +0 and +1, and the piece is worn at +0, but no city_map row gives a
        // forge building.
        UseTable(ConfigManager.inst.GetEquipmentProperty(BagType.Hero),
            "{\"1\":{\"id\":\"101_0\",\"equip_id\":101,\"enhance_level\":0,\"benefits\":{}},\"2\":{\"id\":\"101_1\",\"equip_id\":101,\"enhance_level\":1,\"benefits\":{}}}");
        Apply("{\"hero\":{\"uid\":1001,\"level\":1},\"inventory\":[" + Piece(5101, 101, 0, true) + "]}");
        PanelPaths("Prefab/UI/Popups/EquipmentLord/EquipmentLordEnhancePopup");
        var popup = UIManager.inst.OpenPopup("EquipmentLord/EquipmentLordEnhancePopup", new EquipmentLordEnhancePopup.OpenParameter
        {
            dataVO = EquipmentLordManager.Instance.GetAllEquipmentLordData().Find(x => x.inventoryItemData != null && x.inventoryItemData.itemId == 5101),
        }) as EquipmentLordEnhancePopup;
        PlayerLoop.Tick(0.02f);

        // Runs without a Session: the click shows the no-forge toast, and nothing is sent, so the
        // piece stays at +0.
        popup.OnClickEnhanceBtn();

        Assert.Equal("toast_no_forge_build", UIManager.inst.toast.label.text);
        Assert.Equal(0, DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(5101).enhanced);
    }
}
