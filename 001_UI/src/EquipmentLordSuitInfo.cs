/*
 * Fills an equipment info panel with either a smith-blessing benefit list or a suit (set) section,
 * chosen by the config entry handed to SetData. For a suit, it lists every piece of the set and
 * colours the pieces the player has equipped. It counts how many equipped items belong to the
 * group to mark which set effects are reached, and derives a resonance tier from the lowest
 * enhancement level among the equipped items. Equipped items are read fresh from the player's
 * inventory on each call. Pooled label and benefit-row lists are reused across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;
using I2.Loc;

public class EquipmentLordSuitInfo : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel smithSubTitleLabel;
    public UILabel subTitleLabel;

    //信息框-套装组
    public UIGrid nameGrid;
    /// <summary>
    /// Supplies the labels for the suit piece names; the list it fills is reused on every refresh.
    /// </summary>
    public PrefabPool namePrefabPool;

    /// <summary>
    /// Text colour for suit pieces that are currently equipped; equipmentOffColor is used for the
    /// rest.
    /// </summary>
    public Color equipmentOnColor;
    public Color equipmentOffColor;

    //信息框-套装-效果
    public UITable suitEnhancementTable;
    public UILabel currentLevelLabel;
    public UILabel nextLevelLabel;

    //信息框-效果
    public UITable benefitTable;
    /// <summary>
    /// Shared by both modes: smith blessing rows and suit effect rows reuse the same
    /// _benefitItemList.
    /// </summary>
    public PrefabPool benefitPrefabPool;

    public UITable table;
    
    private List<UILabel> _suitNameLabelList;
    private List<EquipmentSuitBenefitItem> _benefitItemList;

    /// <summary>
    /// Hides the whole panel when there is no config entry or when both suitGroup and
    /// smithBlessingID are 0. If both are set, the smith blessing wins and the suit section is not
    /// built.
    /// </summary>
    public void SetData(ConfigEquipmentMainInfo equipmentMainInfo, BagType bagType, InventoryItemData inventoryItemData)
    {
        bool active = equipmentMainInfo != null && (equipmentMainInfo.suitGroup != 0 || equipmentMainInfo.smithBlessingID != 0);
        NGUITools.SetActive(gameObject, active);
        if (active)
        {
            if (equipmentMainInfo.smithBlessingID != 0) UpdateSmithSuit(equipmentMainInfo.smithBlessingID);
            else UpdateCommonSuit(equipmentMainInfo.suitGroup, bagType, inventoryItemData);
            // Runs after the chosen branch has filled its children so the outer table lays out
            // their final sizes.
            table.Reposition();
        }
    }

    /// <summary>
    /// Smith mode hides the suit name grid and the resonance table and shows only the blessing
    /// benefits, each with a zero requirement and zero count.
    /// </summary>
    void UpdateSmithSuit(long smithBlessingID)
    {
        titleLabel.text = Utils.XLAT("forge_smith_blessings_subtitle");
        NGUITools.SetActive(smithSubTitleLabel.gameObject, true);
        smithSubTitleLabel.text = Utils.XLAT("forge_smith_benefits_use_description");
        subTitleLabel.text = Utils.XLAT("id_uppercase_benefits");
        NGUITools.SetActive(nameGrid.gameObject, false);

        var data = ConfigManager.inst.DB_smithBlessingBenefit.GetData(smithBlessingID);
        if (data != null)
        {
            var pairs = data.benefits.GetBenefitsPairs();
            var count = pairs.Count;
            // The pool is expected to leave at least count items in the list, since the loop below
            // indexes up to count.
            benefitPrefabPool.GetSpawnCount(count, ref _benefitItemList);
            for (var i = 0; i < count; i++)
            {
                _benefitItemList[i].SetData(pairs[i], true, 0, 0);
            }
        }
        benefitTable.Reposition();

        NGUITools.SetActive(suitEnhancementTable.gameObject, false);
    }

    /// <summary>
    /// Suit mode builds three parts in order: the piece-name grid, the effect rows (which also
    /// report whether any effect is reached), and then the resonance lines, which need that result.
    /// </summary>
    void UpdateCommonSuit(long equipmentSuitGroupId, BagType bagType, InventoryItemData inventoryItemData)
    {
        titleLabel.text = Utils.XLAT("forge_enhance_resonance_set_subtitle");
        NGUITools.SetActive(smithSubTitleLabel.gameObject, false);
        var suitGroupData = ConfigManager.inst.DB_EquipmentSuitGroup.GetData(equipmentSuitGroupId);
        subTitleLabel.text = suitGroupData.LocalName;

        NGUITools.SetActive(nameGrid.gameObject, true);
        var allSuitEquipments = ConfigManager.inst.GetEquipmentMain(bagType).GetAllInEquipmentSuit(equipmentSuitGroupId);
        var count = allSuitEquipments.Count;
        namePrefabPool.GetSpawnCount(count, ref _suitNameLabelList);
        for (var i = 0; i < count; i++)
        {
            var suit = allSuitEquipments[i];
            // Compared by config id, so any equipped item with the same id counts, regardless of
            // which copy the caller passed in.
            bool isSuitEquipped = IsEquipmentEquiped(bagType, suit.internalId);
            _suitNameLabelList[i].text = suit.LocName;
            _suitNameLabelList[i].color = isSuitEquipped ? equipmentOnColor : equipmentOffColor;
        }
        nameGrid.Reposition();

        bool haveSuitBenefit = UpdateBenefit(suitGroupData.internalId, bagType, inventoryItemData);
        UpdateEquipmentSuitEnhancementInfo(bagType, inventoryItemData, haveSuitBenefit);
    }

    /// <summary>
    /// Returns true if at least one effect with benefits has numberRequired at or below the
    /// equipped count. For example, with 3 pieces equipped and effects needing 2 and 4, the first
    /// one sets it true. Only the first benefit pair of each effect is shown, and the row also
    /// receives the required and current counts.
    /// </summary>
    private bool UpdateBenefit(long equipmentSuitGroupId, BagType bagType, InventoryItemData inventoryItemData)
    {
        var count = GetCurrentEquipmentCount(bagType, equipmentSuitGroupId, inventoryItemData);
        var suitGroupData = ConfigManager.inst.DB_EquipmentSuitMain.GetEquipmentSuitEffectMap(equipmentSuitGroupId);
        var haveSuitBenefit = false;
        if (suitGroupData != null)
        {             
            var length = suitGroupData.Count;
            benefitPrefabPool.GetSpawnCount(length, ref _benefitItemList);
            for (var i = 0; i < length; i++)
            {
                var item = suitGroupData[i];
                var pair = item.benefits.GetBenefitsPairs();
                // Effects whose benefit list is empty get no SetData call for their row.
                if (pair.Count > 0)
                {
                    if (count >= item.numberRequired)
                        haveSuitBenefit = true;                
                    _benefitItemList[i].SetData(pair[0], false, item.numberRequired, count);
                }
            }
        }
        benefitTable.Reposition();
        return haveSuitBenefit;

    }

    /// <summary>
    /// Resonance uses the lowest enhanced value among equipped items, but only when 6 or more are
    /// equipped and an item was passed; otherwise the level is 0. For example, levels 5, 8, 3, 9,
    /// 7, 6 give 3. The current and next tiers are then looked up for that level and shown as NGUI
    /// colour-tagged text.
    /// </summary>
    protected void UpdateEquipmentSuitEnhancementInfo(BagType bagType, InventoryItemData inventoryItemData, bool haveSuitBenefit)
    {
        NGUITools.SetActive(suitEnhancementTable.gameObject, true);
        // Starts at the maximum so the first Math.Min always takes the item's value.
        var enhancementLevel = Int64.MaxValue;
        var inventoryDataEquiped = GetAllInventoryDataEquiped(bagType, inventoryItemData);
        if (inventoryDataEquiped.Count < 6 || inventoryItemData == null)
        {
            enhancementLevel = 0;
        }
        else
        {
            for (var i = 0; i < inventoryDataEquiped.Count; i++)
            {
                enhancementLevel = Math.Min(inventoryDataEquiped[i].enhanced, enhancementLevel);
            }
        }
        var currentResonanceLevel = ConfigManager.inst.DB_EquipmentSuitEnhance.GetLessEqual(enhancementLevel, bagType);
        var nextResonanceLevel = ConfigManager.inst.DB_EquipmentSuitEnhance.GetGreater(enhancementLevel, bagType);
        // The [RRGGBB]...[-] pairs are NGUI colour tags; [-] restores the previous colour.
        var levelText = string.Format("[FD8900]{0}:[-]",ScriptLocalization.Get("forge_enhance_resonance_current_level", true));
        Dictionary<string, string> paramDic;
        if (currentResonanceLevel == null)
        {
            levelText += "[9B9B9B]-[-]";
        }
        else
        {
            paramDic = new Dictionary<string, string> { { "0", currentResonanceLevel.enhanceLevelReq.ToString() } };
            var effectText = ScriptLocalization.GetWithPara("forge_enhance_resonance_effect_description", paramDic, true);
            // The tier bonus is shown green only when a set effect is reached; otherwise it is
            // grey with a red note. enhanceValue is a fraction, so 0.05 is printed as +5%.
            if (haveSuitBenefit)
            {
                levelText += string.Format("[00ff00]{0} {1}+{2}%[-]", effectText, ScriptLocalization.Get("forge_enhance_resonance_benefit", true),currentResonanceLevel.enhanceValue * 100);
            }
            else
            {
                levelText += string.Format("[9B9B9B]{0} {1}+{2}%[-][ff0000]({3})[-]", effectText, ScriptLocalization.Get("forge_enhance_resonance_benefit", true), currentResonanceLevel.enhanceValue * 100, ScriptLocalization.Get("forge_enhance_resonance_boost_description", true));
            }
        }
        currentLevelLabel.text = levelText;

        var nextLevelText = string.Format("[FD8900]{0}:[-]", ScriptLocalization.Get("forge_enhance_resonance_next_level", true));
        // With no higher tier, only a dash follows the heading.
        if (nextResonanceLevel == null)
        {
            nextLevelText += "-";
        }
        else
        {
            paramDic = new Dictionary<string, string> { { "0", nextResonanceLevel.enhanceLevelReq.ToString() } };
            var effectText = ScriptLocalization.GetWithPara("forge_enhance_resonance_effect_description", paramDic, true);
            nextLevelText += string.Format("[9B9B9B]{0} {1}+{2}%[-]", effectText, ScriptLocalization.Get("forge_enhance_resonance_benefit", true), nextResonanceLevel.enhanceValue * 100);
         }
        nextLevelLabel.text = nextLevelText;
    }

    /// <summary>
    /// Scans the player's equipped items in the given bag on every call, so building the name list
    /// costs one scan per suit piece.
    /// </summary>
    protected bool IsEquipmentEquiped(BagType bagType, long equipmentId)
    {
        List<InventoryItemData> inventoryItemDataList = DBManager.inst.GetInventory(bagType).GetEquippedItemsByID(PlayerData.inst.uid);
        foreach (var inventoryItemData in inventoryItemDataList)
        {
            if (inventoryItemData != null && inventoryItemData.internalId == equipmentId) return true;
        }
        return false;
    }

    List<InventoryItemData> GetAllInventoryDataEquiped(BagType bagType, InventoryItemData inventoryItemData)
    {
        var itemDataEquiped = DBManager.inst.GetInventory(bagType).GetEquippedItemsByID(PlayerData.inst.uid);
        return itemDataEquiped;
    }

    /// <summary>
    /// Maps each equipped item to its equipment config and counts those whose suitGroup matches.
    /// Items with no config entry are logged as errors and not counted, and null entries are
    /// skipped.
    /// </summary>
    protected int GetCurrentEquipmentCount(BagType bagType, long equipmentSuitGroupId, InventoryItemData inventoryItemData)
    {
        var count = 0;
        var itemDataEquiped = GetAllInventoryDataEquiped(bagType, inventoryItemData);
        foreach (InventoryItemData itemData in itemDataEquiped)
        {
            if (itemData != null)
            {
                var equipment = ConfigManager.inst.GetEquipmentMain(bagType).GetData(itemData.internalId);
                if (equipment != null)
                {
                    if (equipment.suitGroup == equipmentSuitGroupId)
                    {
                        count++;
                    }
                }
                else
                {
                    D.Error(string.Format("can not find equipment info : {0}", itemData.internalId));
                }
            }
        }
        return count;
    }
}
