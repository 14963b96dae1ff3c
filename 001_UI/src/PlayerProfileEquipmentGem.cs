/*
 * Shows the gem slots an equipment item has unlocked, using a row of preset slot widgets. SetData
 * builds one entry for each gem-slot condition whose required level the item's enhance level has
 * reached, numbering slots from 1. It then fills that many slot widgets from the start and hides
 * the rest. Both click handlers open the gem repository dialog with the first entry.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class PlayerProfileEquipmentGem : MonoBehaviour
{
    [SerializeField] private UISprite m_BgSprite;
    [SerializeField] private UIGrid m_Grid;
    [SerializeField] private List<GemRepositoryEquipmentSlot> m_GemList;

    /// <summary>
    /// Rebuilt on each SetData call; the click handlers read it.
    /// </summary>
    private List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> _slotItemDataVOList;

    public void SetData(DB.InventoryItemData itemData)
    {
        _slotItemDataVOList = new List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO>();
        var equipmentInfo = itemData.equipment;
        if (equipmentInfo != null)
        {
            var gemConditions = equipmentInfo.GemSlotConditions.ConditionList;
            for (int i = 0; i < gemConditions.Count; i++)
            {
                var condition = gemConditions[i];
                // Example: with conditions at levels 0, 5 and 10 and enhanced at 6, slots 1 and 2
                // are listed.
                if (condition.requiredLv <= itemData.enhanced)
                {
                    var gemData = itemData.inlaidGems.GetGemOnSlot(i + 1);
                    _slotItemDataVOList.Add(new EquipmentGemSlotItemDataVO.GemSlotItemDataVO(i + 1, condition.gemType, gemData, itemData));
                }
            }
        }
        
        // Hides the whole panel when no slot is unlocked or the item has no equipment info.
        NGUITools.SetActive(gameObject, _slotItemDataVOList.Count > 0);
        if (_slotItemDataVOList.Count > 0)
        {
            if (m_GemList != null)
            {
                int listCount = m_GemList.Count;
                int slotItemDataVOListCount = _slotItemDataVOList.Count;
                for (int i = 0; i < listCount; i++)
                {
                    // Widgets beyond the unlocked count are hidden, and entries beyond the widget
                    // count are not shown.
                    NGUITools.SetActive(m_GemList[i].gameObject, i < slotItemDataVOListCount);
                    if (i < slotItemDataVOListCount)
                    {
                        m_GemList[i].SetData(_slotItemDataVOList[i], OnClickEquipmentSlot);
                    }
                }
            }
            // Re-lays out the grid after slots were shown or hidden.
            m_Grid.Reposition();
        }
    }

    private void OnClickEquipmentSlot(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVO)
    {
        GemRepositoryMainDialog.OpenParamter param = new GemRepositoryMainDialog.OpenParamter();
        param.gemItemVO = _slotItemDataVOList[0];
        UIManager.inst.OpenDlg("Gem/GemRepositoryMainDialog", param, true, true, true);
    }

    public void OnClickBgSprite()
    {
        GemRepositoryMainDialog.OpenParamter param = new GemRepositoryMainDialog.OpenParamter();
        param.gemItemVO = _slotItemDataVOList[0];
        UIManager.inst.OpenDlg("Gem/GemRepositoryMainDialog", param, true, true, true);
    }

    private int GetSpriteHeight(int count)
    {
        switch (count)
        {
            case 1:
                return 133;
            case 2:
                return 236;
            case 3:
                return 336;
        }
        return 0;
    }
}
