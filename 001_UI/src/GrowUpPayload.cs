using System.Collections;

/// <summary>
/// The growth activity's state (its reply data: "is_open", "has_reward"): its icon shows over the
/// stronghold while it runs and a reward waits.
/// </summary>
public class GrowUpPayload
{
    private static GrowUpPayload _instance;

    public static GrowUpPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GrowUpPayload();
            }
            return _instance;
        }
    }

    public bool IsOpen;
    public bool HasReward;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        IsOpen = Utils.TryParseLong(data, "is_open", 0) != 0;
        HasReward = Utils.TryParseLong(data, "has_reward", 0) != 0;
    }

    public bool NeedShowIcon()
    {
        return IsOpen && HasReward;
    }
}
