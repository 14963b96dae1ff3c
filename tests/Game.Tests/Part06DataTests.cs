using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;
using Xunit;

// Part 06, data: config tables built from rows, the player's tables updated from a reply's "data",
// and the not-enough-resource popup's list of what the player lacks.
public class Part06DataTests : IDisposable
{
    public Part06DataTests()
    {
        PlayerData.inst.hostPlayer.SetUid(1001);
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":{\"uid\":1001,\"name\":\"Lord\",\"alliance_id\":7,\"currency\":{\"gold\":500}}," +
            "\"city\":{\"city_id\":2001,\"uid\":1001,\"resources\":{\"food\":10000,\"wood\":10000}}," +
            "\"alliance\":{\"alliance_id\":7,\"name\":\"Knights\"}," +
            "\"item\":[{\"item_id\":5001,\"quantity\":1},{\"item_id\":5003,\"quantity\":2}]}", true), 0);
        Rebuild(ConfigManager.inst.DB_GameConfig,
            "{\"1\":{\"id\":\"food_per_gold\",\"value\":100},\"2\":{\"id\":\"wood_per_gold\",\"value\":100}}");
        Rebuild(ConfigManager.inst.DB_Items,
            "{\"5001\":{\"id\":\"item_speedup\",\"type\":\"marchspeed\"},\"5002\":{\"id\":\"item_rare\"}}");
        Rebuild(ConfigManager.inst.DB_Shop, "{\"6001\":{\"id\":\"shopitem_speedup\",\"item_id\":5001,\"price\":10,\"is_sell\":1}}");
    }

    public void Dispose()
    {
        UI.UIManager.inst.CloseAllPopup();
        PlayerLoop.Tick(0.02f);
    }

    private static void Rebuild<T>(ConfigBase<T> table, string json) where T : BaseInfo
    {
        table.Clear();
        table.BuildDB(Utils.Json2Object(json, true));
    }

    [Fact]
    public void TableBuiltFromRowsFindsEachRowByIdAndInternalIdInOrder()
    {
        ConfigKDActivityTaskRewards table = ConfigManager.inst.DB_KDActivityTaskRewards;
        Rebuild(table,
            "{\"30\":{\"id\":\"reward_c\",\"task_rewards_group\":\"g2\",\"weight\":\"15\",\"Rewards\":{\"5002\":1,\"5001\":4}}," +
            "\"10\":{\"id\":\"reward_a\",\"task_rewards_group\":\"g1\",\"weight\":5}," +
            "\"20\":{\"id\":\"reward_b\",\"task_rewards_group\":\"g1\"}}");

        Assert.Equal(new long[] { 10, 20, 30 }, table.InfoList.ConvertAll(x => x.internalId).ToArray());
        Assert.Same(table.GetData("reward_c"), table.GetData(30));
        Assert.Equal("g2", table.GetData(30).taskRewardsGroup);
        Assert.Equal(15, table.GetData("reward_c").weight);
        Assert.Equal(0, table.GetData("reward_b").weight);
        Assert.Null(table.GetData("reward_b").Rewards);
        List<Reward.RewardsValuePair> rewards = table.GetData(30).Rewards.GetRewards();
        Assert.Equal(new long[] { 5001, 5002 }, rewards.ConvertAll(x => x.internalID).ToArray());
        Assert.Equal(4, rewards[0].value);
        Assert.Null(table.GetData("reward_x"));
        Assert.Null(table.GetData(40));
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
            DBManager.inst.UpdateDatas(Utils.Json2Object(
                "{\"user\":{\"uid\":1001,\"currency\":{\"gold\":200}}," +
                "\"item\":[{\"item_id\":5001,\"quantity\":0},{\"item_id\":5002,\"quantity\":4},{\"item_id\":5003,\"quantity\":2}]}", true), 1);
        }
        finally
        {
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
        Assert.Equal(new long[] { 5001 }, removedItems.ToArray());
        Assert.Equal(new long[] { 5001, 5002 }, changedItems.ToArray());
    }
}
