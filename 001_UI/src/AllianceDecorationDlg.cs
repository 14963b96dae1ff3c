/*
 * Shows the alliance decoration dialog: a list of decoration groups in AllianceDecorationItemView
 * and a preview of the selected group's fortress and turret models. OnShow subscribes to
 * decoration data changes and to the item view's click event before it shows the list. The order
 * matters because showing the list selects a slot at once, and that selection reaches this dialog
 * through OnCastleGroupClicked. Each selection destroys the previous preview instances and
 * duplicates the chosen prefabs under the two anchor objects, caching each loaded prefab by its
 * resource path. OnHide reverses this: it hides the list, empties both caches and unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;
using I2.Loc;
using UI;

public class AllianceDecorationDlg : Dialog
{
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private AllianceDecorationItemView _itemView;
    [SerializeField]
    private GameObject _allianceFortress;
    [SerializeField]
    private GameObject _allianceTurret;
    [SerializeField]
    private UILabel _msgLabel;

    private BuildingDecoration _strongHoldDecoration;
    private CityDecorationVFX _cityDecorationVFX;
    private GameObject _vfx;

    /// <summary>
    /// Loaded fortress prefabs keyed by resource path, so a path already seen is duplicated from
    /// the cache instead of loaded again; emptied on hide.
    /// </summary>
    private Dictionary<string, GameObject> decorationFortressObjDic;
    /// <summary>
    /// Same cache as the fortress one, for turret prefabs.
    /// </summary>
    private Dictionary<string, GameObject> decorationTurretObjDic;

    /// <summary>
    /// Last group passed in from the item view; null stands for the default decoration.
    /// </summary>
    private AllianceDisplayGroupInfo curSelecteInfo;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Created lazily, so the caches outlive repeated show and hide of the same dialog object;
        // OnHide only clears them.
        if (decorationFortressObjDic == null)
        {
            decorationFortressObjDic = new Dictionary<string, GameObject>();
        }
        if (decorationTurretObjDic == null)
        {
            decorationTurretObjDic = new Dictionary<string, GameObject>();
        }
        // Must run before UpdateUI: showing the item view clicks a slot straight away, and that
        // click only reaches OnCastleGroupClicked if the handler is already attached.
        AddEventHandler();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        _itemView.Hide();
        // Detaches the cached objects from any parent before both dictionaries are cleared.
        var it = decorationFortressObjDic.Values.GetEnumerator();
        while (it.MoveNext())
        {
            it.Current.transform.parent = null;
        }
        var fortressit = decorationTurretObjDic.Values.GetEnumerator();
        while (fortressit.MoveNext())
        {
            fortressit.Current.transform.parent = null;
        }
        decorationFortressObjDic.Clear();
        decorationTurretObjDic.Clear();


        RemoveEventHandler();
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_AllianceDecoration.onDataChanged += OnDataChanged;
        _itemView.OnCastleGroupClicked += OnCastleGroupClicked;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_AllianceDecoration.onDataChanged -= OnDataChanged;
        _itemView.OnCastleGroupClicked -= OnCastleGroupClicked;
    }

    private void OnDataChanged(AllianceDecorationData data)
    {
		// Passes the changed record on so every slot refreshes its active marker and the detail
		// view can follow the change.
		_itemView.DataRefreshUi(data);
    }

    private void UpdateUI()
    {
        _msgLabel.text = Utils.XLAT("alliance_can_be_changed_by_leader");
        _title.text = Utils.XLAT("alliance_decoration_title");
        _itemView.Show();
    }

    private void clearParent()
    {
        // Destroy is deferred to the end of the frame, so the old preview still exists while the
        // new one is added below; both anchors are emptied here, once per selection.
        foreach (Transform child in _allianceFortress.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
        foreach (Transform child in _allianceTurret.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    private void ShowSelecteDecoration(AllianceDisplayGroupInfo info)
    {
        // A null info means the default slot, which previews the standard alliance fortress and
        // turret; otherwise the group names two appearance records, one per anchor, whose
        // building_appearance becomes the file name under Prefab/Tiles.
        string path = string.Empty;

        if (info == null)
        {
            path = "Prefab/Tiles/tiles_alliance_fortress";
        }
        else
        {
            AllianceDisplayAppearanceInfo appearanceInfo = ConfigManager.inst.DB_AllianceDisplayAppearance.Get(info.show_building_1);
            path = "Prefab/Tiles/" + appearanceInfo.building_appearance;
        }

        clearParent();

        // First use of a path loads and caches the prefab; if the load yields no GameObject,
        // nothing is cached or shown for this anchor, and the next selection of that path tries
        // again.
        if (!decorationFortressObjDic.ContainsKey(path))
        {
            GameObject fortressGo = AssetManager.Instance.HandyLoad(path, (System.Type)null) as GameObject;
            if (fortressGo)
            {
                decorationFortressObjDic.Add(path, fortressGo);
                // Duplicates the prefab under the fortress anchor; the cached prefab itself is not
                // placed in the scene here.
                GameObject mInstancePrefab = Utils.DuplicateGOB(fortressGo, _allianceFortress.transform);
                AllianceFortressController m_TileController = mInstancePrefab.GetComponent<AllianceFortressController>();
                // The preview shows a finished building, so the construction scaffold, workers and
                // dust are switched off.
                m_TileController.m_Scaffold.gameObject.SetActive(false);
                m_TileController.m_Workers.gameObject.SetActive(false);
                m_TileController.m_Dust.SetActive(false);

                AllianceData a_data = PlayerData.inst.allianceData;
                // Draws the player's alliance symbol and name onto the model.
                m_TileController.SetAllianceSymbolAndName(a_data);
                //zoom2x  scale x 2
                Vector3 tmp = this._allianceFortress.transform.localScale;
                // Only x and y of the anchor are set to 2, and z keeps its value; because the
                // values are assigned rather than multiplied, repeated selections give the same
                // scale.
                tmp.y = 2;
                tmp.x = 2;
                _allianceFortress.transform.localScale = tmp;

                mInstancePrefab.AddComponent<UIKingdomTileAdapter>();
            }
        }
  
        else
        {
            // Cached path: the same setup as above, duplicated from the stored prefab without
            // loading.
            GameObject fortress = decorationFortressObjDic[path];
            GameObject mInstancePrefab = Utils.DuplicateGOB(fortress, _allianceFortress.transform);
            AllianceFortressController m_TileController = mInstancePrefab.GetComponent<AllianceFortressController>();
            m_TileController.m_Scaffold.gameObject.SetActive(false);
            m_TileController.m_Workers.gameObject.SetActive(false);
            m_TileController.m_Dust.SetActive(false);

            AllianceData a_data = PlayerData.inst.allianceData;
            m_TileController.SetAllianceSymbolAndName(a_data);
            //zoom2x  scale x 2
            Vector3 tmp = this._allianceFortress.transform.localScale;
            tmp.y = 2;
            tmp.x = 2;
            _allianceFortress.transform.localScale = tmp;

            mInstancePrefab.AddComponent<UIKingdomTileAdapter>();
        }
      


        // The turret preview chooses its path the same way, from the group's second building.
        if (info == null)
        {
            path = "Prefab/Tiles/tiles_alliance_turret";
        }
        else
        {
            AllianceDisplayAppearanceInfo appearanceInfo = ConfigManager.inst.DB_AllianceDisplayAppearance.Get(info.show_building_2);
            path = "Prefab/Tiles/" + appearanceInfo.building_appearance;
        }

        // Mirrors the fortress branch, under the turret anchor with its own cache.
        if (!decorationTurretObjDic.ContainsKey(path))
        {
            GameObject go = AssetManager.Instance.HandyLoad(path, (System.Type)null) as GameObject;
            if (go)
            {
                decorationTurretObjDic.Add(path, go);
                GameObject mInstancePrefab = Utils.DuplicateGOB(go, _allianceTurret.transform);
                AllianceFortressController m_TileController = mInstancePrefab.GetComponent<AllianceFortressController>();
                m_TileController.m_Scaffold.gameObject.SetActive(false);
                m_TileController.m_Workers.gameObject.SetActive(false);
                m_TileController.m_Dust.SetActive(false);

                AllianceData a_data = PlayerData.inst.allianceData;
                m_TileController.SetAllianceSymbolAndName(a_data);
                //zoom2x  scale x 2
                Vector3 tmp = this._allianceTurret.transform.localScale;
                tmp.y = 2;
                tmp.x = 2;
                _allianceTurret.transform.localScale = tmp;

                mInstancePrefab.AddComponent<UIKingdomTileAdapter>();
            }
        }
        else
        {
            GameObject fortress = decorationTurretObjDic[path];
            GameObject mInstancePrefab = Utils.DuplicateGOB(fortress, _allianceTurret.transform);
            AllianceFortressController m_TileController = mInstancePrefab.GetComponent<AllianceFortressController>();
            m_TileController.m_Scaffold.gameObject.SetActive(false);
            m_TileController.m_Workers.gameObject.SetActive(false);
            m_TileController.m_Dust.SetActive(false);

            AllianceData a_data = PlayerData.inst.allianceData;
            m_TileController.SetAllianceSymbolAndName(a_data);
            //zoom2x  scale x 2
            Vector3 tmp = this._allianceTurret.transform.localScale;
            tmp.y = 2;
            tmp.x = 2;
            _allianceTurret.transform.localScale = tmp;

            mInstancePrefab.AddComponent<UIKingdomTileAdapter>();
        }
    }

    private void OnCastleGroupClicked(AllianceDisplayGroupInfo groupInfo, int index)
    {
        ShowSelecteDecoration(groupInfo);
        curSelecteInfo = groupInfo;
    }
}
