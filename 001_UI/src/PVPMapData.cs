using System.Collections;
using DB;

/// <summary>
/// Static map state of the kingdom map (PVP mode); MapData is shared. LoadKingdom registers the
/// kingdoms that the login data's "kingdom" table lists as active.
/// </summary>
public static class PVPMapData
{
    public static DynamicMapData MapData = new DynamicMapData();

    /// <summary>
    /// Takes {"kingdoms": [{"world_id", "state", "x", "y"}...]}; each becomes an active kingdom at
    /// its place (x, y) in the grid of kingdoms.
    /// </summary>
    public static void LoadKingdom(Hashtable kingdom)
    {
        ArrayList kingdoms = kingdom == null ? null : kingdom["kingdoms"] as ArrayList;
        if (kingdoms == null)
            return;
        MapData.ActiveKingdoms.Clear();
        foreach (object item in kingdoms)
        {
            Hashtable row = item as Hashtable;
            long worldId = 0;
            int state = 0;
            if (row == null || !DatabaseTools.UpdateData(row, "world_id", ref worldId))
                continue;
            DatabaseTools.UpdateData(row, "state", ref state);
            ActiveKingdom activeKingdom = new ActiveKingdom(worldId, state);
            DatabaseTools.UpdateData(row, "x", ref activeKingdom.KingdomX);
            DatabaseTools.UpdateData(row, "y", ref activeKingdom.KingdomY);
            MapData.ActiveKingdoms[worldId] = activeKingdom;
        }
    }
}
