/*
 * Shows one equipment record's attributes on two tabs: tab 0 lists benefits and, optionally, gem
 * slots, and tab 1 lists the baptize and suit sections. SetData stores the record and display
 * options, greys out tab 1 when neither of its sections applies, and then refreshes the current
 * tab. If the wanted index differs from the bar's selection, it only assigns tab.SelectedIndex, so
 * the refresh then depends on the bar invoking the handler registered in Init. _isFirst marks a
 * new record so that each tab's scroll view is reset only the first time it is shown for that
 * record.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EquipmentLordInfoAttribute : MonoBehaviour
{
    public UIButtonBar tab;
    public GameObject tab2Obj;
    public GameObject benefitObj;
    public GameObject benefitExtraObj;
    public LoadPrefabPool benefitsLoad;
    public LoadPrefabPool gemLoad;
    public UITable benefitTable;
    public UIScrollView benefitScrollView;
    public LoadPrefabPool baptizeLoad;
    public LoadPrefabPool suitLoad;
    public UITable benefitExtraTable;
    public UIScrollView benefitExtraScrollView;

    private EquipmentLordDataVO _dataVO = null;
    /// <summary>
    /// Stays true from a record change until the next tab refresh; while it is true,
    /// OnSelectedHandler clears both scroll-reset flags.
    /// </summary>
    private bool _isFirst = true;
    private bool _gemSlotPlusObjActive = false;
    private bool _gemSlotCanClick = false;
    private Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> _onClickGemSlotHandler = null;
    /// <summary>
    /// When false, UpdateBenefit skips the gem section entirely.
    /// </summary>
    private bool _shoGem = true;
    private bool _clickTab = true;
    /// <summary>
    /// Last shown tab, kept across SetData calls unless tab 1 has nothing to show.
    /// </summary>
    private int _curTabIndex = 0;

    private bool _init = false;
    /// <summary>
    /// Set once the benefit scroll view has been reset for the current record, so later refreshes
    /// keep the user's scroll position; the next field does the same for tab 1.
    /// </summary>
    private bool _benefitScrollView = false;
    private bool _benefitExtraScrollView = false;

    /// <summary>
    /// Registers the tab callback only once; SetData calls this first so the handler exists before
    /// any selection change.
    /// </summary>
    private void Init()
    {
        if (!_init)
        {
            tab.OnSelectedHandler = OnSelectedHandler;
            _init = true;
        }
    }

    public void SetData(EquipmentLordDataVO dataVO, bool gemSlotPlusObjActive = true, bool gemSlotCanClick = true
        , Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickGemSlotHandler = null, bool showGem = true)
    {
        Init();

        // A different record, compared by reference, or the very first call marks the next refresh
        // as first, so both scroll views reset again.
        if (null == _dataVO || _dataVO != dataVO)
        {
            _isFirst = true;
        }
        _dataVO = dataVO;
        _gemSlotPlusObjActive = gemSlotPlusObjActive;
        _gemSlotCanClick = gemSlotCanClick;
        _onClickGemSlotHandler = onClickGemSlotHandler;
        _shoGem = showGem;
        // A record with neither baptize nor suit data gets a greyed tab 1 and is forced back onto
        // tab 0.
        GreyUtility.SetGrey(tab2Obj, !dataVO.canBaptize && !dataVO.HaveSuit, true);
        if (!dataVO.canBaptize && !dataVO.HaveSuit)
        {
            _curTabIndex = 0;
        }

        // Example: with _curTabIndex 1 and the bar on 0, only the bar is moved to 1; with both on
        // 0, the handler is called directly so the same tab still refreshes with the new data.
        _clickTab = _curTabIndex != tab.SelectedIndex;
        if (_clickTab)
        {
            tab.SelectedIndex = _curTabIndex;
        }
        else
        {
            OnSelectedHandler(_curTabIndex);
        }
    }

    private void OnSelectedHandler(int index)
    {
        _curTabIndex = index;
        NGUITools.SetActive(benefitObj, 0 == index);
        NGUITools.SetActive(benefitExtraObj, 1 == index);

        if (_isFirst)
        {
            _benefitScrollView = false;
            _benefitExtraScrollView = false;
        }

        switch (index)
        {
            case 0:
                UpdateBenefit();
                break;

            case 1:
                UpdateBefenfitExtra();
                break;
        }

        _isFirst = false;
        _clickTab = true;
    }

    public void UpdateBenefit()
    {
        UpdateBenefits(_dataVO.levelPropertyInfo.benefits);
        if (_shoGem)
        {
            UpdateGem(_dataVO.gemDataVOList, _gemSlotPlusObjActive, _gemSlotCanClick, _onClickGemSlotHandler);
        }

        benefitTable.Reposition();
        if (!_benefitScrollView)
        {
            benefitScrollView.ResetPosition();
        }
        _benefitScrollView = true;
    }

    public void UpdateBefenfitExtra()
    {
        // Reached when the greyed tab is tapped: a toast is shown and the bar is switched back to
        // tab 0.
        if (!_dataVO.canBaptize && !_dataVO.HaveSuit)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_forge_equipment_enhance_benefit_extra_tag"), null, 3f, false);
            tab.SelectedIndex = 0;
            return;
        }

        UpdateBaptize(_dataVO);
        UpdateSuit(_dataVO);

        // Reposition runs after every content update, but ResetPosition runs only on the first
        // display of tab 1 for this record.
        benefitExtraTable.Reposition();
        if (!_benefitExtraScrollView)
        {
            benefitExtraScrollView.ResetPosition();
        }
        _benefitExtraScrollView = true;
    }

    private void UpdateBenefits(Benefits benefits)
    {
        // Takes the EquipmentLordBenefitsInfo view from benefitsLoad and hands the benefits to it.
        EquipmentLordBenefitsInfo info = benefitsLoad.GetSpawnCount<EquipmentLordBenefitsInfo>();
        info.SetData(benefits);
    }

    private void UpdateGem(List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> gemDataVOList, bool plusObjActive, bool canClick
        ,Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickHandler)
    {
        // With an empty gem list the gem section is hidden and no view is fetched or filled.
        NGUITools.SetActive(gemLoad.gameObject, gemDataVOList.Count > 0);
        if (gemDataVOList.Count > 0)
        {
            EquipmentLordGemInfo info = gemLoad.GetSpawnCount<EquipmentLordGemInfo>();
            info.SetData(gemDataVOList, plusObjActive, canClick, onClickHandler);
        }
    }

    private void UpdateBaptize(EquipmentLordDataVO dataVO)
    {
        NGUITools.SetActive(baptizeLoad.gameObject, dataVO.canBaptize);
        if (dataVO.canBaptize)
        {
            EquipmentLordBaptizeInfo info = baptizeLoad.GetSpawnCount<EquipmentLordBaptizeInfo>();
            info.SetData(dataVO);
        }
    }

    private void UpdateSuit(EquipmentLordDataVO dataVO)
    {
        // The suit section is shown and filled only when the record has a suit.
        bool haveSuit = dataVO.HaveSuit;
        NGUITools.SetActive(suitLoad.gameObject, haveSuit);
        if (haveSuit)
        {
            EquipmentLordSuitInfo info = suitLoad.GetSpawnCount<EquipmentLordSuitInfo>();
            info.SetData(dataVO.equipmentInfo, dataVO.bagType, dataVO.inventoryItemData);
        }
    }
}
