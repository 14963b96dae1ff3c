using System.Collections;
using DB;
using UnityEngine;

/// <summary>
/// One tile of the world map as the server describes it ("tiles" rows: k, x, y, type, size,
/// resource_id, uid, alliance_id, city_id, march_id, value, level, ctime, mtime, super_defend).
/// A building of size 2 covers its tile and the three below it (X ± 1, Y + 1 and X, Y + 2); the
/// covered tiles refer to it. A tile that the server has not sent is open ground (Terrain).
/// </summary>
public class TileData
{
    public enum SpellAbleState
    {
        SpellAbleNone,
        SpellAbleTrue,
        SpellAbleFalse
    }

    public Coordinate Location;
    public TileType TileType = TileType.Terrain;
    public int Size = 1;
    public long ResourceId;
    public long OwnerID;
    public long AllianceID;
    public long CityID;
    public long MarchID;
    public long Value;
    public int Level;
    public long Create_Time;
    public long Modify_Time;
    public long SuperDefend;
    public SpellAbleState CurrentSpellAbleState;

    /// <summary>The map that holds the tile (for its position).</summary>
    public DynamicMapData MapData;
    public TileView TileView = new TileView();

    public TileData()
    {
    }

    public TileData(DynamicMapData mapData, Coordinate location)
    {
        MapData = mapData;
        Location = location;
    }

    /// <summary>The owner's player data, null for a tile nobody holds.</summary>
    public UserData UserData
    {
        get { return OwnerID > 0 ? DBManager.inst.DB_User.Get(OwnerID) : null; }
    }

    /// <summary>The alliance the tile counts for: its holder's.</summary>
    public long TileAllianceID
    {
        get { return AllianceID; }
    }

    /// <summary>The alliance that owns the building on the tile.</summary>
    public long BuildingAllianceID
    {
        get { return AllianceID; }
    }

    public Vector3 Position
    {
        get { return MapData != null ? MapData.ConvertTileKXYToWorldPosition(Location) : Vector3.zero; }
    }

    /// <summary>Applies a server row; returns whether anything changed.</summary>
    public bool UpdateServerData(Hashtable data)
    {
        bool ret = false;
        ret |= DatabaseTools.UpdateData(data, "k", ref Location.K);
        ret |= DatabaseTools.UpdateData(data, "x", ref Location.X);
        ret |= DatabaseTools.UpdateData(data, "y", ref Location.Y);
        ret |= DatabaseTools.UpdateData(data, "type", ref TileType);
        ret |= DatabaseTools.UpdateData(data, "size", ref Size);
        ret |= DatabaseTools.UpdateData(data, "resource_id", ref ResourceId);
        ret |= DatabaseTools.UpdateData(data, "uid", ref OwnerID);
        ret |= DatabaseTools.UpdateData(data, "alliance_id", ref AllianceID);
        ret |= DatabaseTools.UpdateData(data, "city_id", ref CityID);
        ret |= DatabaseTools.UpdateData(data, "march_id", ref MarchID);
        ret |= DatabaseTools.UpdateData(data, "value", ref Value);
        ret |= DatabaseTools.UpdateData(data, "level", ref Level);
        ret |= DatabaseTools.UpdateData(data, "ctime", ref Create_Time);
        ret |= DatabaseTools.UpdateData(data, "mtime", ref Modify_Time);
        ret |= DatabaseTools.UpdateData(data, "super_defend", ref SuperDefend);
        return ret;
    }
}
