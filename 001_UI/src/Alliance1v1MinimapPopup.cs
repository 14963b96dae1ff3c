/*
 * Minimap popup for the alliance 1v1 map, built on BaseMiniMap. OnShow hides the template tags,
 * sets up the tag pools, places the building markers from config, subscribes to the map manager's
 * data event and the second tick, and then requests data. When the reply arrives,
 * OnRequestMiniMapData reapplies the toggle choices, rebuilds the monster and city tags, places
 * the player and view tags, centres the view and fills the timer. OnHide returns the pooled tags,
 * unsubscribes and stops the banners' per-second updates.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class Alliance1v1MinimapPopup : BaseMiniMap
{
    [SerializeField] private UILabel _LabelTime;

    [SerializeField] private GameObject _RootAlliance;
    [SerializeField] private UIToggle _ToggleShowAlliance;

    [SerializeField] private GameObject _RootAreas;
    [SerializeField] private UIToggle _ToggleShowAreas;

    [SerializeField] private GameObject _RootMonsters;
    [SerializeField] private UIToggle _ToggleShowMonsters;

    [SerializeField] private PitMiniMapMaskItem _TagAllianceLeaderPosition;
    [SerializeField] private PitMiniMapMaskItem _TagAllianceMemberPosition;
    [SerializeField] private PitMiniMapMaskItem _TagAllianceEnemyPosition;

    [SerializeField] private GameObject _Monsters;
    [SerializeField] private Alliance1v1MiniMapMonsterMaskItem _TagMonsterPosition;

    [SerializeField] private Alliance1v1MiniMapBuildingMaskItem[] _TagBuildings;

    [SerializeField] private GameObject _LegendAlliance;

    /// <summary>
    /// Set by the first data reply and never reset, so on later shows the toggle handlers may
    /// rebuild tags before the new reply arrives.
    /// </summary>
    private bool _isDataReady = false;

    /// <summary>
    /// Monster tags are plain clones with no pool, so every refresh destroys them and creates new
    /// ones.
    /// </summary>
    private List<GameObject> _AllMonsterTag = new List<GameObject>();

    /// <summary>
    /// Member tags are pooled copies of the member template, parented under _RootAlliance. The list
    /// records them so the next rebuild can give them back.
    /// </summary>
    private GameObjectPool _poolAllianceMemberTag = new GameObjectPool();
    private List<GameObject> _AllAllianceMemeberTag = new List<GameObject>();

    private GameObjectPool _poolAllianceEnemyTag = new GameObjectPool();
    private List<GameObject> _AllAllianceEnemyTag = new List<GameObject>();

    /// <summary>
    /// These are not reset in OnShow or OnHide, so a choice made in one showing carries over to the
    /// next while this instance lives.
    /// </summary>
    private bool _showAreas = true;
    private bool _showAllianceMember = true;
    private bool _showMonsters = true;
    private bool _showEnemy = true;


    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // The templates stay hidden, so only pooled copies or clones appear. Each pool is given
        // its template before anything is taken from it.
        _TagAllianceLeaderPosition.gameObject.SetActive(false);
        _TagAllianceMemberPosition.gameObject.SetActive(false);
        _poolAllianceMemberTag.Initialize(_TagAllianceMemberPosition.gameObject, _RootAlliance);
        _TagAllianceEnemyPosition.gameObject.SetActive(false);
        _poolAllianceEnemyTag.Initialize(_TagAllianceEnemyPosition.gameObject, _RootAlliance);

        _TagMonsterPosition.gameObject.SetActive(false);

        // Subscribing before the request below means a reply that arrives right away still reaches
        // the handler.
        Alliance1v1MapManager.Instance.OnRequestMiniMapData += OnRequestMiniMapData;

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }

        // Building positions come from static config, so they are placed without waiting for
        // server data.
        UpdateBuildingsTex();

        Alliance1v1MapManager.Instance.RequestMiniMapData();
    }
    
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        // The pooled member and enemy tags are cleared here when the popup hides.
        _poolAllianceMemberTag.Clear();
        _poolAllianceEnemyTag.Clear();

        Alliance1v1MapManager.Instance.OnRequestMiniMapData -= OnRequestMiniMapData;

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }

        // Stops each building banner's per-second subscription.
        ClearData(); 
    }

    private void ClearData()
    {
        if (_TagBuildings != null)
        {
            for (int i = 0; i < _TagBuildings.Length; i++)
            {
                Alliance1v1MiniMapBuildingMaskItem bannerMaskItem = _TagBuildings[i];
                // The Unity object check skips markers that were destroyed or left empty in the
                // array.
                if (bannerMaskItem)
                    bannerMaskItem.ClearData();
            }
        }
    }

    private void OnSecond(int second)
    {
        if(ActivityManager.Instance.alliance1v1Data != null && ActivityManager.Instance.alliance1v1Data.SignupRoundData != null)
        {
            long time = ActivityManager.Instance.alliance1v1Data.SignupRoundData.GetFightLeftTime();
            // Once the fight is over the time left can fall below zero; clamping shows zero
            // instead.
            time = System.Math.Max(time, 0);

            _LabelTime.text = Utils.FormatTime(time, false, false,true);
        }
        else
        {
            _LabelTime.text = string.Empty;
        }
    }

    private void OnRequestMiniMapData()
    {
        _isDataReady = true;

        // Writing the toggles reapplies the remembered choices, which the handlers below copy back
        // into the roots.
        _ToggleShowAreas.value = _showAreas;
        _ToggleShowAlliance.value = _showAllianceMember;
        _ToggleShowMonsters.value = _showMonsters;

        UpdateMonsterTag();

        // Rebuilds the member and enemy tags only when alliance tags are switched on; otherwise
        // the old ones are just released.
        UpdateAllianceMemberTag(_showAllianceMember);

        UpdatePlayerPositionTag();
        UpdateCurrentPositionTag();

        // With the default arguments the base coroutine runs a tween of zero length at scale one,
        // so the view jumps to the current-position tag placed just above.
        StartCoroutine(MoveCurrentPositionToTheCenter());

        // Fills the timer straight away instead of waiting up to a second for the first tick.
        OnSecond(0);
    }

    private void UpdateBuildingsTex()
    {
        List<Alliance1v1BuildingsInfo> list = ConfigManager.inst.DB_Alliance1v1Buildings.GetInfoList();

        // The smaller of the two counts wins. Config entries beyond the marker array are ignored,
        // and markers beyond the config list keep no data.
        int count = Mathf.Min(list.Count, _TagBuildings.Length);

        for (int i = 0; i < count; i++)
        {
            Alliance1v1MiniMapBuildingMaskItem tag = _TagBuildings[i];
            Alliance1v1BuildingsInfo info = list[i];

            tag.SetData(info);

            // The kingdom value 1 has no effect on placement, because the conversion reads only X
            // and Y.
            tag.transform.localPosition = ConvertCoordinateToTagPosition(new Coordinate(1, info.coordinateX, info.coordinateY));
        }
    }
    /// <summary>
    /// Gives back every member and enemy tag, then, if show is true, rebuilds them from the map
    /// manager's city list. The player's own city is skipped because it has its own tag. An owner
    /// or vice city uses the single leader tag, so with several only the last one stays marked.
    /// Other allied cities get pooled member tags, and every city of another alliance gets an enemy
    /// tag. Both kinds sit under _RootAlliance, so the alliance toggle hides them together.
    /// </summary>
    private void UpdateAllianceMemberTag(bool show)
    {
        foreach (GameObject gameObject in _AllAllianceMemeberTag)
        {
            // Destroyed objects are skipped rather than returned to the pool.
            if (gameObject)
            {
                _poolAllianceMemberTag.Release(gameObject);
            }
        }
        _AllAllianceMemeberTag.Clear();

        foreach (GameObject gameObject in _AllAllianceEnemyTag)
        {
            if (gameObject)
            {
                _poolAllianceEnemyTag.Release(gameObject);
            }
        }
        _AllAllianceEnemyTag.Clear();

        if (!show)
            return;

        foreach (var item in Alliance1v1MapManager.Instance.MiniMapCityList)
        {
            if (item.IsSelfAlliance)
            {
                if (!item.Location.Equals(PlayerData.inst.playerCityData.cityLocation))
                {
                    long title = item.Title;
                    if (title == (long)DB.AllianceTitle.Owner || title == (long)DB.AllianceTitle.Vice)
                    {
                        _TagAllianceLeaderPosition.gameObject.SetActive(true);
                        _TagAllianceLeaderPosition.transform.localPosition = ConvertCoordinateToTagPosition(item.Location);
                        _TagAllianceLeaderPosition.SetData(item.Location);
                    }
                    else
                    {

                        GameObject go = _poolAllianceMemberTag.AddChild(_RootAlliance);
                        go.SetActive(true);
                        go.transform.localPosition = ConvertCoordinateToTagPosition(item.Location);
                        go.GetComponent<PitMiniMapMaskItem>().SetData(item.Location);
                        _AllAllianceMemeberTag.Add(go);
                    }
                }
            }
        }

        foreach (var item in Alliance1v1MapManager.Instance.MiniMapCityList)
        {
            if (!item.IsSelfAlliance)
            {
                GameObject go = _poolAllianceEnemyTag.AddChild(_RootAlliance);
                go.SetActive(true);
                go.transform.localPosition = ConvertCoordinateToTagPosition(item.Location);
                go.GetComponent<PitMiniMapMaskItem>().SetData(item.Location);
                _AllAllianceEnemyTag.Add(go);
            }
        }
    }

    /// <summary>
    /// Monster tags are fresh instances with no pool; the previous set is destroyed before each
    /// data reply adds a new one.
    /// </summary>
    private void UpdateMonsterTag()
    {
        foreach (GameObject oldTag in _AllMonsterTag)
        {
            if (oldTag)
            {
                Destroy(oldTag);
            }
        }
        _AllMonsterTag.Clear();

        foreach (var item in Alliance1v1MapManager.Instance.MiniMapMonsterList)
        {
            Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(item.MonsterID);

            // The clone starts hidden because the template is hidden. SetParent keeps the world
            // transform by default, so the local scale is set back to one afterwards.
            GameObject go = Instantiate(_TagMonsterPosition.gameObject);
            go.transform.SetParent(_Monsters.transform);
            go.transform.localPosition = ConvertCoordinateToTagPosition(item.Location);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            go.GetComponent<Alliance1v1MiniMapMonsterMaskItem>().SetData(item.MonsterID, item.Location);
            _AllMonsterTag.Add(go);
        }
    }

    private void UpdatePlayerPositionTag()
    {
        // The player's city tag always comes from PlayerData's city location, whichever part of
        // the map is being viewed.
        _TagPlayerCity.transform.localPosition = ConvertCoordinateToTagPosition(PlayerData.inst.CityData.Location);
        _TagPlayerCity.gameObject.SetActive(true);
        _TagPlayerCity.SetData(PlayerData.inst.CityData.Location);
    }

    private void UpdateCurrentPositionTag()
    {
        // Marks where the map view is now. The centring coroutine later reads this tag's position.
        Coordinate coordinate = PVPSystem.Instance.Map.CurrentKXY;
        _TagCurrentPosition.gameObject.SetActive(true);
        _TagCurrentPosition.transform.localPosition = ConvertCoordinateToTagPosition(coordinate);
    }

    /// <summary>
    /// Hiding the root and legend is immediate. Tags are only rebuilt once data has arrived, since
    /// the city list comes with that data.
    /// </summary>
    public void OnToggleShowAllianceValueChanged()
    {
        _showAllianceMember = _ToggleShowAlliance.value;
        _RootAlliance.SetActive(_showAllianceMember);
        _LegendAlliance.SetActive(_showAllianceMember);

        if (_isDataReady)
        {
            UpdateAllianceMemberTag(_showAllianceMember);
        }    
    }

    public void OnToggleShowMonsterValueChanged()
    {
        // Only the root is hidden; the monster tags stay built under it and reappear when it is
        // switched back on.
        _showMonsters = _ToggleShowMonsters.value;
        _RootMonsters.SetActive(_showMonsters);
    }

    public void OnToggleShowAreaValueChanged()
    {
        _showAreas = _ToggleShowAreas.value;
        _RootAreas.SetActive(_showAreas);
    }
}
