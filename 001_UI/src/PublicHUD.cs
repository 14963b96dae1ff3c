using System;
using System.Collections.Generic;
using System.Reflection;
using UI;
using UnityEngine;

/// <summary>
/// The HUD over the city and the kingdom map: its fixed buttons, and the entrances of the events
/// and features, each class that carries a HUDDetail attribute, loaded from its prefab into the
/// container of its anchor, which lays out the visible ones.
/// </summary>
public class PublicHUD : MonoBehaviour
{
    public UIButton mQuickSearchButton;
    public UIButton mQuestBtn;
    public UIButton mAllianceBtn;
    public UIButton mKingdomBtn;
    public HeroMiniDlg heroMiniDlg;
    public ActivityCenterHud activityCenterHud;
    public Alliance1v1EntryButtonHud alliance1v1EntryButtonHud;
    public AllianceChestHud allianceChestHud;
    public PersonalChestHud personalChestHud;
    public AllianceWarBriefHud allianceWarBriefHud;
    public PrestigeCallbackHud prestigeCallbackHud;
    public PrestigeReturnHud prestigeReturnHud;
    public VIPPackageHUD vipPackageHUD;
    public CMSShareHUD cmsShareHUD;
    public ThreeYearHud threeYearHud;
    public DailyTaskBtn dailyTaskBtn;
    public TutorialHelperHUD tutorialHelperHUD;

    public SimpleContainer leftAnchor;
    public SimpleContainer rightAnchor;
    public SimpleContainer middleAnchor;

    bool _entrancesLoaded;
    bool _buttonsLive;
    readonly List<GameObject> _entrances = new List<GameObject>();
    readonly List<SimpleContainer.IElement> _elements = new List<SimpleContainer.IElement>();

    /// <summary>
    /// Whether the player shows the HUD's buttons (the hide toggle on the map).
    /// </summary>
    public bool HUDUIVisiable { get; set; }

    /// <summary>
    /// Whether the kingdom's part of the HUD shows on the map.
    /// </summary>
    public bool KingdomShow { get; set; }

    /// <summary>
    /// The map's coordinates HUD (PVPMap shows it), null while it isn't loaded.
    /// </summary>
    public MapCoordinateHud CoordinateHud
    {
        get { return UIManager.inst.GetComponentInChildren<MapCoordinateHud>(true); }
    }

    public bool IsShow
    {
        get { return gameObject.activeInHierarchy; }
    }

    void Awake()
    {
        HUDUIVisiable = true;
        KingdomShow = true;
        if (mKingdomBtn != null)
            EventDelegate.Add(mKingdomBtn.onClick, OnKingdomBtnClicked);
    }

    /// <summary>
    /// The kingdom button goes from the city to the kingdom map, and back.
    /// </summary>
    public void OnKingdomBtnClicked()
    {
        GameEngine.Instance.CurrentGameMode = GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode ? GameEngine.GameMode.CityMode : GameEngine.GameMode.PVPMode;
    }

    public void ShowHUD()
    {
        gameObject.SetActive(true);
        LoadEntrances();
    }

    public void HideHUD()
    {
        gameObject.SetActive(false);
    }

    public IList<GameObject> Entrances
    {
        get { return _entrances; }
    }

    SimpleContainer GetAnchor(ENUM_HUDAnchor anchor)
    {
        switch (anchor)
        {
            case ENUM_HUDAnchor.Left: return leftAnchor;
            case ENUM_HUDAnchor.Middle: return middleAnchor;
            default: return rightAnchor;
        }
    }

