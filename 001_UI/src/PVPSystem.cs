using UnityEngine;

/// <summary>
/// The world map: holds the map (its tiles and views) and its controller (what the player does to
/// the selected tile). Made on first use; after login Init hooks it to the game mode, so the map
/// shows while the game is in PVPMode (the kingdom) or Alliance1v1Mode (the battle map, its data
/// made anew on each entry) and is put away when it leaves.
/// </summary>
public class PVPSystem : MonoBehaviour
{
    private static PVPSystem _instance;

    public static PVPSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("PVPSystem");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PVPSystem>();
            }
            return _instance;
        }
    }

    public PVPMap Map;
    public PVPController Controller;

    /// <summary>The map shows and has its first block of tiles.</summary>
    public bool IsReady
    {
        get { return Map.gameObject.activeSelf && Map.IsLoaded; }
    }

    void Awake()
    {
        _instance = this;
        GameObject map = new GameObject("PVPMap");
        map.transform.SetParent(transform);
        Map = map.AddComponent<PVPMap>();
        map.SetActive(false);
        Controller = gameObject.AddComponent<PVPController>();
    }

    public void Init()
    {
        GameEngine.Instance.OnGameModeChanged -= OnGameModeChanged;
        GameEngine.Instance.OnGameModeChanged += OnGameModeChanged;
    }

    void OnGameModeChanged(GameEngine.GameMode mode)
    {
        if (Map.gameObject.activeSelf)
        {
            Controller.CloseCircle();
            Map.LeaveKingdom();
        }
        if (mode == GameEngine.GameMode.Alliance1v1Mode)
        {
            Alliance1v1MapData.Initialize();
        }
        if (mode == GameEngine.GameMode.PVPMode || mode == GameEngine.GameMode.Alliance1v1Mode)
        {
            Map.EnterKingdom();
        }
    }
}
