using UnityEngine;

/// <summary>
/// Sends the game's tracking events to the analytics services named by Type.
/// </summary>
public class TrackEvent
{
    public enum Type
    {
        Adjust,
    }

    private static TrackEvent _instance;

    public static TrackEvent Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TrackEvent();
            }
            return _instance;
        }
    }

    public long UserId { get; private set; }

    public void Trace(string eventName, Type type)
    {
        Debug.Log(string.Format("track {0}: {1}", type, eventName));
    }

    public void SetUserId()
    {
        UserId = PlayerData.inst.uid;
    }
}
