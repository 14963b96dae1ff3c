/*
 * Switches one panel between a treasury listing and a battle-or-economy handbook listing, and
 * shows a detail card for the selected equipment entry. Each SetData overload hides the other
 * mode's objects before it fills its own view, so the overload the caller picks sets the mode.
 * SetSelected first swaps between the equipment card and the forge card, then passes the selection
 * to the view that matches the tab index. Dispose forwards the tab handler to the treasury view
 * and disposes the forge card.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentLordMainView : MonoBehaviour
{
    public GameObject equipmentItemObj;
    public UIButtonBar tab;
    public GameObject batteleOrEconomyObj;
    public EquipmentLordTreasuryView treasuryView;
    public EquipmentLordBattleOrEconomyView battleView;
    public EquipmentLordBattleOrEconomyView economyView;
    public EquipmentLordInfo equipmentInfo;
    public EquipmentLordForgeInfo forgeInfo;

    public void SetData(List<EquipmentLordDataVO> dataVOList, EquipmentLordDataVO selectedDataVO, int treasuryTabIndex,
        Action<int> onSelectedTreasuryTabHandler, Action<EquipmentLordDataVO, bool> onClickItem,
        ConsumableItemData selectedItemData, Action<ConsumableItemData> onClickMaterialItem)
    {
        // The equipment item object is hidden in both modes.
        NGUITools.SetActive(equipmentItemObj, false);
        NGUITools.SetActive(treasuryView.gameObject, true);
        NGUITools.SetActive(batteleOrEconomyObj, false);
        treasuryView.SetData(dataVOList, selectedDataVO, treasuryTabIndex, onSelectedTreasuryTabHandler, onClickItem, selectedItemData, onClickMaterialItem);
    }

    public void SetData(EquipmentLordGroupVO.GroupType groupType,  Dictionary<string, List<EquipmentGemHandbookSortInfo>> handbookSortInfo, long battleScore, long economyScore, EquipmentLordDataVO selectedDataVO, Action<EquipmentLordDataVO, bool> onClickItem)
    {
        NGUITools.SetActive(equipmentItemObj, false);
        NGUITools.SetActive(treasuryView.gameObject, false);
        NGUITools.SetActive(batteleOrEconomyObj, true);
        // At most one of the two handbook views is active, chosen by group type.
        NGUITools.SetActive(battleView.gameObject, EquipmentLordGroupVO.GroupType.Battle == groupType);
        NGUITools.SetActive(economyView.gameObject, EquipmentLordGroupVO.GroupType.Economy == groupType);
        // Any group type other than Battle takes the economy branch, so the economy view is filled
        // with the economy score.
        if (EquipmentLordGroupVO.GroupType.Battle == groupType)
        {
            battleView.SetData(handbookSortInfo, battleScore, selectedDataVO, onClickItem);
        }
        else
        {
            economyView.SetData(handbookSortInfo, economyScore, selectedDataVO, onClickItem);
        }
    }

    /// <summary>
    /// Tab index 0 is the treasury, 1 is battle and 2 is economy. Any other index only refreshes
    /// the detail cards.
    /// </summary>
    public void SetSelected(int curTabIndex, EquipmentLordDataVO selectedDataVO)
    {
        SetEquipmentOrForgeInfo(selectedDataVO);

        switch (curTabIndex)
        {
            case 0:
                treasuryView.SetSelected(selectedDataVO);
                break;
            case 1:
                battleView.SetSelected(selectedDataVO);
                break;
            case 2:
                economyView.SetSelected(selectedDataVO);
                break;
        }
    }

    /// <summary>
    /// Selecting a material hides the equipment card but leaves the forge card as it was.
    /// </summary>
    public void SetSelected(ConsumableItemData itemData)
    {
        NGUITools.SetActive(equipmentInfo.gameObject, false);
        treasuryView.SetSelected(itemData);
    }

    private void SetEquipmentOrForgeInfo(EquipmentLordDataVO selectedDataVO)
    {
        // With a null selection both cards are hidden. An entry that has an inventory item shows
        // the equipment card. An entry built from config alone, as GetEquipmentLordDataVO builds
        // one when no copy is held, shows the forge card.
        NGUITools.SetActive(equipmentInfo.gameObject, null != selectedDataVO && null != selectedDataVO.inventoryItemData);
        NGUITools.SetActive(forgeInfo.gameObject, null != selectedDataVO && null == selectedDataVO.inventoryItemData);
        if (null != selectedDataVO)
        {
            if (selectedDataVO.inventoryItemData != null)
            {
                equipmentInfo.SetData(selectedDataVO);
            }
            else
            {
                forgeInfo.SetData(selectedDataVO);
            }
        }
    }

    /// <summary>
    /// Pass the same tab handler that was given to the treasury SetData.
    /// </summary>
    public void Dispose(Action<int> onSelectedTreasuryTabHandler)
    {
        treasuryView.Dispose(onSelectedTreasuryTabHandler);
        forgeInfo.Dispose();
    }

    /// <summary>
    /// Refreshes only the forge card's requirement tab.
    /// </summary>
    public void UpdateRequire()
    {
        forgeInfo.UpdateRequireTab();
    }
}
