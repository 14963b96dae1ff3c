using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The kingdom map in PVP mode, and the battle map in Alliance 1v1 mode (the data of the mode it
/// entered in, MapUtils.GetMapData, with the battle overlay Alliance1v1HUD). It follows the tile
/// camera: CurrentKXY is the kingdom location at the middle of the view, shown on the coordinates
/// HUD; each block of BLOCK_SIZE half-tile steps that comes into view is asked of the server once
/// ("Map:getBlocks", reply payload "tiles": tile rows) and each tile the server sends gets a view under Tiles (a PVETile named
/// "tile_&lt;x&gt;_&lt;y&gt;", with a ResSpriteIndicator for held resources), which a touch selects.
/// Each march under way draws its path (MarchPathCreator).
/// </summary>
public class PVPMap : MonoBehaviour
{
    public const int BLOCK_SIZE = 64;
    public const string COORDINATE_HUD = "MapCoordinateHud";
    public const string TILE_PREFAB_PATH = "Prefab/Tiles/";
    public const string MARCH_PATH_PREFAB = "Prefab/Kingdom/MarchPathScroll";
    public const string TELEPORT_HIGHLIGHT_PREFAB = "Prefab/Kingdom/TeleportHighlight";
    public const string ALLIANCE_1V1_HUD = "Prefab/UI/Huds/Alliance1v1HUD";

    public Transform Tiles;
    public Transform Resources;
    public Transform Fortress;

    /// <summary>Set to ask the server again for the blocks in view on the next frame.</summary>
    public bool ForceUpdate;

    public bool IsLoaded { get; private set; }

    private Coordinate _currentKXY;
    private Vector3 _lastLookPosition;
    private readonly HashSet<Coordinate> _loadedBlocks = new HashSet<Coordinate>();
    private readonly Dictionary<Coordinate, GameObject> _tileViews = new Dictionary<Coordinate, GameObject>();
    private GameObject _highlight;
    private TeleportHighlight _teleport;
    private MapCoordinateHud _coordinateHud;
    private GameObject _alliance1v1Hud;
    private DynamicMapData _mapData = PVPMapData.MapData;
    private readonly Dictionary<long, GameObject> _marchPaths = new Dictionary<long, GameObject>();

    DynamicMapData MapData
    {
        get { return _mapData; }
    }

    void Awake()
    {
        Tiles = NewChild("Tiles");
        Resources = NewChild("Resources");
        Fortress = NewChild("Fortress");
        DB.DBManager.inst.DB_March.onDataChanged += OnMarchChanged;
    }

    void OnDestroy()
    {
        MapData.OnEnterKingdomBlock -= RefreshTileViews;
        DB.DBManager.inst.DB_March.onDataChanged -= OnMarchChanged;
    }

    /// <summary>A layer of the map, laid out in pixels (scaled by TILE_MAP_SCALE into the world).</summary>
    Transform NewChild(string childName)
    {
        Transform child = new GameObject(childName).transform;
        child.SetParent(transform);
        child.localScale = Vector3.one * DynamicMapData.TILE_MAP_SCALE;
        return child;
    }

    /// <summary>
    /// The kingdom location in the middle of the view; setting it updates the coordinates HUD and
    /// loads the block it lies in.
    /// </summary>
    public Coordinate CurrentKXY
    {
        get { return _currentKXY; }
        set
        {
            Coordinate last = _currentKXY;
            _currentKXY = value;
            if (last.Equals(value))
                return;
            if (_coordinateHud != null)
                _coordinateHud.UpdateKingdomCoordinate(value, last);
            LoadBlock(value);
        }
    }

    public void EnterKingdom()
    {
        DynamicMapData mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);
        if (mapData != _mapData)
        {
            // Another map: its blocks are asked for anew.
            _loadedBlocks.Clear();
            _mapData = mapData;
        }
        MapData.OnEnterKingdomBlock += RefreshTileViews;
        gameObject.SetActive(true);
        UIManager.inst.tileCamera.gameObject.SetActive(true);
        _coordinateHud = UIManager.inst.ShowHud(COORDINATE_HUD) as MapCoordinateHud;
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode && _coordinateHud != null)
        {
            if (_alliance1v1Hud == null)
                _alliance1v1Hud = PrefabManagerEx.Instance.Spawn(ALLIANCE_1V1_HUD, _coordinateHud.transform.parent);
            _alliance1v1Hud.SetActive(true);
        }
        RefreshTileViews();
        // From no location, so the HUD shows where the view starts.
        _currentKXY = new Coordinate();
        // The city where it stands on this map; the battle map's first entry lands by teleport.
        Coordinate city = PlayerData.inst.playerCityData.cityLocation;
        if (MapUtils.GetMapData(city.K) == MapData)
            GotoLocation(city, false);
        RefreshMarches();
    }

    public void LeaveKingdom()
    {
        MapData.OnEnterKingdomBlock -= RefreshTileViews;
        UIManager.inst.HideHud(COORDINATE_HUD);
        _coordinateHud = null;
        if (_alliance1v1Hud != null)
            _alliance1v1Hud.SetActive(false);
        UIManager.inst.tileCamera.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>Looks at location, gliding there when animate.</summary>
    public void GotoLocation(Coordinate location, bool animate = true)
    {
        CurrentKXY = location;
        UIManager.inst.tileCamera.SetTargetLookLocation(location, animate);
        _lastLookPosition = animate ? _lastLookPosition : UIManager.inst.tileCamera.LookPosition;
    }

    /// <summary>
    /// Opens the teleport overlay at target for mode (placing the city, or the alliance building
    /// allianceBuildingID; data is what the overlay shows, e.g. the city).
    /// </summary>
    public TeleportHighlight EnterTeleportMode(TeleportMode mode, Coordinate target, long allianceBuildingID = 0, object data = null)
    {
        EnterNormalMode();
        _teleport = PrefabManagerEx.Instance.Spawn(TELEPORT_HIGHLIGHT_PREFAB, Tiles).GetComponent<TeleportHighlight>();
        _teleport.InitCamera(UIManager.inst.tileCamera);
        _teleport.OnCancel = EnterNormalMode;
        _teleport.Setup(mode, MapData, Tiles, MapData.ConvertTileKXYToWorldCoordinate(target), allianceBuildingID, data);
        GotoLocation(target, false);
        return _teleport;
    }

    /// <summary>
    /// Moves the view so that the map point position shows where focusTarget (a widget of a
    /// screen over the map) is; at the middle of the view without one. Glides when duration &gt; 0.
    /// </summary>
    public void FocusTile(Vector3 position, UIWidget focusTarget, float duration)
    {
        TileCamera tileCamera = UIManager.inst.tileCamera;
        Vector3 offset = Vector3.zero;
        if (focusTarget != null)
        {
            Vector3 screen = UIManager.inst.ui2DCamera.WorldToScreenPoint(focusTarget.transform.position);
            offset = tileCamera.GetWorldHitPoint(screen) - tileCamera.LookPosition;
        }
        tileCamera.SetTargetLookPosition(position - offset, duration > 0);
    }

    /// <summary>Back to plain map use: the highlights and the tile circle go away.</summary>
    public void EnterNormalMode()
    {
        PVPSystem.Instance.Controller.CloseCircle();
        if (_teleport != null && _teleport.CanDestroy)
        {
            Destroy(_teleport.gameObject);
            _teleport = null;
        }
        if (_highlight != null)
        {
            Destroy(_highlight);
            _highlight = null;
        }
    }

    /// <summary>Marks the area of size tiles at location (e.g. a monster that is a goal).</summary>
    public void ShowHighlight(Coordinate location, int size)
    {
        if (_highlight == null)
            _highlight = new GameObject("Highlight");
        _highlight.transform.SetParent(Resources);
        _highlight.transform.position = MapData.ConvertTileKXYToWorldPosition(location);
        _highlight.transform.localScale = Vector3.one * size;
    }

    /// <summary>After a teleport: the view goes back to the player's city and its blocks are asked again.</summary>
    public void ResetTeleport()
    {
        EnterNormalMode();
        ForceUpdate = true;
        GotoLocation(PlayerData.inst.playerCityData.cityLocation, false);
    }

    void Update()
    {
        Vector3 look = UIManager.inst.tileCamera.LookPosition;
        if (Vector3.Distance(look, _lastLookPosition) > 0.001f)
        {
            _lastLookPosition = look;
            Coordinate location = MapData.ConvertWorldPositionToTileKXY(look);
            if (location.K != 0)
                CurrentKXY = location;
        }
        if (ForceUpdate)
        {
            ForceUpdate = false;
            _loadedBlocks.Clear();
            LoadBlock(_currentKXY);
        }
    }

    static Coordinate BlockOf(Coordinate location)
    {
        return new Coordinate(location.K, location.X / BLOCK_SIZE * BLOCK_SIZE, location.Y / BLOCK_SIZE * BLOCK_SIZE);
    }

    /// <summary>Asks the server again for the block that holds location, then calls back.</summary>
    public void RefreshBlock(Coordinate location, System.Action onRefreshed)
    {
        _loadedBlocks.Remove(BlockOf(location));
        LoadBlock(location, onRefreshed);
    }

    void LoadBlock(Coordinate location, System.Action onLoaded = null)
    {
        Coordinate block = BlockOf(location);
        if (block.K == 0 || !_loadedBlocks.Add(block))
            return;
        Hashtable postData = new Hashtable();
        postData["k"] = block.K;
        postData["x"] = block.X;
        postData["y"] = block.Y;
        postData["size"] = BLOCK_SIZE;
        MessageHub.inst.GetPortByAction("Map:getBlocks").SendLoader(postData, (ret, data) =>
        {
            Hashtable payload = data as Hashtable;
            if (!ret || payload == null)
            {
                _loadedBlocks.Remove(block);
                return;
            }
            IsLoaded = true;
            MapData.UpdateTiles(payload["tiles"]);
            if (onLoaded != null)
                onLoaded();
        }, false, false);
    }

    void OnMarchChanged(long marchId)
    {
        if (gameObject.activeInHierarchy)
            RefreshMarches();
    }

    /// <summary>Each march under way on this map draws its path ("march_&lt;id&gt;"); ended marches' paths go.</summary>
    void RefreshMarches()
    {
        HashSet<long> shown = new HashSet<long>();
        foreach (DB.MarchData march in DB.DBManager.inst.DB_March.Marches)
        {
            if (march.MapData != MapData)
                continue;
            shown.Add(march.marchId);
            if (!_marchPaths.ContainsKey(march.marchId))
            {
                GameObject path = MarchPathCreator.Create(MARCH_PATH_PREFAB, march);
                if (path == null)
                    continue;
                path.name = "march_" + march.marchId;
                _marchPaths[march.marchId] = path;
            }
        }
        foreach (long marchId in new List<long>(_marchPaths.Keys))
        {
            if (!shown.Contains(marchId))
            {
                MarchPathCreator.Destroy(MARCH_PATH_PREFAB, _marchPaths[marchId]);
                _marchPaths.Remove(marchId);
            }
        }
    }

    /// <summary>Each tile the server sent has a view at its place; views of cleared tiles go.</summary>
    void RefreshTileViews()
    {
        HashSet<Coordinate> shown = new HashSet<Coordinate>();
        foreach (TileData tile in MapData.Tiles)
        {
            shown.Add(tile.Location);
            GameObject view;
            if (!_tileViews.TryGetValue(tile.Location, out view) || view == null)
            {
                view = new GameObject(string.Format("tile_{0}_{1}", tile.Location.X, tile.Location.Y));
                view.transform.SetParent(Tiles);
                PVETile pveTile = view.AddComponent<PVETile>();
                pveTile.Location = tile.Location;
                pveTile.TileDefinition = new TileDefinition { PrefabName = TILE_PREFAB_PATH + tile.TileType, TileType = tile.TileType };
                _tileViews[tile.Location] = view;
            }
            view.transform.position = tile.Position;
            tile.TileView.TileAsset = view;
            if (ResSpriteIndicator.CanHaveIndicator(tile))
            {
                ResSpriteIndicator indicator = view.GetComponentInChildren<ResSpriteIndicator>(true);
                if (indicator == null)
                    indicator = PrefabManagerEx.Instance.Spawn(TILE_PREFAB_PATH + "ResSpriteIndicator", view.transform).GetComponent<ResSpriteIndicator>();
                indicator.UpdateUI(tile);
            }
        }
        foreach (Coordinate location in new List<Coordinate>(_tileViews.Keys))
        {
            if (!shown.Contains(location))
            {
                Destroy(_tileViews[location]);
                _tileViews.Remove(location);
            }
        }
    }
}
