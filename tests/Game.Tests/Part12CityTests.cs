using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using Xunit;

// Part 12, the city's buildings: the idle hint over a building, the wish well's collect button,
// and the stronghold's building and troop figures.
public class Part12CityTests : IDisposable
{
    private readonly List<GameObject> _buildings = new List<GameObject>();

    public Part12CityTests()
    {
        PlayerData.inst.hostPlayer.SetUid(1201);
        Rebuild(ConfigManager.inst.DB_Building,
            "{\"101\":{\"id\":\"barracks_1\",\"type\":\"barracks\",\"type_id\":5,\"level\":1,\"loc_id\":\"building_barracks\"}," +
            "\"201\":{\"id\":\"stronghold_1\",\"type\":\"stronghold\",\"type_id\":1,\"level\":1,\"loc_id\":\"building_stronghold\"}," +
            "\"301\":{\"id\":\"farm_1\",\"type\":\"farm\",\"type_id\":3,\"level\":1,\"loc_id\":\"building_farm\",\"benefit_value_1\":500}," +
            "\"302\":{\"id\":\"farm_2\",\"type\":\"farm\",\"type_id\":3,\"level\":2,\"loc_id\":\"building_farm\",\"benefit_value_1\":800}}");
        Rebuild(ConfigManager.inst.DB_Unit_Statistics,
            "{\"1\":{\"id\":\"infantry_t1\",\"type\":\"infantry\"},\"2\":{\"id\":\"trap_t1\",\"type\":\"trap\"}}");
        DBManager.inst.LoadDatas(Utils.Json2Object(
            "{\"user\":{\"uid\":1201,\"name\":\"Lord\",\"city_id\":2201}," +
            "\"city\":{\"city_id\":2201,\"uid\":1201,\"troops\":{\"infantry_t1\":300,\"trap_t1\":40}}," +
            "\"city_map\":[{\"building_id\":1,\"uid\":1201,\"city_id\":2201,\"type_id\":1,\"level\":1}," +
            "{\"building_id\":2,\"uid\":1201,\"city_id\":2201,\"type_id\":5,\"level\":1}," +
            "{\"building_id\":3,\"uid\":1201,\"city_id\":2201,\"type_id\":3,\"level\":2}]}", true), 0);
    }

