/// <summary>
/// Builds the one shared DynamicMapData for the alliance 1v1 map. It picks a world id, makes that
/// world the only active kingdom and points the asset folder and ground names at the 1v1 resources.
/// It then loads the default and master tilesets and asks the march database to recalculate world
/// information. Initialize has to run before other code reads MapData.
/// </summary>
public static class Alliance1v1MapData
{
    public static DynamicMapData MapData = new DynamicMapData();

    public static void Initialize()
    {
        long world_id = 0;

        // Players already inside the 1v1 world use their current world; anyone else uses the world
        // they are entering.
        if (PlayerData.inst.IsInAlliance1v1)
        {
            world_id = PlayerData.inst.userData.current_world_id;
        }
        else
        {
            world_id = Alliance1v1MapManager.Instance.EnterWorldID;
        }

        LoadKingdom(world_id);

        MapData.LoadAssetPath = "TextAsset/Alliance1v1/";
        MapData.KingdomGround = "GROUND_1V1";
        MapData.KingdomGroundDecoration = "GROUND_1V1_DECORATION";

        PrefabManagerEx.Instance.AddRouteMapping("GROUND_1V1", "Prefab/Kingdom/Map/GROUND_1V1");
        PrefabManagerEx.Instance.AddRouteMapping("GROUND_1V1_DECORATION", "Prefab/Kingdom/Map/GROUND_1V1_DECORATION");

        MapData.LoadDefault("TextAsset/Alliance1v1/default_tileset");
        MapData.LoadTileSet("TextAsset/Alliance1v1/master_tileset", "Prefab/PVP_1v1/", world_id, 2000000);

        DB.DBManager.inst.DB_March.RecalculateWorldInformation();
    }

    public static void LoadKingdom(long worldId)
    {
        // Clearing first leaves exactly one active kingdom, the one given, however often this is
        // called.
        MapData.ActiveKingdoms.Clear();
        MapData.ActiveKingdoms.Add(worldId, new ActiveKingdom(worldId, 0));
    }
}
