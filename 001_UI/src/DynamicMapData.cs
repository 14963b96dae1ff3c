using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// The world map's data: the active kingdoms, laid out side by side in a grid, and their tiles.
/// A kingdom is TilesPerKingdom half-tile steps wide and high (tile coordinates X 0-1279,
/// Y 0-2559); a tile's centre is HALF_TILE_WIDTH px right and HALF_TILE_HEIGHT px down per step
/// (pixel space), scaled by TILE_MAP_SCALE into world space. Tiles arrive in blocks
/// (UpdateTiles, which raises OnEnterKingdomBlock); a static tile set can come from a text asset.
/// </summary>
public class DynamicMapData
{
    public const float HALF_TILE_WIDTH = 150f;
    public const float HALF_TILE_HEIGHT = 75f;
    /// <summary>World units per pixel (GameEngine.tileMapScale).</summary>
    public const float TILE_MAP_SCALE = 0.01f;

    public Dictionary<long, ActiveKingdom> ActiveKingdoms = new Dictionary<long, ActiveKingdom>();
    public Vector2 TilesPerKingdom = new Vector2(1280, 2560);
    /// <summary>A whole tile's size in pixels.</summary>
    public Vector2 PixelsPerTile = new Vector2(2 * HALF_TILE_WIDTH, 2 * HALF_TILE_HEIGHT);

    public string LoadAssetPath = "TextAsset/Kingdom/";
    public string KingdomGround = "GROUND";
    public string KingdomGroundDecoration = "GROUND_DECORATION";
    /// <summary>Where the prefabs of the static tile set's tiles are (LoadTileSet).</summary>
    public string TilePrefabPath;

    public event Action OnEnterKingdomBlock;

    readonly Dictionary<Coordinate, TileData> _tiles = new Dictionary<Coordinate, TileData>();
    readonly Dictionary<Coordinate, TileData> _references = new Dictionary<Coordinate, TileData>();
    readonly List<Hashtable> _defaultTiles = new List<Hashtable>();


    public ActiveKingdom FindKingdomByID(long worldId)
    {
        ActiveKingdom kingdom;
        ActiveKingdoms.TryGetValue(worldId, out kingdom);
        return kingdom;
    }

    ActiveKingdom FindKingdomAt(int kingdomX, int kingdomY)
    {
        foreach (ActiveKingdom kingdom in ActiveKingdoms.Values)
        {
            if (kingdom.KingdomX == kingdomX && kingdom.KingdomY == kingdomY)
                return kingdom;
        }
        return null;
    }

    #region coordinates

    /// <summary>K 0 when no active kingdom lies there.</summary>
    public Coordinate ConvertWorldCoordinateToKXY(WorldCoordinate location)
    {
        int width = (int)TilesPerKingdom.x;
        int height = (int)TilesPerKingdom.y;
        int kingdomX = (int)Math.Floor((double)location.X / width);
        int kingdomY = (int)Math.Floor((double)location.Y / height);
        ActiveKingdom kingdom = FindKingdomAt(kingdomX, kingdomY);
        return new Coordinate(kingdom != null ? kingdom.WorldID : 0, location.X - kingdomX * width, location.Y - kingdomY * height);
    }

    public WorldCoordinate ConvertTileKXYToWorldCoordinate(Coordinate location)
    {
        ActiveKingdom kingdom = FindKingdomByID(location.K);
        int kingdomX = kingdom != null ? kingdom.KingdomX : 0;
        int kingdomY = kingdom != null ? kingdom.KingdomY : 0;
        return new WorldCoordinate((int)(kingdomX * (int)TilesPerKingdom.x + location.X), (int)(kingdomY * (int)TilesPerKingdom.y + location.Y));
    }

    public Vector3 ConvertWorldCoordinateToPixelPosition(WorldCoordinate location)
    {
        return new Vector3(location.X * HALF_TILE_WIDTH, -location.Y * HALF_TILE_HEIGHT, 0);
    }

