using System;
using System.Collections.Generic;
using UnityEngine;
using DB;

/// <summary>
/// The small gem board of a piece in the equipment info panel: one icon per gem slot, the gem set
/// in it or nothing (the slot callback is not used here); a piece not owned shows all its slots empty, an owned one the slots its
/// enhance level has opened.
/// </summary>
public class EquipmentGemItem : MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool slotPool;

    private List<UITexture> _slots;

    public void SetData(InventoryItemData inventoryItemData, bool showOpenedOnly, Action<int> onClickSlot)
    {
        List<GemData> gems = new List<GemData>();
        List<GemSlotConditions.Condition> conditions = inventoryItemData.equipment.GemSlotConditions.ConditionList;
        for (int i = 0; i < conditions.Count; i++)
        {
            if (!showOpenedOnly || conditions[i].requiredLv <= inventoryItemData.enhanced)
                gems.Add(inventoryItemData.inlaidGems.GetGemOnSlot(i + 1));
        }
        Show(gems);
    }

    public void SetData(BagType bagType, long equipmentInternalId, Action<int> onClickSlot)
    {
        ConfigEquipmentMainInfo info = ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmentInternalId);
        int count = info != null ? info.GemSlotConditions.ConditionList.Count : 0;
        Show(new List<GemData>(new GemData[count]));
    }

    private void Show(List<GemData> gems)
    {
        NGUITools.SetActive(gameObject, gems.Count > 0);
        slotPool.GetSpawnCount(gems.Count, ref _slots, true);
        for (int i = 0; i < gems.Count; i++)
        {
            ConfigEquipmentGemInfo gemInfo = gems[i] != null ? ConfigManager.inst.DB_EquipmentGem.GetData(gems[i].ConfigId) : null;
            NGUITools.SetActive(_slots[i].gameObject, gemInfo != null);
            if (gemInfo != null)
                BuilderFactory.Instance.HandyBuild(_slots[i], gemInfo.IconPath);
        }
        grid.Reposition();
    }
}
