/*
 * Shows one artifact with its tier list and the panel below it that depends on the chosen tier.
 * SetData fills the item icon and tier label, then spawns one make item per entry of the
 * artifact's tier chain and selects the entry matching the artifact itself. OnClickMakeItem is the
 * single place selection changes; it refreshes the benefits and the requirement area through
 * UpdateBenefitsAndRequireInfo and then marks the selection on every make item. The requirement
 * area either shows a cost list or a single info label, and owned artifacts also get the action
 * buttons set up by UpdateButton.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroArtifactMakeItemInfo : MonoBehaviour {
    public ItemStaticInfoComponent itemComponent;
    public UITexture subscriptTexture;
    public UILabel stageLabel;

    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;

    public LoadPrefabPool benefitsLoad;
    public UILabel norequireLabel;
    public UILabel requireLabel;
    public RequireResourceComponent require;
    public UIScrollView requireScrollView;

    public GameObject haveObj;

    public UILabel bigHandleStateBtnLabel;
    public UIWidget bigHandleStateBtnTweenTarget;
    public UIButton bigHandleStateBtn;
    public UIButton decomposeBtn;

    public UILabel enhanceBtnLabel;
    public UISprite enhanceBtnRedPointSprite;
    public UIButton makeBtn;

    private HeroArtifactDataVO _dataVO;
    /// <summary>
    /// Starts at -1 so the first SetData call, with any non-negative index, counts as a new
    /// artifact and resets the scroll view.
    /// </summary>
    private int _index = -1;

    /// <summary>
    /// Position and info of the tier currently selected in the list; both are cleared by SetData
    /// and set only by OnClickMakeItem.
    /// </summary>
    private int _selectIndex;
    private ParliamentHeroArtifactInfo _selectHeroArtifactInfo;

    /// <summary>
    /// Tier chain returned by GetArtifactInfoList for the shown artifact; _makeItemList is kept
    /// index-aligned with it.
    /// </summary>
    private List<ParliamentHeroArtifactInfo> _artifactInfoList;

    private List<HeroArtifactMakeItem> _makeItemList;

    private bool _first = true;
	#region interface

    public void SetData(int index, HeroArtifactDataVO dataVO)
    {
        // True only when a different index is shown than last time, so refreshing the same entry
        // keeps the list's scroll position.
        _first = _index != index;

        _index = index;
        _dataVO = dataVO;

        // Selection is cleared before the list is rebuilt so the OnClickMakeItem call below is
        // never skipped by its same-artifact check.
        _selectIndex = -1;
        _selectHeroArtifactInfo = null;

        itemComponent.SetData(dataVO.HeroArtifactInfo.itemInternalId);
        BuilderFactory.Instance.Build(subscriptTexture, dataVO.HeroArtifactInfo.SubscriptImage);
        stageLabel.text = Utils.XLAT("help_weapon_quality_tier", 0, dataVO.HeroArtifactInfo.stage);

        _artifactInfoList = ConfigManager.inst.DB_ParliamentHeroArtifact.GetArtifactInfoList(dataVO.HeroArtifactInfo.internalId);

        // Defaults to 0, so if no chain entry matches the artifact's own internalId the first
        // entry is selected.
        int selectItemIndex = 0;
        int count = _artifactInfoList.Count;

        // Makes the pool hand out count make items in _makeItemList; each gets OnClickMakeItem as
        // its click callback, so clicks come back to this class with their position and info.
        prefabPool.GetSpawnCount(count, ref _makeItemList);
        for(int i = 0; i < count; i++)
        {
            _makeItemList[i].SetData(i, _artifactInfoList[i], dataVO.HeroArtifactInfo, count, OnClickMakeItem);

            if(_artifactInfoList[i].internalId == dataVO.HeroArtifactInfo.internalId)
            {
                selectItemIndex = i;
            }
        }
        // The grid is repositioned after all items are filled and before focusing, so
        // FocusOnChildCenter centres the selected item at its final place.
        grid.Reposition();

        if(_first)
        {
            scrollView.ResetPosition();
            Utils.FocusOnChildCenter(scrollView, _makeItemList[selectItemIndex].transform);
        }

        if(_selectHeroArtifactInfo == null)
        {
            // Selects the tier that matches the shown artifact, which also fills the benefits and
            // requirement area.
            OnClickMakeItem(selectItemIndex, dataVO.HeroArtifactInfo);
        }
        else
        {
            ParliamentHeroArtifactInfo preArtifactInfo = _selectHeroArtifactInfo;
            _selectHeroArtifactInfo = null;
            OnClickMakeItem(_selectIndex, preArtifactInfo);
        }

        _first = false;
    }
	#endregion

    #region inner fucniton
    /// <summary>
    /// Ignores a click on the tier already selected, compared by internalId; otherwise stores the
    /// new selection, redraws the benefits and requirement area, and passes the selected info to
    /// every make item so each can show whether it is the chosen one.
    /// </summary>
    private void OnClickMakeItem(int index, ParliamentHeroArtifactInfo artifactInfo)
    {
        if(_selectHeroArtifactInfo != null && _selectHeroArtifactInfo.internalId == artifactInfo.internalId)
        {
            return;
        }

        _selectIndex = index;
        _selectHeroArtifactInfo = artifactInfo;

        UpdateBenefitsAndRequireInfo();

        int count = _artifactInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            _makeItemList[i].SetSelected(artifactInfo);
        }
    }

    /// <summary>
    /// Chooses what the requirement area shows from three facts: how many tiers the chain has,
    /// whether the selected tier is the shown artifact itself, and whether the player owns it
    /// (GetItemData not null). Owned artifacts show haveObj and the action buttons instead of the
    /// make button; unowned ones show the make cost.
    /// </summary>
    private void UpdateBenefitsAndRequireInfo()
    {
        UpdateBenefits(_selectHeroArtifactInfo.benefits);

        int num = _artifactInfoList.Count;
        // A chain with a single tier has nothing to upgrade to, so it only switches between a
        // crafted label and the make cost.
        if (num == 1)
        {
            if (_dataVO.GetItemData() != null)
            {
                NGUITools.SetActive(norequireLabel.gameObject, true);
                NGUITools.SetActive(requireLabel.gameObject, false);
                norequireLabel.text = Utils.XLAT("hero_weapon_crafted_button");
                NGUITools.SetActive(haveObj, true);
                NGUITools.SetActive(makeBtn.gameObject, false);

                UpdateButton(_dataVO);
            }
            else
            {
                NGUITools.SetActive(norequireLabel.gameObject, false);
                NGUITools.SetActive(requireLabel.gameObject, true);
                requireLabel.text = Utils.XLAT("hero_weapon_consumption");
                NGUITools.SetActive(haveObj, false);
                NGUITools.SetActive(makeBtn.gameObject, true);

                require.SetData(_dataVO.MakeNeedResource);
                requireScrollView.ResetPosition();
            }
        }
        else
        {
            // The selected tier is the shown artifact: owned means upgrade cost or max-quality
            // label, unowned means make cost.
            if (_selectHeroArtifactInfo.internalId == _dataVO.HeroArtifactInfo.internalId)
            {
                if (_dataVO.GetItemData() != null)
                {
                    // At max enhancement no upgrade cost exists, so the info label replaces the
                    // cost list.
                    if(_dataVO.IsEnhancedToMax)
                    {
                        NGUITools.SetActive(norequireLabel.gameObject, true);
                        NGUITools.SetActive(requireLabel.gameObject, false);
                        norequireLabel.text = Utils.XLAT("hero_weapon_max_quality");
                    }
                    else
                    {
                        NGUITools.SetActive(norequireLabel.gameObject, false);
                        NGUITools.SetActive(requireLabel.gameObject, true);
                        requireLabel.text = Utils.XLAT("hero_weapon_upgrade_consumption");

                        require.SetData(_dataVO.LevelUpNeedResource);
                        requireScrollView.ResetPosition();
                    }
                    NGUITools.SetActive(haveObj, true);
                    NGUITools.SetActive(makeBtn.gameObject, false);

                    UpdateButton(_dataVO);
                }
                else
                {
                    //没拥有
                    NGUITools.SetActive(norequireLabel.gameObject, false);
                    NGUITools.SetActive(requireLabel.gameObject, true);
                    NGUITools.SetActive(haveObj, false);
                    NGUITools.SetActive(makeBtn.gameObject, true);

                    requireLabel.text = Utils.XLAT("hero_weapon_consumption");
                    require.SetData(_dataVO.MakeNeedResource);
                    requireScrollView.ResetPosition();
                }
            }
            else
            {
                // Another tier in the chain was selected; only an explanatory label is shown,
                // chosen by comparing that tier's quality with the shown artifact's quality.
                NGUITools.SetActive(norequireLabel.gameObject, true);
                NGUITools.SetActive(requireLabel.gameObject, false);
                NGUITools.SetActive(haveObj, false);
                //拥有普通神器
                if (_dataVO.GetItemData() != null)
                {
                    // Example: shown artifact quality 3, selected tier quality 2; the lower tier
                    // is already surpassed by the owned one, so the high-quality-owned text is
                    // used.
                    if (_selectHeroArtifactInfo.quality < _dataVO.HeroArtifactInfo.quality)
                    {
                        norequireLabel.text = Utils.XLAT("hero_weapon_high_quality_own");
                    }
                    else
                    {
                        norequireLabel.text = Utils.XLAT("hero_weapon_upgrade_criterion");
                    }
                }
                else//没拥有
                {
                    if (_selectHeroArtifactInfo.quality < _dataVO.HeroArtifactInfo.quality)
                    {
                        norequireLabel.text = Utils.XLAT("直接制造品质高的神器？？？？");
                    }
                    else
                    {
                        norequireLabel.text = Utils.XLAT("hero_weapon_upgrade_criterion");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets up the big equip/remove/replace button, the decompose button and the enhance button for
    /// an owned artifact.
    /// </summary>
    private void UpdateButton(HeroArtifactDataVO dataVO)
    {
        // Colours are first reset to blue on every call so a red remove state from a previous
        // artifact does not carry over; the remove case then overrides them with red.
        bigHandleStateBtnTweenTarget.color = new Color(56 / 255f, 187 / 255f, 252 / 255f);
        bigHandleStateBtn.defaultColor = new Color(56 / 255f, 187 / 255f, 252 / 255f);
        bigHandleStateBtn.pressed = new Color(37 / 255f, 128 / 255f, 173 / 255f);
        bigHandleStateBtn.hover = new Color(37 / 255f, 128 / 255f, 173 / 255f);

        switch (dataVO.CanHandleState)
        {
            case EquipmentLordDataVO.HandleState.equip:
                bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_equip_button");
                break;
            case EquipmentLordDataVO.HandleState.remove:
                bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_remove_button");
                break;
            case EquipmentLordDataVO.HandleState.replace:
                bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_switch_button");
                break;
        }

        if (dataVO.CanHandleState == EquipmentLordDataVO.HandleState.remove)
        {
            bigHandleStateBtnTweenTarget.color = new Color(251 / 255f, 21 / 255f, 6 / 255f);

            bigHandleStateBtn.defaultColor = new Color(251 / 255f, 21 / 255f, 6 / 255f);
            bigHandleStateBtn.pressed = new Color(173 / 255f, 33 / 255f, 11 / 255f);
            bigHandleStateBtn.hover = new Color(173 / 255f, 33 / 255f, 11 / 255f);
        }

        // An equipped artifact cannot be decomposed, so the button is disabled while IsEquiped is
        // true.
        decomposeBtn.isEnabled = !dataVO.IsEquiped;

        if (dataVO.IsEnhancedToMax)
        {
            enhanceBtnLabel.text = Utils.XLAT("event_equipment_enhance_max");
        }
        else
        {
            enhanceBtnLabel.text = Utils.XLAT("hero_weapon_upgrade_button");
        }

        // The red point on the enhance button is visible exactly when CanEnhance is true.
        NGUITools.SetActive(enhanceBtnRedPointSprite.gameObject, dataVO.CanEnhance);
    }

    /// <summary>
    /// Takes one benefits view from the load pool and fills it with the given benefits.
    /// </summary>
    private void UpdateBenefits(Benefits benefits)
    {
        EquipmentLordBenefitsInfo info = benefitsLoad.GetSpawnCount<EquipmentLordBenefitsInfo>();
        info.SetData(benefits);
    }
	#endregion
	
}
