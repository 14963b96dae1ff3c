using System;
using System.Collections;

/// <summary>
/// The teleport under way: the mode the teleport overlay was set up in, and the alliance war
/// teleport request.
/// </summary>
public class TeleportManager
{
    private static TeleportManager _instance;

    public static TeleportManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new TeleportManager();
            return _instance;
        }
    }

    public TeleportMode CurrentTeleportMode { get; private set; }

    public void SetTeleportMode(TeleportMode mode)
    {
        CurrentTeleportMode = mode;
    }

    /// <summary>Asks the server to move the player's city in the alliance war (it picks the place).</summary>
    public void AllianceWarTeleport(Action<bool, object> callback)
    {
        Hashtable param = new Hashtable();
        param.Add("uid", PlayerData.inst.uid);
        RequestManager.inst.SendRequest("AllianceWar:teleport", param, callback, true);
    }
}