    /// <summary>
    /// Places every HUDDetail entrance once, at its anchor.
    /// </summary>
    public void LoadEntrances()
    {
        if (_buttonsLive)
            return;
        _buttonsLive = true;
        if (_entrancesLoaded)
        {
            // back after Dispose (the next login): the same buttons take their events again
            foreach (var element in _elements)
                element.Init();
            if (dailyTaskBtn != null)
                dailyTaskBtn.Init();
            return;
        }
        _entrancesLoaded = true;
        var gameAssembly = typeof(PublicHUD).Assembly;
        string gameName = gameAssembly.GetName().Name;
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly != gameAssembly && !Array.Exists(assembly.GetReferencedAssemblies(), n => n.Name == gameName))
                continue;
            foreach (var type in assembly.GetTypes())
            {
                foreach (HUDDetailAttribute detail in type.GetCustomAttributes(typeof(HUDDetailAttribute), false))
                    PlaceEntrance(type, detail);
            }
        }
        Register(rightAnchor, activityCenterHud, () => activityCenterHud.OnActivityBtPressed());
        Register(leftAnchor, alliance1v1EntryButtonHud, () => alliance1v1EntryButtonHud.OnButtonClicked());
        Register(leftAnchor, allianceChestHud, () => allianceChestHud.OnButtonChestLibraryClicked());
        Register(leftAnchor, personalChestHud, () => personalChestHud.OnButtonPersonalChestClicked());
        Register(leftAnchor, allianceWarBriefHud, () => allianceWarBriefHud.OnButtonAllianceWarBriefClicked());
        Register(leftAnchor, prestigeCallbackHud, () => prestigeCallbackHud.OnButtonPrestigeCallbackClicked());
        Register(leftAnchor, prestigeReturnHud, () => prestigeReturnHud.OnButtonPrestigeReturnClicked());
        Register(rightAnchor, vipPackageHUD, () => vipPackageHUD.OnHUDClicked());
        Register(rightAnchor, threeYearHud, () => threeYearHud.OnClicked());
        Register(leftAnchor, cmsShareHUD, () => cmsShareHUD.OnButtonClick());
        leftAnchor.Initialize();
        rightAnchor.Initialize();
        middleAnchor.Initialize();
        // the daily task bubble (its click is its own OnClick)
        if (dailyTaskBtn != null)
            dailyTaskBtn.Init();
    }

    // a side button of the prefab: on its anchor, its click to its own handler
    void Register(SimpleContainer anchor, MonoBehaviour hud, Action click)
    {
        if (hud == null)
            return;
        Register(anchor, (SimpleContainer.IElement)hud);
        UIEventListener.Get(hud.gameObject).onClick = go => click();
    }

    void Register(SimpleContainer anchor, SimpleContainer.IElement element)
    {
        anchor.RegisterElement(element);
        _elements.Add(element);
    }

    /// <summary>
    /// Takes the HUD's buttons off the managers and the clock as the game goes (GameEngine.OnDestroy);
    /// the next ShowHUD gives them their events again.
    /// </summary>
    public void Dispose()
    {
        if (!_buttonsLive)
            return;
        _buttonsLive = false;
        leftAnchor.Dispose();
        rightAnchor.Dispose();
        middleAnchor.Dispose();
        if (dailyTaskBtn != null)
            dailyTaskBtn.Dispose();
    }

    void PlaceEntrance(Type type, HUDDetailAttribute detail)
    {
        var prefab = AssetManager.Instance.Load(detail.HUDPrefabName) as GameObject;
        if (prefab == null)
        {
            D.Error("Can't load path=" + detail.HUDPrefabName);
            return;
        }
        var anchor = GetAnchor(detail.HUDAnchor);
        var go = NGUITools.AddChild(anchor.gameObject, prefab);
        _entrances.Add(go);
        var element = go.GetComponent(type) as SimpleContainer.IElement;
        if (element != null)
            Register(anchor, element);
    }

    /// <summary>
    /// Leaves the city for the kingdom map behind the clouds.
    /// </summary>
    public void OnKingdomMapBtnPressed()
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
        var cloud = UIManager.inst.Cloud;
        if (cloud == null)
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
            return;
        }
        cloud.CoverCloud(() =>
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
            cloud.PokeCloud(null);
        });
    }
}
