/*
 * Fills the enhance details panel for one entry. It shows a current-versus-next benefit
 * comparison, then gem, refine and suit sections, each displayed only when it has content.
 * Sections are loaded from prefab pools; afterwards the table is repositioned and the scroll
 * reset, so the changed layout starts at the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 装备大全--强化对比Info
/// </summary>
public class EquipmentLordEnhanceInfo : MonoBehaviour {
    public EquipmentEnhanceBenefits benefit;
    public LoadPrefabPool gemLoad;
    public LoadPrefabPool baptizeLoad;
    public LoadPrefabPool suitLoad;
    public UITable table;
    public UIScrollView scrollView;

    private EquipmentLordGemInfo _gemInfo;
    private EquipmentLordSuitInfo _suitInfo;
    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData(EquipmentLordDataVO dataVO, Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickGemSlotHandler) {
        //benefit
        var fromBeni = dataVO.levelPropertyInfo.benefits;
        // Reads nextLevelPropertyInfo, so this panel is meant for entries that have a next enhance
        // level.
        var toBeni = dataVO.nextLevelPropertyInfo.benefits;
        benefit.Init(fromBeni, toBeni);
        //gemInfo
        UpdateGem(dataVO.gemDataVOList, onClickGemSlotHandler);
        //baptizeInfo
        UpdateBaptize (dataVO);
        //suitInfo
        UpdateSuit(dataVO.equipmentInfo, dataVO.bagType, dataVO.inventoryItemData);
        //update scrollview
        table.Reposition();
        scrollView.ResetPosition();
    }
    /// <summary>
    /// 更新宝石
    /// </summary>
    public void UpdateGem(List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> gemDataVOList, Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickHandler) {
        NGUITools.SetActive(gemLoad.gameObject, gemDataVOList.Count > 0);
        if (gemDataVOList.Count > 0) {
            // The gem and suit sections are spawned once and kept in fields; later calls only feed
            // them new data.
            if (null == _gemInfo) {
                _gemInfo = gemLoad.GetSpawnCount<EquipmentLordGemInfo>();
            }
            _gemInfo.SetData(gemDataVOList, true, true, onClickHandler);
        }
    }
    /// <summary>
    /// 更新洗练
    /// </summary>
    /// <param name="dataVO">Data v.</param>
    private void UpdateBaptize(EquipmentLordDataVO dataVO) {
        NGUITools.SetActive (baptizeLoad.gameObject, dataVO.canBaptize);
        if (dataVO.canBaptize) {
            // The refine section is requested from its pool on every call rather than kept in a
            // field.
            var comp = baptizeLoad.GetSpawnCount<EquipmentLordBaptizeInfo>();
            comp.SetData(dataVO);
        }
    }
    /// <summary>
    /// 更新祝福套套
    /// </summary>
    /// <param name="equipmentMainInfo">Equipment main info.</param>
    /// <param name="bagType">Bag type.</param>
    /// <param name="inventoryItemData">Inventory item data.</param>
    public void UpdateSuit(ConfigEquipmentMainInfo equipmentMainInfo, BagType bagType, DB.InventoryItemData inventoryItemData) {
        // Shown when the equipment belongs to a suit group or has a smith blessing, the same test
        // as the data object's HaveSuit.
        var haveSuit = (equipmentMainInfo != null && (equipmentMainInfo.suitGroup != 0 || equipmentMainInfo.smithBlessingID != 0));
        NGUITools.SetActive(suitLoad.gameObject, haveSuit);
        if (haveSuit) {
            if (null == _suitInfo) {
                _suitInfo = suitLoad.GetSpawnCount<EquipmentLordSuitInfo>();
            }
            _suitInfo.SetData(equipmentMainInfo, bagType, inventoryItemData);
        }
    }
}
