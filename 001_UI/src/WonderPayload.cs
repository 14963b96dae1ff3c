using System;

/// <summary>
/// The wonder war's score of the player; OnUserScoreReady tells the screens that show it.
/// </summary>
public class WonderPayload
{
    private static WonderPayload _instance;

    public static WonderPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WonderPayload();
            }
            return _instance;
        }
    }

    public event Action OnUserScoreReady;
}
