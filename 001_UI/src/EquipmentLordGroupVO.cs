/*
 * Builds one handbook group for a sort entry. For every handbook row under that sort, it resolves
 * the equipment config and wraps it in an EquipmentLordDataVO. When the player owns that
 * equipment, the copy with the highest enhance level is used; otherwise a config-only entry is
 * created.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备大全数据模型归组，归整成两类
/// </summary>
public class EquipmentLordGroupVO {

    public BagType bagType;
    public GroupType groupType;
    public EquipmentGemHandbookSortInfo sortInfo;

    public List<EquipmentLordDataVO> dataVOList = new List<EquipmentLordDataVO>();

    public EquipmentLordGroupVO(BagType bagType, EquipmentGemHandbookSortInfo sortInfo) {
        this.bagType = bagType;
        this.sortInfo = sortInfo;
        var handbookList = ConfigManager.inst.DB_GemHandbook.GetBySort(sortInfo.internalId);
        for (var i = 0; i < handbookList.Count; i++) {
            var handbookInfo = handbookList[i];
            var equipmentInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(handbookInfo.id);
            // Tendency 1 or 3 means economy, and 0 or 2 means battle. Because this runs for every
            // row, groupType ends up set by the last row with one of these values, and it stays
            // None if no row matches.
            if (equipmentInfo.tendency == 1 || equipmentInfo.tendency == 3) {
                //经济类型
                groupType = GroupType.Economy;
            } else if (equipmentInfo.tendency == 0 || equipmentInfo.tendency == 2) {
                //战斗类型
                groupType = GroupType.Battle;
            }
            //最大等级的装备
            var allEquipmentData = DB.DBManager.inst.GetInventory(bagType);
            // Looks up the owned item with this config id at its highest enhance level. Null means
            // the player owns none.
            var haveEquipmentData = allEquipmentData.GetMaxEnhanceLevel(equipmentInfo.internalId, -1L);
            EquipmentLordDataVO dataVO = null;
            if (null != haveEquipmentData) {
                //得到唯一装备更新
                dataVO = new EquipmentLordDataVO(bagType, haveEquipmentData);
            } else {
                //没有得到唯一需要装备添加
                dataVO = new EquipmentLordDataVO(bagType, equipmentInfo);
            }
            dataVOList.Add(dataVO);
        }
    }

    public enum GroupType {
        None,
        Battle,  //战斗类型
        Economy, //经济类型
    }
}
