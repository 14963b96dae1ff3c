/*
 * Tests data handling. The constructor resets the game, points Resources at the repo data folder,
 * loads a player with gold, an alliance, city food and wood, and two item stacks, then rebuilds
 * the game config, item and shop tables from small rows. The facts cover building a table from
 * rows, loading tables from a folder, applying reply data with change events, and computing what a
 * resource requirement lacks. Dispose reloads those tables and the task reward table from the
 * shipped files. GetMoreTests instead logs in fully and follows the carnival's get-more popup into
 * the world map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using DB;
using Xunit;

// Data: config tables built from rows, the player's tables updated from a reply's "data",
// and the not-enough-resource popup's list of what the player lacks.
public class DataTests : IDisposable
{
    /// <summary>
    /// Items 5001 (quantity 1) and 5003 (quantity 2) are what the lack facts compare against. 5003
    /// has no row in the rebuilt item table.
    /// </summary>
    public DataTests()
    {
        TestGame.Reset();
        UnityEngine.Resources.DataFolder = RepoData();
        PlayerData.inst.hostPlayer.SetUid(1001);
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":{\"uid\":1001,\"name\":\"Lord\",\"alliance_id\":7,\"currency\":{\"gold\":500}}," +
            "\"city\":{\"city_id\":2001,\"uid\":1001,\"resources\":{\"food\":10000,\"wood\":10000}}," +
            "\"alliance\":{\"alliance_id\":7,\"name\":\"Knights\"}," +
            "\"item\":[{\"item_id\":5001,\"quantity\":1},{\"item_id\":5003,\"quantity\":2}]}", true), 0);
        // Conversion rates of 100 food or 100 wood per gold.
        Rebuild(ConfigManager.inst.DB_GameConfig,
            "{\"1\":{\"id\":\"food_per_gold\",\"value\":100},\"2\":{\"id\":\"wood_per_gold\",\"value\":100}}");
        // 5001 is sold in the shop at 10 gold and 5002 is not.
        Rebuild(ConfigManager.inst.DB_Items,
            "{\"5001\":{\"id\":\"item_speedup\",\"type\":\"marchspeed\"},\"5002\":{\"id\":\"item_rare\"}}");
        Rebuild(ConfigManager.inst.DB_Shop, "{\"6001\":{\"id\":\"shopitem_speedup\",\"item_id\":5001,\"price\":10,\"is_sell\":1}}");
    }

    /// <summary>
    /// DB_KDActivityTaskRewards is reloaded too because the first fact rebuilds it.
    /// </summary>
    public void Dispose()
    {
        // Back to the shipped tables for the tests that follow.
        Rebuild(ConfigManager.inst.DB_GameConfig, ConfigManager.LoadTable("game_config"));
        Rebuild(ConfigManager.inst.DB_Items, ConfigManager.LoadTable("item"));
        Rebuild(ConfigManager.inst.DB_Shop, ConfigManager.LoadTable("shop"));
        Rebuild(ConfigManager.inst.DB_KDActivityTaskRewards, ConfigManager.LoadTable("kd_activity_task_rewards"));
    }

    /// <summary>
    /// CallerFilePath fills in this source file's path, and the data folder is two directories
    /// above it.
    /// </summary>
    private static string RepoData([CallerFilePath] string here = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "data"));
    }

    private static void Rebuild<T>(ConfigBase<T> table, string json) where T : BaseInfo
    {
        Rebuild(table, Utils.Json2Object(json, true));
    }

    private static void Rebuild<T>(ConfigBase<T> table, object rows) where T : BaseInfo
    {
        table.Clear();
        table.BuildDB(rows);
    }

    [Fact]
    public void TableBuiltFromRowsFindsEachRowByIdAndInternalIdInOrder()
    {
        ConfigKDActivityTaskRewards table = ConfigManager.inst.DB_KDActivityTaskRewards;
        // Rows are given out of order (30, 10, 20), with weight as a string in one row and missing
        // in another, and Rewards only on reward_c.
        Rebuild(table,
            "{\"30\":{\"id\":\"reward_c\",\"task_rewards_group\":\"g2\",\"weight\":\"15\",\"Rewards\":{\"5002\":1,\"5001\":4}}," +
            "\"10\":{\"id\":\"reward_a\",\"task_rewards_group\":\"g1\",\"weight\":5}," +
            "\"20\":{\"id\":\"reward_b\",\"task_rewards_group\":\"g1\"}}");

        // InfoList comes back sorted by internal id, and the id and the internal id find the same
        // object.
        Assert.Equal(new long[] { 10, 20, 30 }, table.InfoList.ConvertAll(x => x.internalId).ToArray());
        Assert.Same(table.GetData("reward_c"), table.GetData(30));
        Assert.Equal("g2", table.GetData(30).taskRewardsGroup);
        // Traced: the string "15" reads as 15, a missing weight as 0, and missing Rewards as null.
        Assert.Equal(15, table.GetData("reward_c").weight);
        Assert.Equal(0, table.GetData("reward_b").weight);
        Assert.Null(table.GetData("reward_b").Rewards);
        List<Reward.RewardsValuePair> rewards = table.GetData(30).Rewards.GetRewards();
        // Rewards come back ordered by item id (5001 before 5002), whatever order the JSON gives
        // them in.
        Assert.Equal(new long[] { 5001, 5002 }, rewards.ConvertAll(x => x.internalID).ToArray());
        Assert.Equal(4, rewards[0].value);
        // An unknown id and an unknown internal id both give null rather than throwing.
        Assert.Null(table.GetData("reward_x"));
        Assert.Null(table.GetData(40));
    }

    [Fact]
    public void TablesLoadFromTheDataFolderOnFirstUse()
    {
        // A temporary folder with only two table files, under TextAsset/Config.
        string dir = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N"));
        string tables = Path.Combine(dir, "TextAsset", "Config");
        Directory.CreateDirectory(tables);
        File.WriteAllText(Path.Combine(tables, "game_config.json"), "{\"1\":{\"id\":\"time_per_gold\",\"value\":60}}");
        File.WriteAllText(Path.Combine(tables, "shop.json"), "{\"6001\":{\"id\":\"shopitem_speedup_5m\",\"item_id\":5001,\"price\":10}}");
        UnityEngine.Resources.DataFolder = dir;
        // FreshAssets is called after each change of DataFolder, here and again in finally.
        TestGame.FreshAssets();
        try
        {
            // A new ConfigManager reads the tables from the current data folder on first use. A
            // table whose file is absent is empty.
            var config = new ConfigManager();

            Assert.Equal(60, config.DB_GameConfig.GetIntValue("time_per_gold"));
            Assert.Equal(5001, config.DB_Shop.GetShopData("shopitem_speedup_5m").ItemInfo.internalId);
            // No file: an empty table.
            Assert.Null(config.DB_Building.GetData("stronghold_1"));
        }
        finally
        {
            UnityEngine.Resources.DataFolder = RepoData();
            TestGame.FreshAssets();
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ReplyDataUpdatesTheTablesAndThePlayer()
    {
        var changedItems = new List<long>();
        var removedItems = new List<long>();
        Action<long> onChanged = id => changedItems.Add(id);
        Action<long> onRemoved = id => removedItems.Add(id);
        DBManager.inst.DB_Item.onDataChanged += onChanged;
        DBManager.inst.DB_Item.onDataRemoved += onRemoved;
        try
        {
            // The second argument is 1 here, against 0 for the constructor's LoadDatas. The reply
            // carries only the uid and gold, so the name, alliance and resources loaded earlier
            // must survive.
            DBManager.inst.UpdateDatas(Utils.Json2Object(
                "{\"user\":{\"uid\":1001,\"currency\":{\"gold\":200}}," +
                "\"item\":[{\"item_id\":5001,\"quantity\":0},{\"item_id\":5002,\"quantity\":4},{\"item_id\":5003,\"quantity\":2}]}", true), 1);
        }
        finally
        {
            // Unsubscribed in finally so that the handlers do not outlive this fact.
            DBManager.inst.DB_Item.onDataChanged -= onChanged;
            DBManager.inst.DB_Item.onDataRemoved -= onRemoved;
        }

        Assert.Equal(1001, PlayerData.inst.uid);
        Assert.Equal("Lord", PlayerData.inst.userData.userName);
        Assert.Equal(200, PlayerData.inst.hostPlayer.Currency);
        Assert.Equal("Knights", PlayerData.inst.allianceData.allianceFullName);
        Assert.Equal(10000, PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.FOOD));
        Assert.Equal(0, ItemBag.Instance.GetItemCount(5001));
        Assert.Equal(4, ItemBag.Instance.GetItemCount("item_rare"));
        // Traced: 5001 going from 1 to 0 fires both removed and changed, 5002 going from 0 to 4
        // fires changed, and 5003 staying at 2 fires nothing.
        Assert.Equal(new long[] { 5001 }, removedItems.ToArray());
        Assert.Equal(new long[] { 5001, 5002 }, changedItems.ToArray());
    }

    [Fact]
    public void NotEnoughResourcePopupListsWhatThePlayerLacks()
    {
        // Traced against the fixture: food 12050 against 10000 lacks 2050, and wood 500 is
        // covered. Item 5001 needs 3 with 1 owned, so it lacks 2 at 10 gold each, which is 20
        // gold. Item 5003 needs 2 with 2 owned, so it does not lack.
        var require = new List<ResourceVO>
        {
            new ResourceVO(ResourceType.Food, -1, 12050),
            new ResourceVO(ResourceType.Wood, -1, 500),
            new ResourceVO(ResourceType.Item, 5001, 3),
            new ResourceVO(ResourceType.Item, 5003, 2),
        };
        List<ResourceVO> lacking = null;

        UI.NeedResourceState state = RequireResourceManager.Instance.GetResourceState(require, ref lacking);

        // Every lack has a gold cost here, and the state is AllCanGold. The item's shopInfo is the
        // shop row that sells 5001.
        Assert.Equal(UI.NeedResourceState.AllCanGold, state);
        Assert.Equal(new[] { ResourceType.Food, ResourceType.Item }, lacking.ConvertAll(x => x.resourceType).ToArray());
        Assert.Equal(new double[] { 2050, 2 }, lacking.ConvertAll(x => x.lackCount).ToArray());
        Assert.Equal(new double[] { 20.5 + 1, 2 * 10 }, lacking.ConvertAll(x => x.costGold).ToArray());
        Assert.Same(ConfigManager.inst.DB_Shop.GetShopData("shopitem_speedup"), lacking[1].shopInfo);
    }

    [Fact]
    public void UnknownItemIsNeitherOwnedNorListedAsLacking()
    {
        // 999999 has no row in the item table.
        var unknown = new ResourceVO(ResourceType.Item, 999999, 5);
        List<ResourceVO> lacking = null;

        // An unknown item stays in state None and adds nothing. With nothing lacking, the state is
        // AllEnough and the lacking list is left null rather than made empty.
        UI.NeedResourceState state = RequireResourceManager.Instance.GetResourceState(new List<ResourceVO> { unknown }, ref lacking);

        Assert.Null(ConfigManager.inst.DB_Items.GetItem(999999));
        Assert.Equal(0, ItemBag.Instance.GetItemCount(999999));
        Assert.Equal(ResourceState.None, unknown.state);
        Assert.Equal(UI.NeedResourceState.AllEnough, state);
        Assert.Null(lacking);
    }
}

// The get-more popup from the start: the holiday carnival's get-more button (normal coins)
// lists the coin's drop sources (special_item_drop_group) and a row's button goes there.
public class GetMoreTests
{
    [Fact]
    public void GetMoreFreePopup_ListsTheCarnivalCoinsDropSourcesAndARowGoesToTheMap()
    {
        // Reloads the shipped tables first so that the login sees the data folder's own rows.
        TestGame.FreshConfig();
        using (new TestGame.Session())
        {
            // Finds the carnival entrance among the public HUD's entrances by its clone name and
            // waits until the HUD is visible.
            UnityEngine.GameObject entrance = System.Linq.Enumerable.First(UI.UIManager.inst.publicHUD.Entrances, go => go.name == "HolidayCarnivalHUD(Clone)");
            HolidayCarnivalHUD hud = entrance.GetComponent<HolidayCarnivalHUD>();
            ActivitiesTests.RunUntil(() => hud.Visible);
            TestGame.Touch(hud.rootNode);
            var dlg = Assert.IsType<HolidayCarnivalDlg>(UI.UIManager.inst.GetTopController());
            // Picks the first category tab before pressing get-more, so the popup lists that tab's
            // coin.
            TestGame.Touch(dlg.transform.Find("m_topCategoryTab/buttons0").gameObject);
            TestGame.Touch(dlg.transform.Find("m_getMoreBtn").gameObject);

            var popup = Assert.IsType<GetMoreFreePopup>(UI.UIManager.inst.GetTopController());
            ClueItemView[] rows = popup.m_Grid.GetComponentsInChildren<ClueItemView>(false);
            Assert.Equal(new[] { "event_festival_fever_kill_monster", "id_gather" },
                System.Array.ConvertAll(rows, r => r.transform.Find("m_name_txt").GetComponent<UILabel>().text));
            // The first row's button leaves the city: the fact waits for PVP mode and expects the
            // popup to be gone.
            TestGame.Touch(rows[0].transform.Find("m_btn").gameObject);
            ActivitiesTests.RunUntil(() => GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode);
            Assert.False(UI.UIManager.inst.IsPopupExist("GetMoreFreePopup"));
            Assert.Equal(GameEngine.GameMode.PVPMode, GameEngine.Instance.CurrentGameMode);
        }
    }
}