    public void Dispose()
    {
        foreach (GameObject go in _buildings)
        {
            CitadelSystem.inst.GobBuildings.Remove(go);
            go.GetComponent<BuildingControllerNew>().Dispose();
            UnityEngine.Object.Destroy(go);
        }
        UIManager.inst.CloseAllPopup();
        PlayerLoop.Tick(0.02f);
        Rebuild(ConfigManager.inst.DB_Building, ConfigManager.LoadTable("building"));
        Rebuild(ConfigManager.inst.DB_Unit_Statistics, ConfigManager.LoadTable("unit_statistics"));
        Rebuild(ConfigManager.inst.DB_BuildingIdle, ConfigManager.LoadTable("building_idle"));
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

    private T PlaceBuilding<T>(string type) where T : BuildingControllerNew
    {
        GameObject go = new GameObject(type);
        T controller = go.AddComponent<T>();
        controller.mBuildingItem = CityManager.inst.GetBuildingFromType(type);
        CitadelSystem.inst.GobBuildings.Add(go);
        _buildings.Add(go);
        controller.InitBuilding();
        return controller;
    }

    [Fact]
    public void IdleBarracksGetsTheHintWhoseTouchOpensItsPopup()
    {
        Rebuild(ConfigManager.inst.DB_BuildingIdle,
            "{\"1\":{\"id\":\"1\",\"building_type\":\"barracks\",\"intro_1\":\"idle_barracks_1\",\"intro_2\":\"idle_barracks_2\"}}");
        // The first hint of the day for a building type tells its own lines.
        PlayerPrefs.DeleteKey("barracks" + "hasshowidle");
        BuildingControllerNew stronghold = PlaceBuilding<BuildingControllerNew>("stronghold");
        BuildingControllerNew barracks = PlaceBuilding<BuildingControllerNew>("barracks");
        Assert.False(stronghold.IsIdleState());
        Assert.True(barracks.IsIdleState());

        BuildingHintManager.Instance.CheckIdleBuildings();

        CollectionUI hint = CollectionUIManager.Instance.GetCollectionUI(barracks.transform);
        Assert.NotNull(hint);
        Assert.Equal(CollectionUI.CollectionType.IdleHint, hint.Type);
        Assert.True(BuildingHintManager.Instance.Hashint);
        // The hinted building goes to the end, so the next check tries the others first.
        Assert.Same(barracks.gameObject, CitadelSystem.inst.GobBuildings[CitadelSystem.inst.GobBuildings.Count - 1]);

        UICamera.Click(hint.gameObject);

        Assert.Null(CollectionUIManager.Instance.GetCollectionUI(barracks.transform));
        Assert.False(BuildingHintManager.Instance.Hashint);
        BuildingHintPopup popup = UIManager.inst.GetPopup("BuildingHintPopup") as BuildingHintPopup;
        Assert.NotNull(popup);
        Assert.Equal("idle_barracks_1", popup.LB_description.text);
        popup.OnClickPanel();
        Assert.Equal("idle_barracks_2", popup.LB_description.text);
    }

    [Fact]
    public void WishWellShowsItsCollectButtonWhileGemsWait()
    {
        BuildingControllerWishWell well = PlaceBuilding<BuildingControllerWishWell>("wish_well");
        int Buttons() => well.transform.childCount;
        int before = Buttons();

        WishWellPayload.Instance.Decode(new Hashtable { { "gems", 12 } });
        Assert.Equal(12, WishWellPayload.Instance.gems);
        Assert.Equal(before + 1, Buttons());
        WishWellPayload.Instance.Decode(new Hashtable { { "gems", 30 } });
        Assert.Equal(before + 1, Buttons());

        WishWellPayload.Instance.Decode(new Hashtable { { "gems", 0 } });
        Assert.Equal(before, Buttons());
    }

    [Fact]
    public void StrongholdListsResourceBuildingsAsRuralAndCountsTrapsApart()
    {
        ArrayList rural = new ArrayList();
        ArrayList urban = new ArrayList();

        CityManager.inst.GetBuildingLevelData(rural, urban);

        StrongholdInfoDlg.BuildingLevelInfo farm = Assert.IsType<StrongholdInfoDlg.BuildingLevelInfo>(Assert.Single(rural));
        Assert.Equal("building_farm", farm.mName);
        Assert.Equal(800, farm.mProductionRate);
        Assert.Equal(2, farm.mLevel);
        Assert.Equal(2, urban.Count);
        foreach (StrongholdInfoDlg.BuildingLevelInfo info in urban)
            Assert.Equal(-1, info.mProductionRate);

        CityData city = PlayerData.inst.playerCityData;
        Assert.Equal(300, city.cityTroops.totalTroopsCount);
        Assert.Equal(40, city.cityTroops.totalTrapsCount);
    }

    [Fact]
    public void EnteringTheCity_PlacesEachBuildingWithItsController()
    {
        TestGame.FreshConfig(); // the data folder's building table, not the rows of this class
        using (new Part11ActivitiesTests.CitySession())
        {
            BuildingController walls = CitadelSystem.inst.GetBuildControllerFromBuildingItem(CityManager.inst.GetBuildingFromType("walls"));
            Assert.IsType<BuildingControllerWall>(walls);
            Assert.Same(CitadelSystem.inst.CMP.transform, walls.transform.parent);
            Assert.True(walls.gameObject.activeInHierarchy);
            Assert.IsType<BuildingControllerNew>(CitadelSystem.inst.MStronghold);
            Assert.Equal(4, CitadelSystem.inst.GobBuildings.Count);
        }
    }
}
