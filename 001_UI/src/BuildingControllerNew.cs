using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A city building with its own behaviour: InitBuilding when it is placed, Dispose when it goes,
/// its level art (SetLevel), the buttons of its ring (AddActionButton, presets in CCBPair), and
/// its idle state for the idle hint. A touch selects it and tells onBuildingSelected.
/// </summary>
public class BuildingControllerNew : BuildingController
{
    public static event Action onBuildingSelected;

    public Dictionary<string, CityCircleBtnPara> CCBPair = new Dictionary<string, CityCircleBtnPara>();

    private GameObject _levelArt;
    private GameObject _idleEffect;

    public virtual void InitBuilding()
    {
        CCBPair["wish"] = new CityCircleBtnPara(AtlasType.Gui_2, "icon_wish", "id_wish", new EventDelegate(() =>
        {
            UI.UIManager.inst.OpenPopup("WishWell/WishWellPopup", null);
        }));
        CityManager.inst.onUpgradeBuilding += OnUpgradeBuilding;
        if (mBuildingItem != null)
            SetLevel(mBuildingItem.mLevel, false);
        RefreshStats();
    }

    public virtual void Dispose()
    {
        CityManager.inst.onUpgradeBuilding -= OnUpgradeBuilding;
    }

    public virtual void AddActionButton(ref List<CityCircleBtnPara> ftl)
    {
    }

    /// <summary>Shows the building's art of that level ("Prefab/City/&lt;type&gt;_l&lt;icon level&gt;").</summary>
    public virtual void SetLevel(long value, bool loadanim = true)
    {
        if (mBuildingItem == null)
            return;
        if (_levelArt != null)
        {
            _levelArt.transform.parent = null;
            Destroy(_levelArt);
            _levelArt = null;
        }
        int iconLevel = CityManager.inst.GetIconLevelFromBuildingLevel(value, mBuildingItem.mType);
        GameObject art = AssetManager.Instance.HandyLoad("Prefab/City/" + mBuildingItem.mType + "_l" + iconLevel, typeof(GameObject)) as GameObject;
        if (art == null)
            return;
        _levelArt = Instantiate(art);
        _levelArt.transform.parent = transform;
        _levelArt.transform.localPosition = Vector3.zero;
        _levelArt.transform.localScale = Vector3.one;
    }

    /// <summary>A work building is idle when neither a build nor its own work runs on it.</summary>
    public virtual bool IsIdleState()
    {
        return IsWorkBuilding() && !IsBuilding() && !IsWorking();
    }

    /// <summary>Shows the idle effect on the building while it is idle.</summary>
    public void RefreshStats()
    {
        bool idle = mBuildingItem != null && IsIdleState();
        if (idle && _idleEffect == null && CitadelSystem.inst.idleEffectGOB != null)
        {
            _idleEffect = Instantiate(CitadelSystem.inst.idleEffectGOB);
            _idleEffect.transform.parent = transform;
            _idleEffect.transform.localPosition = Vector3.zero;
            _idleEffect.transform.localScale = Vector3.one;
        }
        if (_idleEffect != null)
            _idleEffect.SetActive(idle);
    }

    /// <summary>The building's level or jobs changed.</summary>
    public virtual void OnChanged()
    {
        if (mBuildingItem != null)
            SetLevel(mBuildingItem.mLevel);
        RefreshStats();
    }

    private void OnUpgradeBuilding(CityManager.BuildingItem item, bool building)
    {
        if (item != null && mBuildingItem != null && item.mID == mBuildingItem.mID)
            OnChanged();
    }

    private void OnClick()
    {
        mSelectedBuildingItem = mBuildingItem;
        mSelectedBuildingController = this;
        if (onBuildingSelected != null)
            onBuildingSelected();
    }
}
