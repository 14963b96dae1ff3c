using System.Collections;

/// <summary>
/// The destiny seal event (the activity data's "fate_seal"): whether it is on, so that what leads
/// to it (an equipment source) opens it or says it is not open.
/// </summary>
public class DestinySealManager
{
    private static DestinySealManager _instance;

    public static DestinySealManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new DestinySealManager();
            return _instance;
        }
    }

    private ActivityBaseData _activity = new ActivityBaseData();

    public void Decode(Hashtable source)
    {
        _activity.Decode(source);
    }

    /// <summary>The event has started and is not over.</summary>
    public bool ShowDestinySeal()
    {
        return !_activity.IsEmpty() && _activity.IsStart();
    }
}
