/// <summary>
/// The pit (abyss) exploration: how many teleports the player made there (the teleport replies'
/// "teleport") and the gold one costs (game config "pit_teleport_cost").
/// </summary>
public class PitExplorePayload
{
    private static PitExplorePayload _instance;

    public static PitExplorePayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new PitExplorePayload();
            return _instance;
        }
    }

    /// <summary>One player's place in a ranking, with when it was reached.</summary>
    public class PitRankDataWithTime
    {
        public long rank;
        public string name = string.Empty;
        public long score;
        public long time;
    }

    public long PitTeleportTimes;

    public int PitTeleportCost
    {
        get { return (int)ConfigManager.inst.DB_GameConfig.GetLongValue("pit_teleport_cost"); }
    }
}