    /// <summary>The diamond tile that holds the pixel (tile centres have X + Y even).</summary>
    public WorldCoordinate ConvertPixelPositionToWorldCoordinate(Vector3 pixel)
    {
        double u = pixel.x / HALF_TILE_WIDTH;
        double v = -pixel.y / HALF_TILE_HEIGHT;
        int a = (int)Math.Round((u + v) / 2);
        int b = (int)Math.Round((v - u) / 2);
        return new WorldCoordinate(a - b, a + b);
    }

    public Vector3 ConvertWorldCoordinateToWorldPosition(WorldCoordinate location)
    {
        return ConvertWorldCoordinateToPixelPosition(location) * TILE_MAP_SCALE;
    }

    public WorldCoordinate ConvertWorldPositionToWorldCoordinate(Vector3 position)
    {
        return ConvertPixelPositionToWorldCoordinate(position / TILE_MAP_SCALE);
    }

    public Vector3 ConvertTileKXYToWorldPosition(Coordinate location)
    {
        return ConvertWorldCoordinateToWorldPosition(ConvertTileKXYToWorldCoordinate(location));
    }

    public Coordinate ConvertWorldPositionToTileKXY(Vector3 position)
    {
        return ConvertWorldCoordinateToKXY(ConvertWorldPositionToWorldCoordinate(position));
    }

    /// <summary>Whether location lies in the diamond of radius tiles around center.</summary>
    public bool CheckInDiamond(Coordinate location, long radius, Coordinate center)
    {
        return Math.Abs(location.X - center.X) + Math.Abs(location.Y - center.Y) <= 2 * radius;
    }

    #endregion

    #region tiles

    bool InKingdom(Coordinate location)
    {
        return ActiveKingdoms.ContainsKey(location.K) && location.X >= 0 && location.Y >= 0
            && location.X < TilesPerKingdom.x && location.Y < TilesPerKingdom.y;
    }

    /// <summary>The tile at location; open ground if the server sent none; null outside the active kingdoms.</summary>
    public TileData GetTileAt(Coordinate location)
    {
        TileData tile;
        if (_tiles.TryGetValue(location, out tile))
            return tile;
        if (!InKingdom(location))
            return null;
        tile = new TileData(this, location);
        _tiles.Add(location, tile);
        return tile;
    }

    /// <summary>The tile whose building covers location, else the tile at it.</summary>
    public TileData GetReferenceAt(Coordinate location)
    {
        TileData tile;
        if (_references.TryGetValue(location, out tile))
            return tile;
        return GetTileAt(location);
    }

    public TileData GetReferenceAt(long k, long x, long y)
    {
        return GetReferenceAt(new Coordinate(k, x, y));
    }

    static Coordinate[] Covered(Coordinate location, int size)
    {
        if (size < 2)
            return new[] { location };
        return new[]
        {
            location,
            new Coordinate(location.K, location.X - 1, location.Y + 1),
            new Coordinate(location.K, location.X + 1, location.Y + 1),
            new Coordinate(location.K, location.X, location.Y + 2),
        };
    }

    /// <summary>
    /// Applies a block of tile rows from the server (see TileData); a row of type None clears its
    /// tile back to open ground. Raises OnEnterKingdomBlock.
    /// </summary>
    public void UpdateTiles(object rows)
    {
        foreach (Hashtable row in DBManager.Rows(rows))
            UpdateTile(row);
        if (OnEnterKingdomBlock != null)
            OnEnterKingdomBlock();
    }

    TileData UpdateTile(Hashtable row)
    {
        Coordinate location = new Coordinate();
        DatabaseTools.UpdateData(row, "k", ref location.K);
        DatabaseTools.UpdateData(row, "x", ref location.X);
        DatabaseTools.UpdateData(row, "y", ref location.Y);
        TileData old;
        if (_tiles.TryGetValue(location, out old))
        {
            foreach (Coordinate covered in Covered(location, old.Size))
                _references.Remove(covered);
        }
        TileData tile = new TileData(this, location);
        tile.UpdateServerData(row);
        if (tile.TileType == TileType.None)
        {
            _tiles.Remove(location);
            return null;
        }
        _tiles[location] = tile;
        foreach (Coordinate covered in Covered(location, tile.Size))
            _references[covered] = tile;
        return tile;
    }

