using UnityEngine;

/// <summary>
/// Helpers of the world map: which map a mode shows, the kinds of worlds by id, the prefabs of
/// cities and alliance buildings, coordinate text.
/// </summary>
public static class MapUtils
{
    /// <summary>World ids from here on are pit worlds, and from ALLIANCE_1V1_WORLD_ID_BASE on 1v1 worlds.</summary>
    public const long PIT_WORLD_ID_BASE = 1000000;
    public const long ALLIANCE_1V1_WORLD_ID_BASE = 2000000;

    /// <summary>City prefabs by stronghold level (index level - 1, the last for all higher levels).</summary>
    public static readonly string[] CityPrefabNames =
    {
        "tiles_city_1", "tiles_city_2", "tiles_city_3", "tiles_city_4", "tiles_city_5",
        "tiles_city_6", "tiles_city_7", "tiles_city_8", "tiles_city_9", "tiles_city_10",
    };

    static readonly string[] AllianceBuildingPrefabs =
    {
        "fortress", "turret", "warehouse", "farm", "sawmill", "mine", "house", "portal", "hospital", "dragon_altar", "valhalla",
    };

    /// <summary>0 fortress, 1 turret, 2 warehouse, 3 farm, 4 sawmill, 5 mine, 6 house, 7 portal, 8 hospital, 9 dragon altar, 10 valhalla.</summary>
    public static string GetAllianceBuildingPrefab(int index)
    {
        return "Prefab/Tiles/tiles_alliance_" + AllianceBuildingPrefabs[index];
    }

    public static bool IsPitWorld(long worldId)
    {
        return worldId >= PIT_WORLD_ID_BASE && worldId < ALLIANCE_1V1_WORLD_ID_BASE;
    }

    public static bool IsAlliance1v1World(long worldId)
    {
        return worldId >= ALLIANCE_1V1_WORLD_ID_BASE;
    }

    public static DynamicMapData GetMapData(GameEngine.GameMode mode)
    {
        switch (mode)
        {
            case GameEngine.GameMode.PitMode:
                return PitMapData.MapData;
            case GameEngine.GameMode.Alliance1v1Mode:
                return Alliance1v1MapData.MapData;
            default:
                return PVPMapData.MapData;
        }
    }

    /// <summary>The map that holds world worldId.</summary>
    public static DynamicMapData GetMapData(long worldId)
    {
        if (IsAlliance1v1World(worldId))
            return Alliance1v1MapData.MapData;
        return IsPitWorld(worldId) ? PitMapData.MapData : PVPMapData.MapData;
    }

    public static string GetCoordinateString(long k, long x, long y)
    {
        return string.Format("K:{0} X:{1} Y:{2}", k, x, y);
    }

    public static GameObject Instantiate(string path)
    {
        GameObject prefab = AssetManager.Instance.Load(path) as GameObject;
        return prefab == null ? null : Object.Instantiate(prefab);
    }
}
