/// <summary>
/// The loading phases in order and the share of the splash bar (0..1) reached when each is done.
/// </summary>
public static class SplashDataConfig
{
    public enum Phase
    {
        LoadManifest,
        LoadUserData,
        EnterGame,
    }

    private static readonly float[] _values = { 0.2f, 0.9f, 1f };

    public static float GetValue(Phase phase)
    {
        return _values[(int)phase];
    }
}
