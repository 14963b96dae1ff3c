/*
 * Fills the equipment attribute panel from an EquipmentLordDataVO. The benefits section is always
 * shown, while the baptize and suit sections appear only when the data supports them, each drawn
 * from its own loading prefab pool. After the sections are set the table is repositioned, and the
 * scroll view resets when a different data object arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentLordAttribute : MonoBehaviour
{
    public LoadPrefabPool benefitsLoad;
    public LoadPrefabPool gemLoad;
    public LoadPrefabPool baptizeLoad;
    public LoadPrefabPool suitLoad;
    public UITable table;
    public UIScrollView scrollView;
    /// <summary>
    /// True when the scroll view should reset on the next SetData; cleared once the reset happens.
    /// </summary>
    private bool _isFirst = true;

    private EquipmentLordDataVO _dataVO;

    public void SetData(EquipmentLordDataVO dataVO)
    {
        // A first or different data object (by !=) re-arms the reset, while calling again with the
        // same object keeps the scroll position.
        if (null == _dataVO || _dataVO != dataVO)
        {
            _isFirst = true;
        }
        _dataVO = dataVO;
        UpdateBenefits(dataVO.levelPropertyInfo.benefits);
        UpdateBaptize(dataVO);
        UpdateSuit(dataVO.equipmentInfo, dataVO.bagType, dataVO.inventoryItemData);
        // Repositioned after every section is set, so the layout reflects their current content
        // and visibility.
        table.Reposition();
        if (_isFirst)
        {
            scrollView.ResetPosition();
            _isFirst = false;
        }
    }

    private void UpdateBenefits(Benefits benefits)
    {
        EquipmentLordBenefitsInfo benefitsInfo = benefitsLoad.GetSpawnCount<EquipmentLordBenefitsInfo>();
        benefitsInfo.SetData(benefits);
    }

    private void UpdateGem(List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> gemDataVOList, bool plusObjActive, bool canClick, System.Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickHandler)
    {
        NGUITools.SetActive(gemLoad.gameObject, gemDataVOList.Count > 0);
        if (gemDataVOList.Count > 0)
        {
            EquipmentLordGemInfo gemInfo = gemLoad.GetSpawnCount<EquipmentLordGemInfo>();
            gemInfo.SetData(gemDataVOList, plusObjActive, canClick, onClickHandler);
        }
    }

    private void UpdateBaptize(EquipmentLordDataVO dataVO)
    {
        // When canBaptize is false the section object is hidden and no item is spawned for it.
        NGUITools.SetActive(baptizeLoad.gameObject, dataVO.canBaptize);
        if (dataVO.canBaptize)
        {
            EquipmentLordBaptizeInfo baptizeInfo = baptizeLoad.GetSpawnCount<EquipmentLordBaptizeInfo>();
            baptizeInfo.SetData(dataVO);
        }
    }

    private void UpdateSuit(ConfigEquipmentMainInfo equipmentMainInfo, BagType bagType, DB.InventoryItemData inventoryItemData)
    {
        // Shown only for equipment that has config and a non-zero suit group or smith blessing id.
        bool visible = equipmentMainInfo != null && (equipmentMainInfo.suitGroup != 0 || equipmentMainInfo.smithBlessingID != 0);
        NGUITools.SetActive(suitLoad.gameObject, visible);
        if (visible)
        {
            EquipmentLordSuitInfo suitInfo = suitLoad.GetSpawnCount<EquipmentLordSuitInfo>();
            suitInfo.SetData(equipmentMainInfo, bagType, inventoryItemData);
        }
    }
}
