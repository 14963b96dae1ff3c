using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Takes the player where a link command points (Distribute: a LinkerPara JSON naming an LPBase
/// class and its content): to a city building, a tile or a troop on the map; switches the game
/// mode first when the target is in the other one. Marks the target with a pointing hint
/// (MountHint) until it is disposed of or, after StartTipCount, its time runs out.
/// </summary>
public class LinkerHub
{
    private const string HINT_PATH = "Prefab/UI/Common/LinkerHint";
    private const float TIP_SECONDS = 5f;

    private static LinkerHub _instance;

    public static LinkerHub Instance
    {
        get
        {
            if (_instance == null)
                _instance = new LinkerHub();
            return _instance;
        }
    }

    private GameObject _hint;
    private Transform _hintTarget;
    private Coroutine _tipCount;

    /// <summary>Runs a link command: {"classname": "LPFocusBuilding", "content": "{\"buildingType\":\"farm\"}"}.</summary>
    public void Distribute(string command)
    {
        if (string.IsNullOrEmpty(command))
            return;
        LinkerPara para = JsonConvert.DeserializeObject<LinkerPara>(command);
        Type type = para == null || string.IsNullOrEmpty(para.classname) ? null : Type.GetType(para.classname);
        if (type == null || !typeof(LPBase).IsAssignableFrom(type))
        {
            D.Warn("LinkerHub: unknown link {0}", command);
            return;
        }
        LPBase link = string.IsNullOrEmpty(para.content)
            ? (LPBase)Activator.CreateInstance(type)
            : (LPBase)JsonConvert.DeserializeObject(para.content, type);
        link.Execute(this);
    }

    /// <summary>Clears the hint state for a new link.</summary>
    public void Init()
    {
        StopTipCount();
    }

    public void LHFocusBuilding(LPFocusBuilding link)
    {
        InMode(GameEngine.GameMode.CityMode, () =>
        {
            CityManager.BuildingItem item = CityManager.inst.GetBuildingFromType(link.buildingType);
            BuildingController controller = CitadelSystem.inst.GetBuildControllerFromBuildingItem(item);
            if (controller != null)
                Focus(controller.gameObject);
        });
    }

    public void LHFocusConstantBuilding(LPFocusConstantBuilding link)
    {
        InMode(GameEngine.GameMode.CityMode, () =>
        {
            Transform building = CitadelSystem.inst.BuildingRoot.Find(link.buildingType);
            if (building != null)
                Focus(building.gameObject);
        });
    }

    /// <summary>Points at the building of the type (built or being built) in the city.</summary>
    public void LHGotoBuild(LPBuild link)
    {
        LHFocusBuilding(new LPFocusBuilding { buildingType = link.buildingType });
    }

    public void LHGotoTroop(LPTroop link)
    {
        DB.MarchData march = DB.DBManager.inst.DB_March.Get(link.marchId);
        if (march == null)
            return;
        Coordinate target = march.targetLocation;
        InMode(GameEngine.GameMode.PVPMode, () => PVPSystem.Instance.Map.GotoLocation(target, true));
    }

    public void LHGotoTile(LPTile link)
    {
        Coordinate target = new Coordinate(link.k, link.x, link.y);
        InMode(GameEngine.GameMode.PVPMode, () => PVPSystem.Instance.Map.GotoLocation(target, true));
    }

    /// <summary>Focuses the city camera on the building, selects it and opens its buttons.</summary>
    public void FocusBuildingAndOpenCircle(CityManager.BuildingItem item)
    {
        BuildingController controller = CitadelSystem.inst.GetBuildControllerFromBuildingItem(item);
        if (controller == null)
            return;
        Focus(controller.gameObject);
        controller.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Puts the pointing hint on the target (one hint at a time).</summary>
    public void MountHint(Transform target, int type = 0, string param = null)
    {
        if (target == null)
            return;
        DisposeHintAnyway();
        UnityEngine.Object prefab = AssetManager.Instance.HandyLoad(HINT_PATH);
        _hint = prefab == null ? new GameObject("LinkerHint") : (GameObject)UnityEngine.Object.Instantiate(prefab);
        _hint.transform.parent = target;
        _hint.transform.localPosition = Vector3.zero;
        _hint.transform.localScale = Vector3.one;
        _hintTarget = target;
    }

    /// <summary>Takes the hint off when it is on this target.</summary>
    public void DisposeHint(Transform target)
    {
        if (target != null && target == _hintTarget)
            DisposeHintAnyway();
    }

    public void DisposeHintAnyway()
    {
        StopTipCount();
        if (_hint != null)
            UnityEngine.Object.Destroy(_hint);
        _hint = null;
        _hintTarget = null;
    }

    /// <summary>The hint now on goes away by itself after a few seconds.</summary>
    public void StartTipCount()
    {
        StopTipCount();
        _tipCount = Utils.ExecuteInSecs(TIP_SECONDS, DisposeHintAnyway);
    }

    private void StopTipCount()
    {
        if (_tipCount != null && Oscillator.IsAvailable)
            Oscillator.Instance.StopCoroutine(_tipCount);
        _tipCount = null;
    }

    private void Focus(GameObject building)
    {
        CitadelSystem.inst.FocusConstructionBuilding(building, null, 0f);
        MountHint(building.transform);
    }

    private static void InMode(GameEngine.GameMode mode, Action action)
    {
        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.CloseDlg();
        if (GameEngine.Instance.CurrentGameMode != mode)
            GameEngine.Instance.CurrentGameMode = mode;
        action();
    }
}
