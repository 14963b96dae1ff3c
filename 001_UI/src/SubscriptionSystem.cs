/// <summary>
/// The player's store subscription: active until its end time.
/// </summary>
public class SubscriptionSystem
{
    private static SubscriptionSystem _instance;

    public static SubscriptionSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SubscriptionSystem();
            }
            return _instance;
        }
    }

    /// <summary>When the subscription ends (server seconds); 0 for none.</summary>
    public long EndTime;

    public bool IsActive()
    {
        return EndTime > NetServerTime.inst.ServerTimestamp;
    }
}
