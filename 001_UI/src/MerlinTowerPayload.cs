using System;
using System.Collections;

/// <summary>
/// The Merlin tower's state from "magicTower:getInfo": whether the activity runs
/// ("is_activity_on"), whether the tower is open to the player ("state": "opened") and from which
/// stronghold level ("open_level"), and the player's own data ("user").
/// </summary>
public class MerlinTowerPayload
{
    private static MerlinTowerPayload _instance;

    public static MerlinTowerPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MerlinTowerPayload();
            }
            return _instance;
        }
    }

    public bool IsActivityOn;
    public MerlinTowerState TowerState = MerlinTowerState.Closed;
    public int OpenLevel;
    public UserMerlinTowerData UserData;
    /// <summary>The highest tower the player reached before the last reset ("last").</summary>
    public UserMerlinTowerData LastData = new UserMerlinTowerData();

    public void DecodeUserInfo(object data)
    {
        Hashtable ht = data as Hashtable;
        if (ht == null)
            return;
        IsActivityOn = Utils.TryParseLong(ht, "is_activity_on", 0) != 0 || (ht["is_activity_on"] is bool && (bool)ht["is_activity_on"]);
        TowerState = ht["state"] != null && ht["state"].ToString() == "opened" ? MerlinTowerState.Opened : MerlinTowerState.Closed;
        OpenLevel = (int)Utils.TryParseLong(ht, "open_level", 0);
        Hashtable user = ht["user"] as Hashtable;
        if (user != null)
        {
            UserData = new UserMerlinTowerData();
            UserData.Decode(user);
        }
        Hashtable last = ht["last"] as Hashtable;
        if (last != null)
        {
            LastData.Decode(last);
        }
    }

    public void SendGetUserInfoRequest(Action<bool, object> callback, bool blockScreen)
    {
        MessageHub.inst.GetPortByAction("magicTower:getInfo").SendRequest(null, (ret, data) =>
        {
            if (ret)
                DecodeUserInfo(data);
            if (callback != null)
                callback(ret, data);
        }, blockScreen);
    }
}
