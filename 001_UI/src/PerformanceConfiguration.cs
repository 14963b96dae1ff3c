using UnityEngine;

/// <summary>
/// The frame-rate setting that the game runs at, applied once before the login.
/// </summary>
public class PerformanceConfiguration
{
    private static PerformanceConfiguration _instance;

    public static PerformanceConfiguration Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PerformanceConfiguration();
            }
            return _instance;
        }
    }

    public const int TARGET_FRAME_RATE = 30;

    public void Initialize()
    {
        Application.targetFrameRate = TARGET_FRAME_RATE;
    }
}
