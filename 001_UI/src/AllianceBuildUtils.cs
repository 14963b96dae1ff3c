using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// Helpers for the alliance's buildings on the map (fortresses): who may demolish, which marches
/// hold a fortress, and the load of its troop limit from the server.
/// </summary>
public static class AllianceBuildUtils
{
    /// <summary>
    /// Asks the server for the fortress's troop limit; onLoaded runs when the reply is in.
    /// </summary>
    public static void LoadMaxTroopCount(AllianceFortressData data, bool blockScreen, Action onLoaded)
    {
        Hashtable postData = new Hashtable();
        postData["k"] = data.Location.K;
        postData["x"] = data.Location.X;
        postData["y"] = data.Location.Y;
        MessageHub.inst.GetPortByAction("Map:getAllianceFortressMaxTroop").SendRequest(postData, (ret, reply) =>
        {
            if (ret && onLoaded != null)
            {
                onLoaded();
            }
        }, blockScreen);
    }

    /// <summary>
    /// The marches stationed at (or on their way to) the fortress, by march id.
    /// </summary>
    public static List<long> GetSlotData(AllianceFortressData data)
    {
        List<long> result = new List<long>();
        foreach (MarchData march in DBManager.inst.DB_March.Marches)
        {
            if (!march.IsReturn && march.targetLocation.Equals(data.Location))
            {
                result.Add(march.marchId);
            }
        }
        return result;
    }

    /// <summary>Only R4 and the leader may take back the alliance's buildings.</summary>
    public static bool HasRightToDemolish()
    {
        return PlayerData.inst.isAllianceR4Member;
    }
}
