/*
 * Runs the stronghold appearance screen. It focuses the camera on the stronghold, builds a small
 * copy of the city prefab for previewing decoration effects, shows the gold balance and hosts the
 * decoration group list. Picking a group in BuildingDecorationItemView reaches
 * OnCastleGroupClicked, which previews the group's first item on both the stronghold and the copy.
 * OnHide moves the camera back, restores the stronghold to the player's real decoration and
 * destroys the copy.
 */
using System.Collections;
using DB;
using UI;
using UnityEngine;

public class BuildingDecorationNewDlg : Dialog
{
    [SerializeField] private UILabel _title;

    [SerializeField] private UITexture _targetIcon;
    [SerializeField] private GameObject _kingdomTarget;
    [SerializeField] private UILabel _gold;

    [SerializeField] private UIButton _cityButton;
    [SerializeField] private UIButton _kingdomButton;
    [SerializeField] private GameObject _target;
    [SerializeField] private BuildingDecorationItemView _itemView;

    private BuildingDecoration _strongHoldDecoration;
    private CityDecorationVFX _cityDecorationVFX;
    private GameObject _vfx;

    /// <summary>
    /// Set by the callbacks of the VFX updates and consumed in Update on a later frame, where the
    /// effects under the kingdom target are forced closed again.
    /// </summary>
    private bool _decorationDirty = false;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Order matters here. UpdateUI shows the item view, which selects a default slot and calls
        // OnCastleGroupClicked at once. By then the preview copy, the cached stronghold component
        // and the handler must already exist.
        Preload();
        FocusBuilding();
        AddEventHandler();
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        CitadelSystem.inst.MoveCameraBackToNormal();
        _itemView.Hide();
        _strongHoldDecoration.ClearFlag();
        // Any preview made while the screen was open is replaced by the player's saved decoration.
        _strongHoldDecoration.UpdateUI(PlayerData.inst.playerCityData.decoration, 1f);
        _cityDecorationVFX.Clear();
        if (_cityDecorationVFX)
        {
            Destroy(_cityDecorationVFX.gameObject);
            _cityDecorationVFX = null;
        }
        RemoveEventHandler();
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_User.onDataUpdate += OnUserDataUpdate;
        _itemView.OnCastleGroupClicked += OnCastleGroupClicked;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_User.onDataUpdate -= OnUserDataUpdate;
        _itemView.OnCastleGroupClicked -= OnCastleGroupClicked;
    }

    private void UpdateUI()
    {
        _title.text = Utils.XLAT("stronghold_uppercase_appearance");
        _itemView.Show();
        OnUserDataUpdate(PlayerData.inst.uid);
    }


    private void Update()
    {
        if (_decorationDirty)
        {
            _decorationDirty = false;
            EffectSwitch.SetState(_kingdomTarget, EffectSwitch.State.ForceClose);
        }
    }

    private void Preload()
    {
        string path = string.Empty;
        DB.CityData cityData = PlayerData.inst.playerCityData;
        // The stronghold level becomes a prefab index clamped to the name table. Level 1 gives
        // index 0, and a level past the end of the table uses the last entry.
        long prefabLevel = System.Math.Min(System.Math.Max(0, cityData.buildings.level_stronghold - 1), MapUtils.CityPrefabNames.Length - 1);
        path = "Prefab/Tiles/" + MapUtils.CityPrefabNames[prefabLevel];
        var asset = AssetManager.Instance.HandyLoad(path, null) as GameObject;
        if (asset)
        {
            var instance = Utils.DuplicateGOB(asset, _kingdomTarget.transform, true);
            _vfx = instance;
            _cityDecorationVFX = instance.GetComponent<CityDecorationVFX>();

            var scale = _kingdomTarget.transform.localScale;
            // GetScale returns 2 for every level, so the target is scaled to 2 on x and y.
            scale.x = scale.y = GetScale(prefabLevel);
            _kingdomTarget.transform.localScale = scale;
        }

        // The copy starts out showing the decoration currently in use.
        _cityDecorationVFX.UpdateUI(PlayerData.inst.playerCityData.decoration, PlayerData.inst.playerCityData.level, ()=> {
            _decorationDirty = true;
        });

        EffectSwitch.SetState(_kingdomTarget, EffectSwitch.State.ForceClose);
    }

    private void FocusBuilding()
    {
        CitadelSystem.inst.FocusConstructionBuilding(CitadelSystem.inst.MStronghold.gameObject, _targetIcon, 3000);
        _strongHoldDecoration = CitadelSystem.inst.MStronghold.gameObject.GetComponent<BuildingDecoration>();
    }

    private float GetScale(long level)
    {
        return 2;
    }

    /// <summary>
    /// The item's Param1 names the decoration to preview. Items without it only force the effects
    /// closed.
    /// </summary>
    public void OnItemSelected(long itemId)
    {
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (itemInfo != null && !string.IsNullOrEmpty(itemInfo.Param1))
        {
            _strongHoldDecoration.PreView(itemInfo.Param1);
            _cityDecorationVFX.UpdateUI(itemInfo.Param1, PlayerData.inst.playerCityData.level, ()=> {
                _decorationDirty = true;
            });
        }
        EffectSwitch.SetState(_kingdomTarget, EffectSwitch.State.ForceClose);
    }

    private void OnCastleGroupClicked(CastleDisplayGroupInfo groupInfo)
    {
        if(groupInfo != null)
        {
            // Only the first main info of the group is previewed.
            var mainInfo = ConfigManager.inst.DB_CastleDisplayMain.GetInfoListByGroupId(groupInfo.internalId);
            if(mainInfo != null && mainInfo.Count > 0)
            {
                OnItemSelected(mainInfo[0].itemId);
            }
        }
        else
        {
            // A null group clears the previews on both the stronghold and the copy.
            _strongHoldDecoration.Clear();
            _cityDecorationVFX.Clear();
        }
    }

    private void OnViewDefault()
    {
        Hashtable postData = Utils.Hash(
           "uid", PlayerData.inst.uid
        );
        RequestManager.inst.SendRequest("city:restoreDecoration", postData, (bool success, object result) =>
        {
            _cityDecorationVFX.Clear();
        }, true);
    }

    private void OnCityUpdate(long cityID)
    {
        if (cityID == PlayerData.inst.playerCityData.cityId)
        {
            _strongHoldDecoration.PreView(PlayerData.inst.playerCityData.decoration);
            _cityDecorationVFX.UpdateUI(PlayerData.inst.playerCityData.decoration, PlayerData.inst.playerCityData.level, ()=> {
                _decorationDirty = true;
            });
        }
        EffectSwitch.SetState(_kingdomTarget, EffectSwitch.State.ForceClose);
    }

    private void OnUserDataUpdate(long uid)
    {
        if (uid == PlayerData.inst.uid)
        {
            var userData = DBManager.inst.DB_User.Get(PlayerData.inst.uid);
            // Gold comes from the user's currency record and is shown with thousands separators.
            _gold.text = Utils.FormatThousands(userData.currency.gold.ToString());
        }
    }

    public void OnViewKingdom()
    {
        // The kingdom view shows _target and swaps which of the two toggle buttons is visible;
        // OnViewCity reverses both.
        NGUITools.SetActive(_target, true);
        NGUITools.SetActive(_kingdomButton.gameObject, false);
        NGUITools.SetActive(_cityButton.gameObject, true);
    }

    public void OnViewCity()
    {
        NGUITools.SetActive(_target, false);
        NGUITools.SetActive(_kingdomButton.gameObject, true);
        NGUITools.SetActive(_cityButton.gameObject, false);
    }

    public void OnGoldBuyClick()
    {
        Utils.ShowIAPStore(null);
    }
}
