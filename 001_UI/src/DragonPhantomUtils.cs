/// <summary>
/// The dragon phantom: while it lasts, a dragon that is out marching can still go along with another march.
/// </summary>
public static class DragonPhantomUtils
{
    /// <summary>Seconds the player's dragon phantom still lasts; 0 when there is none.</summary>
    public static long GetPhantomLeftTime()
    {
        DB.DragonData dragon = PlayerData.inst.dragonData;
        if (dragon == null)
        {
            return 0;
        }
        long left = dragon.PhantomEndTime - NetServerTime.inst.ServerTimestamp;
        return left > 0 ? left : 0;
    }
}
