using UnityEngine;

/// <summary>
/// The loading screen over the game; showing while its object is active.
/// </summary>
public class SplashScreen : MonoBehaviour
{
    public bool showing
    {
        get { return gameObject.activeSelf; }
    }
}
