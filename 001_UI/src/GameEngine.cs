using System;
using System.Collections.Generic;
using QuadaNo;
using UnityEngine;

/// <summary>
/// The game's root, on the first scene's GameObject: starts the Lua manager, runs the loading
/// states in order (manifest, then login with InitUserDataState), then enters the city. It holds
/// the current game mode and tells listeners when it changes and when the new mode is ready.
/// </summary>
public class GameEngine : MonoBehaviour
{
    public enum GameMode
    {
        None,
        CityMode,
        PVPMode,
        Alliance1v1Mode,
        PitMode,
        AlliancePveMode,
        DragonKnight,
    }

    /// <summary>Full loads from the manifest on; Lite only logs in again.</summary>
    public enum LoadMode
    {
        Full,
        Lite,
    }

    public static GameEngine Instance { get; private set; }

    public GameEvents events = new GameEvents();

    public static bool IsReady()
    {
        return Instance != null && Instance._ready;
    }

    public event Action<GameMode> OnGameModeChanged;
    public event Action OnGameModeReady;

    /// <summary>The eased value of the splash bar, shared by the loading states.</summary>
    public float iTweenValue;

    /// <summary>World units per pixel of the kingdom map.</summary>
    public float tileMapScale = DynamicMapData.TILE_MAP_SCALE;

    /// <summary>The marches shown on the map.</summary>
    public March.MarchSystem marchSystem = new March.MarchSystem();

    /// <summary>The chat channels and their unread counts.</summary>
    public Chat.ChatManager ChatManager = new Chat.ChatManager();

    public PlayerData PlayerData
    {
        get { return PlayerData.inst; }
    }

    private GameMode _gameMode = GameMode.None;
    private bool _ready;
    private List<LoadBaseState> _states;
    private LoadBaseState _currentState;
    private LoadMode? _restartMode;

    public GameMode CurrentGameMode
    {
        get
        {
            return _gameMode;
        }
        set
        {
            if (_gameMode == value)
            {
                return;
            }
            _gameMode = value;
            if (OnGameModeChanged != null)
            {
                OnGameModeChanged(value);
            }
            if (value == GameMode.CityMode)
            {
                CitadelSystem.inst.ShowCity();
                UI.UIManager.inst.ShowPublicHUD();
            }
            else
            {
                CitadelSystem.inst.ForceHide();
            }
            if (UI.UIManager.inst.Cloud != null)
            {
                UI.UIManager.inst.Cloud.PokeCloud();
            }
            if (OnGameModeReady != null)
            {
                OnGameModeReady();
            }
        }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // the first scene's sound player, which AudioManager.Instance looks for
        gameObject.AddComponent<AudioSource>();
        gameObject.AddComponent<AudioManager>();
    }

    private void OnDestroy()
    {
        if (_currentState != null)
        {
            _currentState.Dispose();
        }
        if (Instance == this)
        {
            SeasonTicketManager.Instance.Dispose();
            LuckyCardManager.Instance.Dispose();
            SingleRebateManager.Instance.Dispose();
            CMSManager.Instance.Dispose();
            JackpotPayload.Instance.Dispose();
            BuildingHintManager.Instance.Dispose();
            HolidayCarnivalManager.Instance.Dispose();
            DailyTaskManager.Instance.Dispose();
            if (UI.UIManager.inst.publicHUD != null)
                UI.UIManager.inst.publicHUD.Dispose();
            Instance = null;
        }
    }

    private void Start()
    {
        QuadaNo.Localization.Instance.ReloadLoadingLanguage();
        LuaManager.Instance.Initialize(new LuaManagerConfig { LuaEntranceScript = AppSetting.LuaEntranceScript });
        LuaManager.Instance.Startup();
        StartLoading(LoadMode.Full);
    }

    private void StartLoading(LoadMode mode)
    {
        iTweenValue = 0;
        _states = new List<LoadBaseState>();
        if (mode == LoadMode.Full)
        {
            _states.Add(new LoadManifestState(_states.Count));
        }
        _states.Add(new InitUserDataState(_states.Count));
        NextState();
    }

    private void NextState()
    {
        if (_states.Count == 0)
        {
            _currentState = null;
            return;
        }
        _currentState = _states[0];
        _states.RemoveAt(0);
        _currentState.onFinish = state => NextState();
        _currentState.Start();
    }

    /// <summary>
    /// Called by Preloader once the user data is in: starts the managers, opens the push channel,
    /// enters the city and runs the checks of the popups that open on entering it.
    /// </summary>
    public void EnterGame()
    {
        InitManagers();
        MessageHub.inst.Connect();
        _ready = true;
        CurrentGameMode = GameMode.CityMode;
        AutoOpenManager.Instance.StartWork(null);
    }

    /// <summary>The managers that start once the player is logged in.</summary>
    private void InitManagers()
    {
        PVPSystem.Instance.Init();
        ChatManager.Init();
        Alliance1v1ActivityPayload.Instance.Initialize();
        Alliance1v1MapManager.Instance.Initialize();
        BuildingHintManager.Instance.Init();
        DemonInvasionManager.Instance.Initialize();
        GloryCallbackActivityPayload.Instance.Init();
        KMQuestManager.Instance.Initialize();
        KRActivityManager.Instance.Initialize();
        TacticsPayload.Instance.Initialize();
        GoldBoxManager.Instance.Init();
        KingsRoadMgr.Instance.Init();
        HolidayCarnivalManager.Instance.Initialize();
        SecretTerritoryPayload.Instance.Initialize();
        ExpeditionManager.Instance.Initialize();
        MagicLadderManager.Instance.Initialize();
        SeasonTicketManager.Instance.Init();
        SuperLoginPayload.Instance.Initialize();
        TimeLimitedGoalPayload.Instance.Initialize();
        IAPDailyRechargePackagePayload.Instance.Initialize();
        IAPStorePackagePayload.Instance.RequestServerData();
        GameLoggedonAnnouncementPayload.Instance.Initialize();
        LuckyCardManager.Instance.Initialize();
        SingleRebateManager.Instance.Initialize();
        CMSManager.Instance.Initialize();
        JackpotPayload.Instance.Initialize();
        DailyTaskManager.Instance.Initialize();
    }

    /// <summary>
    /// Restarts the game on the next frame: the loading states run again (from the manifest for
    /// Full, only the login for Lite).
    /// </summary>
    public void MarkRestartGame(LoadMode mode)
    {
        _restartMode = mode;
    }

    private void Update()
    {
        if (_restartMode == null)
        {
            return;
        }
        LoadMode mode = _restartMode.Value;
        _restartMode = null;
        if (_currentState != null)
        {
            _currentState.Dispose();
        }
        _ready = false;
        _gameMode = GameMode.None;
        // The screens of the game that ends close (e.g. the leave popup of the match left).
        UI.UIManager.inst.Dispose();
        LuaManager.Instance.GameRestart();
        StartLoading(mode);
    }
}
