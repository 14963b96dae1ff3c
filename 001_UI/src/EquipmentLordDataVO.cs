/*
 * Builds the view model for one equipment entry, which is either an owned inventory item or a
 * config-only entry the player does not own, and exposes the derived state the handbook screens
 * need. The constructors resolve the item info, the current and next enhance-level properties, the
 * gem slot list and the refine (baptize) rows from config and inventory. Red points, forging
 * state, equip state and costs are read from managers on each access, so they follow the current
 * game state rather than a snapshot. The == operator matches entries by inventory identity or by
 * config id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备大全数据模型
/// </summary>
public class EquipmentLordDataVO {

    public BagType bagType;
    /// <summary>
    /// 数据库表格！Equipped字段并不存储 不能从这里取得穿戴的装备 dbmanager中extracommonprocess_optimize来处理穿戴替换等操作获情况
    /// </summary>
    public DB.InventoryItemData inventoryItemData;
    public ConfigEquipmentMainInfo equipmentInfo;
    public ItemStaticInfo itemInfo;
    /// <summary>
    /// 当前等级信息
    /// </summary>
    public ConfigEquipmentPropertyInfo levelPropertyInfo;
    public ConfigEquipmentPropertyInfo nextLevelPropertyInfo;
    public List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> gemDataVOList = new List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO>();
    /// <summary>
    /// Shared buffer returned by GetNeedResource. Every call clears and refills it, so callers must
    /// not hold the list across calls.
    /// </summary>
    private List<ResourceVO> _needResourceList = new List<ResourceVO>();
    //装备极品洗练数据
    public bool canBaptize;
    /// <summary>
    /// Null until SetBaptize first finds refine data, and stays null when refining is off or not
    /// configured.
    /// </summary>
    public List<EquipmentPolishPropertyRenderData> baptizePropertyList;

    /// <summary>
    /// 获取红点
    /// </summary>
    public bool RedPoint {
        get {
            // True when any of the three red points is set. Each one asks EquipmentLordManager
            // again on every read.
            return ForgeRedPoint || EquippedAndCanEnhanceRedPoint || BaptizeRedPoint;
        }
    }

    /// <summary>
    /// 打造红点
    /// </summary>
    public bool ForgeRedPoint {
        get {
            return EquipmentLordManager.Instance.ForgeRedPoint(equipmentInfo);
        }
    }

    /// <summary>
    /// 穿戴且可以强化红点
    /// </summary>
    public bool EquippedAndCanEnhanceRedPoint {
        get {
            return EquipmentLordManager.Instance.EquippedAndCanEnhanceRedPoint(equipmentInfo);
        }
    }

    /// <summary>
    /// 洗练红点
    /// </summary>
    public bool BaptizeRedPoint {
        get {
            return EquipmentLordManager.Instance.BaptizeRedPoint(equipmentInfo);
        }
    }

    /// <summary>
    /// 是否是祝福神铸
    /// </summary>
    public bool IsSmith {
        get {
            return equipmentInfo != null && equipmentInfo.smithBlessingID != 0;
        }
    }

    /// <summary>
    /// 可穿戴状态
    /// </summary>
    public HandleState CanHandleState {
        get {
            // A null item (config-only entry) gives none. For an owned item, being equipped gives
            // remove; otherwise the hero's slot for this type decides: 0 means empty and gives
            // equip, above 0 means occupied and gives replace, and a negative id falls through to
            // none.
            if (inventoryItemData != null) {
                if (inventoryItemData.isEquipped) {
                    return HandleState.remove;
                } else {
                    int slotEquipmentId = (int)PlayerData.inst.heroData.equipments.GetSlotEquipID(equipmentInfo.type);
                    if (slotEquipmentId == 0) {
                        return HandleState.equip;
                    } else if (slotEquipmentId > 0) {
                        return HandleState.replace;
                    }
                }
            }
            return HandleState.none;
        }
    }

    /// <summary>
    /// 可操作状态
    /// </summary>
    public enum HandleState {
        none,
        remove,
        equip,
        replace
    }

    public EquipmentLordDataVO(BagType bagType, DB.InventoryItemData inventoryItemData) {
        this.bagType = bagType;
        this.inventoryItemData = inventoryItemData;
        // Config info comes from the inventory item itself. Property rows are looked up at the
        // item's enhanced level and one above it; for example, enhanced 4 reads levels 4 and 5.
        equipmentInfo = inventoryItemData.equipment;
        itemInfo = ConfigManager.inst.DB_Items.GetItem(equipmentInfo.itemID);
        //levelPropertyInfo可以等于nextLevelPropertyInfo.配置表有保证
        levelPropertyInfo = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(equipmentInfo.internalId, inventoryItemData.enhanced);
        nextLevelPropertyInfo = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(equipmentInfo.internalId, inventoryItemData.enhanced + 1);
        SetGemDataVOList();
        SetBaptize();
    }

    public EquipmentLordDataVO(BagType bagType, ConfigEquipmentMainInfo equipmentInfo) {
        this.bagType = bagType;
        // Config-only entries have no inventory item and no next level, and their property row is
        // taken at enhance level 0.
        this.inventoryItemData = null;
        this.equipmentInfo = equipmentInfo;
        itemInfo = ConfigManager.inst.DB_Items.GetItem(equipmentInfo.itemID);
        //具有固定等级0
        levelPropertyInfo = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(equipmentInfo.internalId, 0);
        nextLevelPropertyInfo = null;
        SetGemDataVOList();
        SetBaptize();
    }

    public EquipmentLordDataVO() {
    }

    /// <summary>
    /// Slot indices are 1-based. Unowned entries list every slot with no gem. Owned entries list
    /// only slots whose required level has been reached: requirements 0, 5 and 10 with enhanced 5
    /// give slots 1 and 2, each with the gem inlaid there.
    /// </summary>
    private void SetGemDataVOList() {
        gemDataVOList.Clear();
        if (null != equipmentInfo) {
            var gemSlotConditionList = equipmentInfo.GemSlotConditions.ConditionList;
            for (var i = 0; i < gemSlotConditionList.Count; i++) {
                var condition = gemSlotConditionList[i];
                if (null == inventoryItemData) {
                    gemDataVOList.Add(new EquipmentGemSlotItemDataVO.GemSlotItemDataVO(i + 1, condition.gemType, null, null));
                } else {
                    if (condition.requiredLv <= inventoryItemData.enhanced) {
                        var gemData = inventoryItemData.inlaidGems.GetGemOnSlot(i + 1);
                        gemDataVOList.Add(new EquipmentGemSlotItemDataVO.GemSlotItemDataVO(i + 1, condition.gemType, gemData, inventoryItemData));
                    }
                }
            }
        }
    }
    //装备极品洗练数据
    private void SetBaptize() {
        // Refining is offered only when the is_equipment_refine switch is on and refine config
        // exists for this equipment id. The row list is reused across calls by clearing it.
        var baptizeSwitch = SwitchManager.Instance.GetSwitch("is_equipment_refine");
        var baptizeData = ConfigManager.inst.DB_EquipmentBaptize.GetDataByEquipmentID(equipmentInfo.internalId);
        canBaptize = (baptizeSwitch && null != baptizeData);
        if (canBaptize) {
            if (null == baptizePropertyList) {
                baptizePropertyList = new List<EquipmentPolishPropertyRenderData>();
            }
            baptizePropertyList.Clear();
            var baptizeGroupList = baptizeData.EquipmentGroupList;
            for (var i = 0; i < baptizeGroupList.Count; i++) {
                var level = 0;
                float benefitLimit = 0;
                // For each refine group, benefitLimit is the first benefit value at the group's
                // levelLimit, the cap shown for that row. It stays 0 when that level row is
                // missing.
                var groupData = ConfigManager.inst.DB_EquipmentBaptizeGroup.GetData(baptizeGroupList[i]);
                if (groupData != null) {
                    level = groupData.levelLimit;
                    var levelData = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(groupData.internalId, level);
                    if (levelData != null) {
                        var benePairs = levelData.benefits.GetBenefitsPairs(false);
                        benefitLimit = benePairs [0].value;
                    }

                    // A row's level is 0 when the item is unowned or has no refine levels yet.
                    // Otherwise the i-th stored level is used, but only when the stored count
                    // equals the group count: groups [A, B] with levels [3, 5] give A at 3 and B
                    // at 5. On a count mismatch, owned rows are not added.
                    if (null == inventoryItemData) {
                        AddPropertyData(groupData.internalId, 0, benefitLimit);
                    } else {
                        var currentLevelList = inventoryItemData.CurrentRefineLevelList;
                        if (currentLevelList.Count == 0) {
                            AddPropertyData(groupData.internalId, 0, benefitLimit);
                        } else if (currentLevelList.Count == baptizeGroupList.Count) {
                            var curLevel = currentLevelList[i];
                            AddPropertyData(groupData.internalId, curLevel, benefitLimit);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Adds one row from the first benefit pair at the given group level. Nothing is added when
    /// that level is missing from config.
    /// </summary>
    private void AddPropertyData(long groupId, int level, float benefitLimit) {
        var levelData = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(groupId, level);
        if (levelData != null) {
            var bene = levelData.benefits.GetBenefitsPairs(false)[0].propertyDefinition;
            var value = levelData.benefits.GetBenefitsPairs(false)[0].value;
            var vo = new EquipmentPolishPropertyRenderData();
            vo.benefitInfo = bene;
            vo.benefitValue = value;
            vo.benefitLimit = benefitLimit;
            baptizePropertyList.Add(vo);
        }
    }

    /// <summary>
    /// 是否有隙位匹配的宝石
    /// </summary>
    public int GetGemSlotIndex(long gemID) {
        // Returns the 1-based slot index of the first listed slot holding a gem with this ID, or
        // -1. Slots left out of the list because of their level requirement are never matched.
        var result = -1;
        var gemVOCount = gemDataVOList.Count;
        for (var i = 0; i < gemVOCount; i++) {
            var gemData = gemDataVOList[i].gemData;
            if (null != gemData && gemData.ID == gemID) {
                result = gemDataVOList[i].slotIndex;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 是否满级
    /// </summary>
    public bool IsEnhancedToMax(ref int maxLevel) {
        // Unowned entries count as level 0. maxLevel is written back through ref even when the
        // result is false.
        var curLevel = inventoryItemData == null ? 0 : inventoryItemData.enhanced;
        maxLevel = ConfigManager.inst.GetEquipmentProperty(bagType).GetMaxEnhanceLevel(equipmentInfo.internalId);
        return curLevel >= maxLevel;
    }

    /// <summary>
    /// 获取需求资源
    /// </summary>
    /// <returns>The need resource.</returns>
    /// <param name="propertyInfo">Property info.</param>
    public List<ResourceVO> GetNeedResource(ConfigEquipmentPropertyInfo propertyInfo) {
        _needResourceList.Clear();
        ResourceVO resourceVO;

        if (propertyInfo.steelValue > 0) {
            // Steel cost goes through benefit calculation and is rounded up, so 10.2 becomes 11.
            // Scrolls and items use their raw amounts, and resources with zero amounts are left
            // out.
            var steelValue = Mathf.CeilToInt(ConfigManager.inst.DB_BenefitCalc.GetFinalData(propertyInfo.steelValue, "calc_crafting_steel_cost"));
            resourceVO = new ResourceVO(ResourceType.Steel, -1, steelValue);
            _needResourceList.Add(resourceVO);
        }
        if (propertyInfo.scrollValue > 0) {
            resourceVO = new ResourceVO(ResourceType.Scroll, propertyInfo.scrollID, propertyInfo.scrollValue);
            _needResourceList.Add(resourceVO);
        }
        if (null != propertyInfo.Materials) {
            var materialList = propertyInfo.Materials.GetMaterials();
            for (var i = 0; i < materialList.Count; i++) {
                resourceVO = new ResourceVO(ResourceType.Item, materialList[i].internalID, materialList[i].amount);
                _needResourceList.Add(resourceVO);
            }
        }
        return _needResourceList;
    }
    /// <summary>
    /// 打造时间
    /// </summary>
    /// <value>The forge time.</value>
    public float ForgeTime {
        get {
            // Scaled by the crafting-time benefit calculation from the current-level row.
            return ConfigManager.inst.DB_BenefitCalc.GetFinalData(levelPropertyInfo.forgeDuration, "calc_crafting_time");
        }
    }

    /// <summary>
    /// 是否正在打造
    /// </summary>
    public bool IsForging {
        get {
            // Only config-only entries can report forging. The single forge job for this bag type
            // is found, its item_property_id is parsed from the job's Hashtable data, and the
            // result is compared with this equipment's config id. Owned items always read false.
            if (null == inventoryItemData) {
                var job = JobManager.Instance.GetSingleJobByClass(GetJobEvent(bagType));
                if (null != job) {
                    long itemID = 0;
                    DB.DatabaseTools.UpdateData((job.Data as System.Collections.Hashtable)["item_property_id"].ToString(), ref itemID);
                    return itemID == equipmentInfo.internalId;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// 是否有祝福套套
    /// </summary>
    public bool HaveSuit {
        get {
            return equipmentInfo != null && (equipmentInfo.suitGroup != 0 || equipmentInfo.smithBlessingID != 0);
        }
    }

    private JobEvent GetJobEvent(BagType bagType) {
        // The Hero bag maps to the forge job and the DragonKnight bag to the DK forge job. Any
        // other bag gives JOB_UNKNOWN.
        if(bagType == BagType.Hero) {
            return JobEvent.JOB_FORGE;
        } else if(bagType == BagType.DragonKnight) {
            return JobEvent.JOB_DK_FORGE;
        }
        return JobEvent.JOB_UNKNOWN;
    }

    public double GetCostGold() {
        // Uses the current-level row and refills the shared resource list. Only resources whose
        // state allows buying with gold add their costGold, and the gold cost of the forge time is
        // added on top.
        var needResourceList = GetNeedResource(levelPropertyInfo);
        var count = needResourceList.Count;
        var costGold = 0.0;
        for (var i = 0; i < count; i++) {
            var resource = needResourceList[i];
            if (resource.state == ResourceState.CanOnlyGold || resource.state == ResourceState.IAPAndGold) {
                costGold += resource.costGold;
            }
        }
        var timeCostGold = RequireResourceManager.Instance.GetTimeCostGold(ForgeTime, GetJobEvent());

        return costGold + timeCostGold;
    }

    private JobEvent GetJobEvent() {
        if (bagType == BagType.Hero) {
            return JobEvent.JOB_FORGE;
        } else if (bagType == BagType.DragonKnight) {
            return JobEvent.JOB_DK_FORGE;
        }
        return JobEvent.JOB_UNKNOWN;
    }
    /// <summary>
    /// The casts to object avoid recursing into this operator. Two owned entries match on inventory
    /// uid and item id, and two config-only entries match on config internalId. An owned entry and
    /// an unowned entry never match.
    /// </summary>
    public static bool operator ==(EquipmentLordDataVO x, EquipmentLordDataVO y) {
        /** 考虑其中有一个对象被释放掉的情况 */
        if (null == (object)x) {
            return null == (object)y;
        }
        if (null == (object)y) {
            return false;
        }
        if (x.inventoryItemData != null && y.inventoryItemData != null) {
            return x.inventoryItemData.uid == y.inventoryItemData.uid && x.inventoryItemData.itemId == y.inventoryItemData.itemId;
        } else if (x.inventoryItemData == null && y.inventoryItemData == null) {
            return x.equipmentInfo.internalId == y.equipmentInfo.internalId;
        }
        return false;
    }

    public static bool operator !=(EquipmentLordDataVO x, EquipmentLordDataVO y) {
        return !(x == y);
    }
}
