/*
 * Holds the display data for one piece of equipment and its gem slots, and lets each slot decide
 * whether a hint should be shown for it. Each slot query fetches a candidate list and looks up gem
 * configs through ConfigManager.inst.DB_EquipmentGem. It returns true on the first candidate of
 * the slot's gem type that passes its checks, and false when none does or the list is empty. Score
 * comparisons are strictly greater, so an equal benefitScore never counts as better.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
public class EquipmentGemSlotItemDataVO {
  public ConfigEquipmentMainInfo equipmentInfo;
  public bool isEquiped;
  public long enhanceLevel;
  public ItemStaticInfo itemInfo;
  /// <summary>
  /// One entry per gem slot; GemRepositoryEquipment hides any slot widget past this list's count.
  /// </summary>
  public List<GemSlotItemDataVO> slotItemDataVOList;

  /// <summary>
  /// Its identifier uid and itemId are what selection matching in the repository views compares
  /// against.
  /// </summary>
  public InventoryItemData inventoryItemData;
  public class GemSlotItemDataVO {
    public int slotIndex;
    public GemConstant.GemType gemType;
    /// <summary>
    /// Null for an empty slot; the score, handbook and level queries all read gemData.ConfigId, so
    /// the slot view calls them only when this is set.
    /// </summary>
    public GemData gemData;
	public InventoryItemData inventoryItemData;
	
	public GemSlotItemDataVO(int slotIndex, GemConstant.GemType gemType, GemData gemData, InventoryItemData inventoryItemData) {
      this.slotIndex = slotIndex;
      this.gemType = gemType;
      this.gemData = gemData;
	  this.inventoryItemData = inventoryItemData;
    }
    /// <summary>
    /// Scores are ignored here: any uninlaid lord-slot gem of the same type is enough, so one spare
    /// gem of this type makes the empty slot show its plus mark.
    /// </summary>
    public bool HaveCanInlaidGem() {
      List<GemData> allGemDataList = DBManager.inst.DB_Gems.GetGemsBySlotType(GemConstant.SlotType.lord);

      for (int i = 0; i < allGemDataList.Count; i++) {
        GemData curGemData = allGemDataList[i];
        if (curGemData.GemType == gemType && !curGemData.Inlaid)
          return true;
      }
      return false;
    }
    /// <summary>
    /// Only uninlaid lord-slot gems of the same type are compared; if either config lookup returns
    /// null, that candidate is skipped rather than counted.
    /// </summary>
    public bool HaveBenefitScoreBetter() {
      ConfigEquipmentGemInfo curGemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(gemData.ConfigId);
      List<GemData> allGemDataList = DBManager.inst.DB_Gems.GetGemsBySlotType(GemConstant.SlotType.lord);

      for (int i = 0; i < allGemDataList.Count; i++) {
        GemData curGemData = allGemDataList[i];
        if (curGemData.GemType == gemType && !curGemData.Inlaid) {
          ConfigEquipmentGemInfo gemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(curGemData.ConfigId);
          if (curGemInfo != null && gemInfo != null && gemInfo.benefitScore > curGemInfo.benefitScore) {
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Looks for a handbook entry of this slot type that is learnable, not yet learned, activatable
    /// and higher scoring than the current gem; with no handbook info for the current gem the
    /// answer is false.
    /// </summary>
    public bool HaveBetterHandBookCanLearn() {
      AvalonArtifactManager artifactManager = AvalonArtifactManager.GetInstance(AvalonType.Gem);
      IHandbookInfo gemInfo = artifactManager.GetInfo(gemData.ConfigId);
      List<IHandbookInfo> handBookInfoList = artifactManager.GetInfoListBySlotType((int)gemType);
      if (gemInfo != null) {
        ConfigEquipmentGemInfo currentGemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(gemInfo.InternalID);
        for (int i = 0; i < handBookInfoList.Count; i++) {
          IHandbookInfo curGemInfo = handBookInfoList[i];
          ConfigEquipmentGemInfo curConfigGemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(curGemInfo.InternalID);
          if (curGemInfo.CanLearn && !artifactManager.CheckLearned(curGemInfo.ItemID) && artifactManager.CanActivate(curGemInfo.InternalID) && curConfigGemInfo.benefitScore > currentGemInfo.benefitScore)
            return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Same scan as HaveBetterHandBookCanLearn, but for entries already learned that can be
    /// crafted.
    /// </summary>
    public bool HaveBetterhandbookCanCraft() {
      AvalonArtifactManager artifactManager = AvalonArtifactManager.GetInstance(AvalonType.Gem);
      ConfigEquipmentGemInfo currentGemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(gemData.ConfigId);
      List<IHandbookInfo> handBookInfoList = artifactManager.GetInfoListBySlotType((int)gemType);
      for (int i = 0; i < handBookInfoList.Count; i++) {
        IHandbookInfo curGemInfo = handBookInfoList[i];
        ConfigEquipmentGemInfo curConfigGemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(curGemInfo.InternalID);
        if (curGemInfo.CanLearn && artifactManager.CheckLearned(curGemInfo.ItemID) && artifactManager.CanCraft(curGemInfo.InternalID) && curConfigGemInfo.benefitScore > currentGemInfo.benefitScore)
          return true;
      }
      return false;
    }
    /// <summary>
    /// Returns true as soon as the slotted gem itself can be upgraded; otherwise it compares the
    /// next-level score of each listed gem of this type, skipping entries with no next level.
    /// </summary>
    public bool CanLevelUpOrLeveUpBenefitScoreBetter() {
      AvalonArtifactManager artifactManager = AvalonArtifactManager.GetInstance(AvalonType.Gem);
      //Update Level
      if (artifactManager.CanUpgrade(gemData.ConfigId, gemData)) {
        return true;
      }

      ConfigEquipmentGemInfo currentGemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(gemData.ConfigId);
      List<AvalonArtifactComponentData> dataList = artifactManager.GetGemSimpleDataListByType((int)gemType, this);
      for (int i = 0; i < dataList.Count; i++) {
        AvalonArtifactComponentData curData = dataList[i];
        IHandbookInfo nextLevelInfo = curData.ArtifactInfo.NextLevelInfo;
        if (nextLevelInfo != null) {
          ConfigEquipmentGemInfo curConfigGemInfo = ConfigManager.inst.DB_EquipmentGem.GetData(nextLevelInfo.InternalID);
          if (artifactManager.CanUpgrade(curData.ArtifactInfo.InternalID, curData.gemData) && curConfigGemInfo.benefitScore > currentGemInfo.benefitScore)
            return true;
        }
      }
      return false;
    }
  }
}
