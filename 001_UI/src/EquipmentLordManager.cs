/*
 * Lazily created singleton that builds equipment list entries for the hero bag, computes red-dot
 * flags for forging, enhancing and better gear, and sends equip, unequip, replace and score
 * requests. GetAllEquipmentLordData refills one shared list on each call, so a list returned
 * earlier changes on the next call. The red-dot checks read handbook config, inventory and player
 * data, and compare item counts and expendScore values. HandleEquipRemoveReplaceState checks hero
 * level and then picks a request. Each request works out the benefit change before it is sent, and
 * shows that change in a tip once the server reports success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class EquipmentLordManager
{
    private static EquipmentLordManager _instance;

    /// <summary>
    /// Shared result list for GetAllEquipmentLordData. It is cleared and refilled on each call,
    /// including the call made inside EquipmentBubble.
    /// </summary>
    private List<EquipmentLordDataVO> _dataVOList;

    #region NewEquipment
    public static EquipmentLordManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EquipmentLordManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// When true, EquipmentBubble returns 0 without checking anything. Only its setter changes this
    /// field.
    /// </summary>
    private bool _isEquipmentBubble = false;

    /// <summary>
    /// Init and Dispose must be called in pairs, because each Init adds one more subscription to
    /// the event.
    /// </summary>
    public void Init()
    {
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
    }


    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
    }

    private void OnGameModeReady()
    {
    }

    /// <summary>
    /// Lists every hero-bag item that is not on sale. Equipped items come first, then higher
    /// priority, then higher enhance level. For example, two unequipped items with priority 3 and 5
    /// are ordered 5 then 3. List.Sort is unstable, so full ties may swap order between calls.
    /// </summary>
    public List<EquipmentLordDataVO> GetAllEquipmentLordData()
    {
        if (null == _dataVOList)
        {
            _dataVOList = new List<EquipmentLordDataVO>();
        }
        _dataVOList.Clear();
        List<InventoryItemData> heroItemList = DBManager.inst.GetInventory(BagType.Hero).GetMyItemList();
        for (int i = 0; i < heroItemList.Count; i++)
        {
            InventoryItemData inventoryItem = heroItemList[i];
            if (inventoryItem.InSale)
                continue;
            EquipmentLordDataVO dataVO = new EquipmentLordDataVO(BagType.Hero, heroItemList[i]);
            _dataVOList.Add(dataVO);
        }
        _dataVOList.Sort((x, y) =>
        {
            if (x.inventoryItemData.isEquipped && !y.inventoryItemData.isEquipped)
            {
                return -1;
            }
            else if (!x.inventoryItemData.isEquipped && y.inventoryItemData.isEquipped)
            {
                return 1;
            }
            else if (x.equipmentInfo.priority != y.equipmentInfo.priority)
            {
                // Negating CompareTo makes the order descending.
                return -x.equipmentInfo.priority.CompareTo(y.equipmentInfo.priority);
            }
            else
            {
                return -x.inventoryItemData.enhanced.CompareTo(y.inventoryItemData.enhanced);
            }
        });
        return _dataVOList;
    }

    /// <summary>
    /// Builds one entry per handbook record in the sort group, in handbook order. An entry uses the
    /// highest-enhanced copy in the bag if one exists, otherwise only the config. A new list is
    /// returned on each call.
    /// </summary>
    public List<EquipmentLordDataVO> GetEquipmentLordDataVO(BagType bagType, EquipmentGemHandbookSortInfo sortInfo)
    {
        List<EquipmentLordDataVO> result = new List<EquipmentLordDataVO>();
        List<EquipmentGemHandbookInfo> handbookInfoList = ConfigManager.inst.DB_GemHandbook.GetBySort(sortInfo.internalId);
        for (int j = handbookInfoList.Count, i = 0; i < j; i++)
        {
            EquipmentGemHandbookInfo handbookInfo = handbookInfoList[i];
            ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(handbookInfo.id);
            InventoryItemData inventoryItemData = DBManager.inst.GetInventory(bagType).GetMaxEnhanceLevel(equipmentInfo.internalId);
            EquipmentLordDataVO dataVO = null;
            if (inventoryItemData != null)
            {
                dataVO = new EquipmentLordDataVO(bagType, inventoryItemData);
            }
            else
            {
                dataVO = new EquipmentLordDataVO(bagType, equipmentInfo);
            }
            result.Add(dataVO);
        }
        return result;
    }

    /// <summary>
    /// Returns 1 when no forge job exists and some handbook equipment with tendency 0 or 2 can be
    /// forged. Returns 2 when some owned item with tendency 0 or 2 is equipped and can be enhanced.
    /// Otherwise, or while suppressed, it returns 0. While a forge job is running, the forge check
    /// is skipped but the enhance check still runs.
    /// </summary>
    public int EquipmentBubble
    {
        get
        {
            if (!_isEquipmentBubble)
            {
                var  jobHandle = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_FORGE);
                if (null == jobHandle)
                {
                    List<EquipmentGemHandbookSortInfo> sortInfoList = ConfigManager.inst.DB_GemHandbookSort.GetDatas(GemConstant.SlotType.equipment);
                    for (int m = sortInfoList.Count, j = 0; j < m; j++)
                    {
                        List<EquipmentGemHandbookInfo> handbookInfoList =
                            ConfigManager.inst.DB_GemHandbook.GetBySort(sortInfoList[j].internalId);
                        for (int l = handbookInfoList.Count, i = 0; i < l; i++)
                        {
                            EquipmentGemHandbookInfo handbookInfo = handbookInfoList[i];
                            ConfigEquipmentMainInfo equipmentInfo =
                                ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(handbookInfo.id);
                            if (equipmentInfo.tendency == 0 || equipmentInfo.tendency == 2)
                            {
                                if (ForgeRedPoint(equipmentInfo))
                                {
                                    return 1;
                                }
                            }
                        }
                    }
                }
            
                // This rebuilds the shared list that GetAllEquipmentLordData returns.
                List<EquipmentLordDataVO> dataVOList = GetAllEquipmentLordData();
                if (dataVOList.Exists(x => (x.equipmentInfo.tendency == 0 || x.equipmentInfo.tendency == 2) && x.EquippedAndCanEnhanceRedPoint))
                {
                    return 2;
                }
            }
            return 0;
        }
        set
        {
            // Writing 0 suppresses the bubble and any other value turns it back on. For example,
            // setting 0 makes later reads return 0, and setting 1 lets the checks run again.
            _isEquipmentBubble = (0 == value);
        }
    }

    /// <summary>
    /// True if any of the six hero slots has a red point. The checks stop at the first slot that
    /// does.
    /// </summary>
    public bool HudRedPoint
    {
        get
        {
            return GetRedPoint(HeroItemType.RING, BagType.Hero)
                || GetRedPoint(HeroItemType.ARMOR, BagType.Hero)
                   || GetRedPoint(HeroItemType.HELMET, BagType.Hero)
                   || GetRedPoint(HeroItemType.WEAPON, BagType.Hero)
                   || GetRedPoint(HeroItemType.GREAVES, BagType.Hero)
                   || GetRedPoint(HeroItemType.NECKLACE, BagType.Hero);
        }
    }

    /// <summary>
    /// For an empty slot (id 0), the result is true if any unequipped item of that type meets the
    /// hero's minimum level. For an occupied slot, an unequipped item must also be in the same
    /// tendency group and score higher than the worn item at each one's enhance level. For example,
    /// worn 100 against unequipped 120 in the same group gives true.
    /// </summary>
    public bool GetRedPoint(HeroItemType equipmentType, BagType bagType = BagType.Hero)
    {
        long equippedItemId = PlayerData.inst.heroData.equipments.GetSlotEquipID((int)equipmentType);
        if (equippedItemId == 0)
        {
            List<InventoryItemData> unEquips = DBManager.inst.GetInventory(bagType).GetMyItemUnEquipListByType((int)equipmentType);
            return unEquips.Exists(x => PlayerData.inst.heroData.level >= x.equipment.heroLevelMin);
        }
        else
        {
            InventoryItemData wearItem = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(equippedItemId);
            ConfigEquipmentPropertyInfo wearItemProperty = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(wearItem.internalId, wearItem.enhanced);
            List<InventoryItemData> unEquips = DBManager.inst.GetInventory(bagType).GetMyItemUnEquipListByType((int)equipmentType);
            for (int i = 0, size = unEquips.Count; i < size; i++)
            {
                ConfigEquipmentPropertyInfo unEquipProperty = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(unEquips[i].internalId, unEquips[i].enhanced);
                if (PlayerData.inst.heroData.level >= unEquips[i].equipment.heroLevelMin
                    && unEquipProperty.expendScore > wearItemProperty.expendScore
                    && IsSameGroupType(wearItem.equipment, unEquips[i].equipment))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Tendencies 1 and 3 form one group, and 0 and 2 form another. A null argument, or any other
    /// tendency, gives false even when both tendencies are equal. For example, 2 and 0 give true,
    /// while 4 and 4 give false.
    /// </summary>
    public bool IsSameGroupType(ConfigEquipmentMainInfo x, ConfigEquipmentMainInfo y)
    {
        if (null != x && null != y)
        {
            if (x.tendency == 1 || x.tendency == 3)
            {
                return (y.tendency == 1 || 3 == y.tendency);
            }
            else if (x.tendency == 0 || x.tendency == 2)
            {
                return (y.tendency == 0 || 2 == y.tendency);
            }
        }
        return false;
    }

    /// <summary>
    /// Either the normal item alone is enough, or both special items together are enough.
    /// </summary>
    public bool BatizeNeedResourceEnough(EquipmentBaptizeInfo baptizeInfo)
    {
        if (ItemBag.Instance.GetItemCount(baptizeInfo.normal_item_id_1) >= baptizeInfo.normal_item_value_1)
        {
            return true;
        }
        if (ItemBag.Instance.GetItemCount(baptizeInfo.special_item_id_1) >= baptizeInfo.special_item_value_1
            && ItemBag.Instance.GetItemCount(baptizeInfo.special_item_id_2) >= baptizeInfo.special_item_value_2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when the refine level list has the same length as the baptize group list and every
    /// level has reached its group's levelLimit. A group missing from config gives false. Two empty
    /// lists give true.
    /// </summary>
    public bool BatizeToMax(InventoryItemData inventoryItemData)
    {
        EquipmentBaptizeInfo baptizeInfo = ConfigManager.inst.DB_EquipmentBaptize.GetDataByEquipmentID(inventoryItemData.internalId);
        List<long> endgroups = baptizeInfo.EquipmentGroupList;
        List<int> curLevelList = inventoryItemData.CurrentRefineLevelList;
        if (endgroups.Count == curLevelList.Count)
        {
            for (int i = 0; i < endgroups.Count; i++)
            {
                EquipmentBaptizeGroupInfo data = ConfigManager.inst.DB_EquipmentBaptizeGroup.GetData(endgroups[i]);
                if (data == null || curLevelList[i] < data.levelLimit)
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// BaptizeRedPoint always returns false as shown, so the forge and enhance checks decide the
    /// result.
    /// </summary>
    public bool RedPoint(ConfigEquipmentMainInfo equipmentInfo)
    {
        return (ForgeRedPoint(equipmentInfo)
            || EquippedAndCanEnhanceRedPoint(equipmentInfo)
            || BaptizeRedPoint(equipmentInfo));
    }

    /// <summary>
    /// Applies only when no copy of this equipment is held. The level-0 forge cost must be
    /// affordable. Then the forged item's base score must beat the best held item of the same type
    /// and tendency group, or no such item may be held. For example, best held 80 against forged 90
    /// gives true.
    /// </summary>
    public bool ForgeRedPoint(ConfigEquipmentMainInfo equipmentInfo)
    {
        if (equipmentInfo == null)
        {
            return false;
        }
        InventoryItemData inventoryItemData = DBManager.inst.GetInventory(BagType.Hero).GetMaxEnhanceLevel(equipmentInfo.internalId);

        if (null == inventoryItemData)
        {
            // Enhance level 0 is the property row used for a freshly forged item.
            ConfigEquipmentPropertyInfo firstProggerty = ConfigManager.inst.GetEquipmentProperty(BagType.Hero).GetDataByEquipIDAndEnhanceLevel(equipmentInfo.internalId, 0);
            if (NeedResourceEnough(firstProggerty))
            {
                //锻造的时候需要选择更好的进行替换
                List<InventoryItemData> sameGroupAndQuality = DBManager.inst.GetInventory(BagType.Hero).GetMyItemListByType(equipmentInfo.type);
                ConfigEquipmentPropertyInfo bestProperty = null;
                InventoryItemData other = null;
                for (int i = 0, size = sameGroupAndQuality.Count; i < size; i++)
                {
                    ConfigEquipmentPropertyInfo otherProperty = ConfigManager.inst.GetEquipmentProperty(BagType.Hero).GetDataByEquipIDAndEnhanceLevel(sameGroupAndQuality[i].internalId, sameGroupAndQuality[i].enhanced);
                    if (null != otherProperty)
                    {
                        if (IsSameGroupType(equipmentInfo, sameGroupAndQuality[i].equipment))
                        {
                            if (null == bestProperty || otherProperty.expendScore > bestProperty.expendScore)
                            {
                                bestProperty = otherProperty;
                                other = sameGroupAndQuality[i];
                            }
                        }


                    }
                }
                // bestProperty stays null when no held item qualifies, so forging counts as an
                // upgrade.
                if (null == bestProperty || firstProggerty.expendScore > bestProperty.expendScore)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A null property gives false. A steel value of 0 or less gives true without checking
    /// materials. Otherwise the steel cost goes through the crafting benefit calculation and is
    /// rounded up, so a result of 99.2 needs 100 steel. Every material must then be in the bag in
    /// full.
    /// </summary>
    public bool NeedResourceEnough(ConfigEquipmentPropertyInfo propertyInfo)
    {
        if (propertyInfo == null)
        {
            return false;
        }
        bool flag = true;
        if (propertyInfo.steelValue > 0)
        {
            var newSteelVal = Mathf.CeilToInt(ConfigManager.inst.DB_BenefitCalc.GetFinalData((float)propertyInfo.steelValue, "calc_crafting_steel_cost"));
            if (PlayerData.inst.userData.currency.steel >= newSteelVal)
            {
                if (propertyInfo.Materials != null)
                {
                    List<Materials.MaterialElement> mats = propertyInfo.Materials.GetMaterials();
                    for (int i = 0; i < mats.Count; i++)
                    {
                        // The loop keeps going after a shortfall, but any one shortfall makes the
                        // result false.
                        if (ItemBag.Instance.GetItemCount(mats[i].internalID) < mats[i].amount)
                        {
                            flag = false;
                        }
                    }
                }
            }
            else
            {
                flag = false;
            }
        }
        return flag;
    }

    /// <summary>
    /// The highest-enhanced copy must be equipped, not yet at max enhance, and able to afford the
    /// next level. When no property row exists for the next level, NeedResourceEnough returns
    /// false.
    /// </summary>
    public bool EquippedAndCanEnhanceRedPoint(ConfigEquipmentMainInfo equipmentInfo)
    {
        InventoryItemData inventoryItemData = DBManager.inst.GetInventory(BagType.Hero).GetMaxEnhanceLevel(equipmentInfo.internalId);
        if (inventoryItemData != null)
        {
            ConfigEquipmentPropertyInfo propertyInfo = ConfigManager.inst.GetEquipmentProperty(BagType.Hero).GetDataByEquipIDAndEnhanceLevel(equipmentInfo.internalId, inventoryItemData.enhanced + 1);
            return inventoryItemData.isEquipped && !EquipmentManager.Instance.IsEnhancedToMax(BagType.Hero, inventoryItemData.itemId) && NeedResourceEnough(propertyInfo);
        }
        return false;
    }

    //装备精炼的小红点 需要单独判断
    public bool BaptizeRedPoint(ConfigEquipmentMainInfo equipmentInfo)
    {
        return false;
    }

    /// <summary>
    /// Flags per gather name. Names never set read as false.
    /// </summary>
    private Dictionary<string, bool> activeDic = new Dictionary<string, bool>();

    public bool GetActiveByGatherName(string gatherName)
    {
        if (activeDic.ContainsKey(gatherName))
        {
            return activeDic[gatherName];
        }
        return false;
    }

    public void SetActiveByGatherName(string gatherName, bool active)
    {
        if (activeDic.ContainsKey(gatherName))
        {
            activeDic[gatherName] = active;
        }
        else
        {
            activeDic.Add(gatherName, active);
        }
    }

    /// <summary>
    /// Returns the stage of the first equipment sort group whose handbook contains the id, or -1 if
    /// no group does.
    /// </summary>
    public long GetStepNumber(string equipmentId)
    {
        long number = -1;
        List<EquipmentGemHandbookSortInfo> sortInfoList = ConfigManager.inst.DB_GemHandbookSort.GetDatas(GemConstant.SlotType.equipment);
        for (int i = 0, count = sortInfoList.Count; i < count; i++)
        {
            List<EquipmentGemHandbookInfo> handbookinfo = ConfigManager.inst.DB_GemHandbook.GetBySort(sortInfoList[i].internalId);
            for (int j = handbookinfo.Count, k = 0; k < j; k++)
            {
                EquipmentGemHandbookInfo ele = handbookinfo[k];
                if (ele.id == equipmentId)
                {
                    return sortInfoList[i].stage;
                }
            }
        }
        return number;
    }

    /// <summary>
    /// Returns false only when an equip or replace is blocked by hero level, after showing a toast.
    /// Otherwise it returns true, even when the state matches no case. The server's result is
    /// handled later in the request callbacks.
    /// </summary>
    public bool HandleEquipRemoveReplaceState(EquipmentLordDataVO dataVO)
    {
        switch (dataVO.CanHandleState)
        {
            case EquipmentLordDataVO.HandleState.equip:
                if (dataVO.equipmentInfo.heroLevelMin > PlayerData.inst.heroData.level)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_lord_lv_require"), null, 3, false);
                    return false;
                }
                SendRequestEquip(dataVO);
                break;
            case EquipmentLordDataVO.HandleState.remove:
                SendRequestUnEquip(dataVO);
                break;
            case EquipmentLordDataVO.HandleState.replace:
                if (dataVO.equipmentInfo.heroLevelMin > PlayerData.inst.heroData.level)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_lord_lv_require"), null, 3, false);
                    return false;
                }
                SendRequestReplaceEquipment(dataVO);
                break;
        }
        return true;
    }

    /// <summary>
    /// The callback receives the total, battle and economy scores in that order. It is not called
    /// when the request fails.
    /// </summary>
    public void SendRequestBenefitScore(Action<long,long,long> callBack)
    {
        Hashtable param = new Hashtable();
        param["uid"] = PlayerData.inst.uid;
        RequestManager.inst.SendRequest("Player:loadInventoryScore", param, (bool ret, object data) => {
            if (ret)
            {
                var obj = data as Hashtable;
                var score = Utils.TryParseLong(obj, "score");
                var battleScore = Utils.TryParseLong(obj, "battle_score");
                var economyScore = Utils.TryParseLong(obj, "economy_score");
                callBack(score, battleScore, economyScore);

            }
        }, true);
    }

    private void SendRequestEquip(EquipmentLordDataVO dataVO)
    {
        // The benefit change is computed before the request, from the state before the item is
        // worn. Null means no item is being removed.
        Utils.GetEquipmentBenefitChangedInfo(dataVO.bagType, dataVO.inventoryItemData, null, out var allRemovedBenefit, out var allAddedBenifit, out var addEquipmentSuitEnhance, out var delEquipmentSuitEnhance);
        EquipmentManager.Instance.Equip(dataVO.bagType, dataVO.inventoryItemData.itemId, (ret, data) =>
        {
            if (ret)
            {
                var eqquipMentMainInfo = dataVO.equipmentInfo;
                var containSmithBlessing = eqquipMentMainInfo.smithBlessingID != 0;
                if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
                {
                    // Items with a smith blessing skip the suit benefit tip.
                    if (!containSmithBlessing)
                    {
                        UI.UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
                    }
                }
                if (EquipmentManager.Instance.CanActivateSmithEffect() == true && dataVO.bagType == BagType.Hero)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_smith_blessing_activate_success"), null, 3, false);

                }
            }
        });
    }

    private void SendRequestUnEquip(EquipmentLordDataVO dataVO)
    {
        // The item goes in the removed position, with null for the added one.
        Utils.GetEquipmentBenefitChangedInfo(dataVO.bagType, null, dataVO.inventoryItemData, out var allRemovedBenefit, out var allAddedBenifit, out var addEquipmentSuitEnhance, out var delEquipmentSuitEnhance);
        EquipmentManager.Instance.UnEquip(dataVO.bagType, dataVO.inventoryItemData.itemId, (ret, data) =>
        {
            if (ret)
            {
                if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
                {
                    UI.UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
                }
            }
        });
    }

    /// <summary>
    /// For bags other than the hero bag, equippedItemId stays 0, and 0 is passed both to the lookup
    /// and to ReplaceEquipment.
    /// </summary>
    private void SendRequestReplaceEquipment(EquipmentLordDataVO dataVO)
    {
        long equippedItemId = 0;
        if (dataVO.bagType == BagType.Hero)
        {
            // replace 的时候退下去物品的 类型可以不用查找 ，服务器会换 但是显示要找一个替响应？ 不然称号显示对不上
            equippedItemId = PlayerData.inst.heroData.equipments.GetSlotEquipID((int)dataVO.equipmentInfo.type);
        }
        InventoryItemData removeItem = DBManager.inst.GetInventory(dataVO.bagType).GetByItemID(PlayerData.inst.uid, equippedItemId);
        // Both the incoming item and the outgoing item go into the benefit diff, so the tip shows
        // the net change.
        Utils.GetEquipmentBenefitChangedInfo(dataVO.bagType, dataVO.inventoryItemData, removeItem, out var allRemovedBenefit, out var allAddedBenifit, out var addEquipmentSuitEnhance, out var delEquipmentSuitEnhance);
        EquipmentManager.Instance.ReplaceEquipment(dataVO.bagType, equippedItemId, dataVO.inventoryItemData.itemId, (ret, data) =>
        {
            if (ret)
            {
                var eqquipMentMainInfo = dataVO.equipmentInfo;
                if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
                {
                    UI.UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
                }
                if (EquipmentManager.Instance.CanActivateSmithEffect() == true && dataVO.bagType == BagType.Hero)
                {
                    UIManager.inst.toast.Show(Utils.XLAT("toast_smith_blessing_activate_success"), null, 3, false);

                }
            }
        });
    }
    #endregion



}
