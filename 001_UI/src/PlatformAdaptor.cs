using UnityEngine;

/// <summary>
/// The device's screen as it was before the game adapted its resolution.
/// </summary>
public static class PlatformAdaptor
{
    /// <summary>
    /// The screen height when the game started, in pixels.
    /// </summary>
    public static readonly int oriScreenHeight = Screen.height;
}
