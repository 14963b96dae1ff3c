/*
 * Makes one shared MiniMapSystem object on first use and keeps it across scene loads; its Awake
 * gives it a child mini map camera unless one is already set.
 */
using UnityEngine;

/// <summary>The mini map and its camera (TheCamera), made on first use.</summary>
public class MiniMapSystem : MonoBehaviour
{
    private static MiniMapSystem _instance;

    public static MiniMapSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("MiniMapSystem");
                // Keeps the object, and so its camera child, alive when a new scene loads.
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<MiniMapSystem>();
            }
            return _instance;
        }
    }

    public MiniMapCamera TheCamera;

    void Awake()
    {
        // A camera set before Awake is kept; otherwise a new camera object is made under this one.
        if (TheCamera == null)
        {
            GameObject cam = new GameObject("MiniMapCamera");
            cam.transform.SetParent(transform);
            cam.AddComponent<Camera>();
            TheCamera = cam.AddComponent<MiniMapCamera>();
        }
    }
}
