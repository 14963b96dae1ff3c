using System.Collections;
using DB;

/// <summary>
/// The anniversary event's data from the login reply.
/// </summary>
public class AnniversaryManager
{
    private static AnniversaryManager _instance;

    public static AnniversaryManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnniversaryManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// One slot of the anniversary king's throne: the player (or AI lord, uid 6000000000 and up)
    /// holding it, with its troops.
    /// </summary>
    public class AnniversarySlotData
    {
        public long Uid;
        public string Name = string.Empty;
        public long Portrait;
        public string Icon = string.Empty;
        public long LordTitleId;
        public long TroopCount;
        public long TroopPower;

        public void Decode(Hashtable data)
        {
            if (data == null)
                return;
            DatabaseTools.UpdateData(data, "uid", ref Uid);
            DatabaseTools.UpdateData(data, "name", ref Name);
            DatabaseTools.UpdateData(data, "portrait", ref Portrait);
            DatabaseTools.UpdateData(data, "icon", ref Icon);
            DatabaseTools.UpdateData(data, "lord_title", ref LordTitleId);
            DatabaseTools.UpdateData(data, "troop_count", ref TroopCount);
            DatabaseTools.UpdateData(data, "troop_power", ref TroopPower);
        }
    }

    public long EndTime;

    public void SetUp(object data)
    {
        Hashtable ht = data as Hashtable;
        if (ht != null)
        {
            DatabaseTools.UpdateData(ht, "end_time", ref EndTime);
        }
    }
}
