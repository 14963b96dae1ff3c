using UnityEngine;

/// <summary>
/// Keeps its GameObject alive across scene loads.
/// </summary>
public class DontDestroy : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