    /// <summary>The tiles the server has sent (buildings, resources, monsters...).</summary>
    public IEnumerable<TileData> Tiles
    {
        get
        {
            foreach (TileData tile in _tiles.Values)
            {
                if (tile.TileType != TileType.Terrain)
                    yield return tile;
            }
        }
    }

    TileData GetNearest(Coordinate location, Predicate<TileData> match)
    {
        TileData best = null;
        long bestDistance = long.MaxValue;
        foreach (TileData tile in Tiles)
        {
            if (tile.Location.K != location.K || !match(tile))
                continue;
            long distance = Math.Abs(tile.Location.X - location.X) + Math.Abs(tile.Location.Y - location.Y);
            if (distance < bestDistance)
            {
                best = tile;
                bestDistance = distance;
            }
        }
        return best;
    }

    /// <summary>The nearest free farm (Resource1) or sawmill (Resource2) in location's kingdom.</summary>
    public TileData GetSingleNearFarmOrSwamill(Coordinate location)
    {
        return GetNearest(location, tile => (tile.TileType == TileType.Resource1 || tile.TileType == TileType.Resource2) && tile.OwnerID == 0);
    }

    public TileData GetSingleNearMonster(Coordinate location)
    {
        return GetNearest(location, tile => tile.TileType == TileType.Encounter);
    }

    /// <summary>
    /// The nearest tile around location, ring by ring out to CITY_SEARCH_RADIUS half-tile steps, where
    /// a city (size 2) fits on open ground; null if none.
    /// </summary>
    public TileData GetNearEmptyTileForCity(Coordinate location)
    {
        const int CITY_SEARCH_RADIUS = 40;
        for (int ring = 0; ring <= CITY_SEARCH_RADIUS; ring++)
        {
            for (int dx = -ring; dx <= ring; dx++)
            {
                for (int dy = -ring; dy <= ring; dy++)
                {
                    if (Math.Max(Math.Abs(dx), Math.Abs(dy)) != ring || (dx + dy) % 2 != 0)
                        continue;
                    Coordinate target = new Coordinate(location.K, location.X + dx, location.Y + dy);
                    if (IsFreeForCity(target))
                        return GetTileAt(target);
                }
            }
        }
        return null;
    }

    bool IsFreeForCity(Coordinate location)
    {
        foreach (Coordinate covered in Covered(location, 2))
        {
            TileData tile = GetReferenceAt(covered);
            if (tile == null || tile.TileType != TileType.Terrain)
                return false;
        }
        return true;
    }

    #endregion

    #region static tile sets

    /// <summary>Reads the tile rows every kingdom of this map starts with (a JSON list of tile rows).</summary>
    public void LoadDefault(string path)
    {
        _defaultTiles.Clear();
        _defaultTiles.AddRange(DBManager.Rows(LoadRows(path)));
    }

    /// <summary>
    /// Puts the static tile set of world worldId on the map: the default rows, then the set's own
    /// rows (a JSON list of tile rows); each row's "id" + idBase is its resource id.
    /// </summary>
    public void LoadTileSet(string path, string prefabPath, long worldId, long idBase)
    {
        TilePrefabPath = prefabPath;
        List<Hashtable> rows = new List<Hashtable>(_defaultTiles);
        rows.AddRange(DBManager.Rows(LoadRows(path)));
        foreach (Hashtable source in rows)
        {
            Hashtable row = new Hashtable(source);
            row["k"] = worldId;
            long id = 0;
            if (DatabaseTools.UpdateData(row, "id", ref id))
                row["resource_id"] = id + idBase;
            UpdateTile(row);
        }
    }

    static object LoadRows(string path)
    {
        TextAsset asset = AssetManager.Instance.Load(path, typeof(TextAsset)) as TextAsset;
        return asset == null ? null : Utils.Json2Object(asset.text, true);
    }

    #endregion
}
