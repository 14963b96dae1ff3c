/*
 * Builds a scrollable list of the items in one bag's inventory that are not on sale, keeps one
 * entry selected, shows its details and offers equip, remove or replace for it. Init rebuilds
 * everything from the inventory. It filters and sorts the item IDs, spawns one row per item from
 * the template, restores the previous selection by item ID or falls back to the first row, then
 * sets the buttons through ConfigBtns. Each action handler computes the benefit change before
 * calling the equipment manager and, on success, rebuilds through Init and shows a tip if anything
 * changed. Inventory removal and change events also trigger Init until Dispose unsubscribes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;

public class EquipmentContent : MonoBehaviour
{
    public GameObject template;
    public UIGrid grid;
    public UIScrollView scrollView;
    public EquipmentInfo info;
    public GameObject empty;
    public GameObject btns;
    public UIButton equipBtn;
    public UIButton removeBtn;
    public UIButton replaceBtn;

    /// <summary>
    /// Item ID of the selected entry, kept across rebuilds so Init can reselect the same item; a
    /// call to Init without an explicit ID leaves it as it was.
    /// </summary>
    private long currentSelectItemID;
    private EquipmentRender current;
    private List<EquipmentRender> contentList;
    private List<long> infos;
    private BagType bagType;

    /// <summary>
    /// The default of -1 keeps whatever item was selected before; any other value replaces the
    /// remembered selection.
    /// </summary>
    public void Init(BagType bagType, long currentSelectEquipmentID = -1)
    {
        current = null;
        this.bagType = bagType;

        // Old rows must go first because every call adds a fresh child per item to the grid.
        ClearGrid();

        if (currentSelectEquipmentID != -1)
        {
            currentSelectItemID = currentSelectEquipmentID;
        }

        infos = new List<long>();

        var itemList = DBManager.inst.GetInventory(bagType).GetMyItemList();
        
        // Items flagged as on sale are left out, so they never get a row and cannot be selected.
        for (int i = 0; i < itemList.Count; i ++)
        {
            if (!itemList[i].InSale)
            {
                infos.Add(itemList[i].itemId);
            }
        }

        Sort(infos);

        contentList = new List<EquipmentRender>();

        for (int i = 0; i < infos.Count; i++)
        {
            var go = NGUITools.AddChild(grid.gameObject, template);
            go.SetActive(true);

            var g = go.GetComponent<EquipmentRender>();
            g.OnSelectedHandler = OnSelectedHandler;
            contentList.Add(g);

            // The record is looked up again by item ID because infos holds only IDs after sorting.
            var inventoryItemData = DBManager.inst.GetInventory(this.bagType).GetMyItemByItemID(infos[i]);
            g.FeedData(new EquipmentComponentData(inventoryItemData.internalId, inventoryItemData.enhanced, this.bagType, inventoryItemData.itemId));

            if (inventoryItemData.itemId == currentSelectItemID)
            {
                current = g;
                current.Select = true;
            }
        }

        if (contentList.Count > 0)
        {
            // When the remembered item has no row (removed, put on sale, or never set), the first
            // row in sorted order is selected and its ID is remembered.
            if (current == null)
            {
                current = contentList[0];
                current.Select = true;
                currentSelectItemID = current.componentData.itemId;
            }
            
            info.gameObject.SetActive(true);
            info.Init(current.componentData.bagType, current.componentData.equipmentInfo.internalId, current.componentData.itemId);
            btns.SetActive(true);
        }
        else
        {
            info.gameObject.SetActive(false);
            btns.SetActive(false);
        }

        grid.repositionNow = true;
        // The empty placeholder shows only when no eligible item exists, matching the hidden info
        // panel and buttons above.
        empty.SetActive(contentList.Count == 0);

        if (current != null)
        {
            ConfigBtns();
        }

        // Clearing before adding keeps repeated Init calls, one per inventory event, from stacking
        // duplicate click handlers.
        removeBtn.onClick.Clear();
        removeBtn.onClick.Add(new EventDelegate(OnRemoveBtnClick));

        equipBtn.onClick.Clear();
        equipBtn.onClick.Add(new EventDelegate(OnEquipBtnClick));

        replaceBtn.onClick.Clear();
        replaceBtn.onClick.Add(new EventDelegate(OnReplaceBtnClick));

        // Removing the handler before adding it keeps one subscription per event for this bag
        // however often Init runs.
        DBManager.inst.GetInventory(bagType).onDataRemoved -= OnInventoryChanged;
        DBManager.inst.GetInventory(bagType).onDataRemoved += OnInventoryChanged;

        DBManager.inst.GetInventory(bagType).onDataChanged -= OnInventoryChanged;
        DBManager.inst.GetInventory(bagType).onDataChanged += OnInventoryChanged;
    }

    /// <summary>
    /// Both inventory events share this handler; their arguments are ignored and the whole list is
    /// rebuilt, and the selection survives through currentSelectItemID.
    /// </summary>
    void OnInventoryChanged(long uid, long itemId)
    {
        Init(bagType);
    }

    /// <summary>
    /// Unsubscribes the events of the current bagType and releases the info panel; after this,
    /// inventory changes no longer rebuild the list.
    /// </summary>
    public void Dispose()
    {
        DBManager.inst.GetInventory(bagType).onDataRemoved -= OnInventoryChanged;
        DBManager.inst.GetInventory(bagType).onDataChanged -= OnInventoryChanged;

        info.Dispose();
    }

    /// <summary>
    /// Reads current, so it relies on at least one row existing and being selected.
    /// </summary>
    public void OnDecomposeBtnClick()
    {
        UIManager.inst.OpenPopup("Equipment/EquipmentDecomposePopup", new EquipmentDecomposePopup.Parameter{ bagType = bagType, equipmentMainInfo = current.componentData.equipmentInfo, itemID = current.componentData.itemId});
    }

    public void OnRemoveBtnClick()
    {
        List<Benefits.BenefitValuePair> allAddedBenifit,allRemovedBenefit;
        ConfigEquipmentSuitEnhanceInfo addEquipmentSuitEnhance;
        ConfigEquipmentSuitEnhanceInfo delEquipmentSuitEnhance;
        var stackable = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(current.componentData.itemId);

        // The selected item is passed as the old piece and null as the new one, which yields the
        // benefits lost by unequipping; the values are taken before the call, so they describe the
        // state before the change.
        Utils.GetEquipmentBenefitChangedInfo(bagType, null, stackable, out allRemovedBenefit, out allAddedBenifit, out addEquipmentSuitEnhance, out delEquipmentSuitEnhance);

        EquipmentManager.Instance.UnEquip(bagType, stackable.itemId, (bool arg1, object arg2) =>
        {
            if (arg1)
            {
                // On success the list is rebuilt first so the buttons reflect the new equipped
                // state; the tip shows only if some benefit or suit bonus changed.
                Init(bagType);
                if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
                {
                    UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
                }
            }
        });
    }

    public void OnEquipBtnClick()
    {
        List<Benefits.BenefitValuePair> allAddedBenifit, allRemovedBenefit;
        ConfigEquipmentSuitEnhanceInfo addEquipmentSuitEnhance;
        ConfigEquipmentSuitEnhanceInfo delEquipmentSuitEnhance;
        var stackable = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(current.componentData.itemId);
        // Mirror of remove: the selected item is the new piece and nothing is taken off.
        Utils.GetEquipmentBenefitChangedInfo(bagType, stackable, null, out allRemovedBenefit, out allAddedBenifit, out addEquipmentSuitEnhance, out delEquipmentSuitEnhance);
        EquipmentManager.Instance.Equip(bagType, stackable.itemId, (bool arg1, object arg2) =>
        {
            if (arg1)
            {
                Init(bagType);
                if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
                {
                    UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
                }
            }
        });
    }

    public void OnReplaceBtnClick()
    {
        List<Benefits.BenefitValuePair> allAddedBenifit, allRemovedBenefit;
        ConfigEquipmentSuitEnhanceInfo addEquipmentSuitEnhance;
        ConfigEquipmentSuitEnhanceInfo delEquipmentSuitEnhance;

        // The item now in the same slot type supplies both the old piece for the benefit diff and
        // the ID the manager swaps out.
        var currentEquipID = GetEquippedItemID(bagType, current.componentData.equipmentInfo.type);
        var stackable = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(current.componentData.itemId);
        var oldbenifit = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(currentEquipID);

        Utils.GetEquipmentBenefitChangedInfo(bagType, stackable, oldbenifit, out allRemovedBenefit, out allAddedBenifit, out addEquipmentSuitEnhance, out delEquipmentSuitEnhance);

        EquipmentManager.Instance.ReplaceEquipment(bagType, currentEquipID, stackable.itemId, (bool ret, object data) => {
            if (ret)
            {
                Init(bagType);
                if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
                {
                    UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
                }
            }
        });
    }

    /// <summary>
    /// 获取装备类型对应的已装备的装备id
    /// </summary>
    /// <param name="bagType">英雄/龙骑士</param>
    /// <param name="equipType">装备类型</param>
    /// <returns>已装备的装备ID, 如果未装备该类型的装备则返回0</returns>
    private int GetEquippedItemID(BagType bagType, int equipType) {
        // For the dragon knight, missing knight data also yields 0, the same as an empty slot.
        if (bagType == BagType.DragonKnight) {
            return PlayerData.inst.dragonKnightData == null ? 0 : (int)PlayerData.inst.dragonKnightData.equipments.GetSlotEquipID(equipType);
        } else if (bagType == BagType.Hero) {
            return (int)PlayerData.inst.heroData.equipments.GetSlotEquipID(equipType);
        }
        return 0;
    }

    /// <summary>
    /// Reacts only when a different item is clicked; clicking the selected row, or any click while
    /// nothing is selected, changes nothing.
    /// </summary>
    private void OnSelectedHandler(EquipmentRender select)
    {
        if (current != null && current.componentData.itemId != select.componentData.itemId)
        {
            currentSelectItemID = select.componentData.itemId;
            current.Select = false;
            current = select;
            current.Select = true;
            info.Init(current.componentData.bagType, current.componentData.equipmentInfo.internalId, current.componentData.itemId);
            ConfigBtns();
        }
    }

    /// <summary>
    /// Remove shows for a worn item; otherwise equip shows when its slot is empty (ID 0), and
    /// replace shows when the slot holds an ID above 0.
    /// </summary>
    void ConfigBtns()
    {
        // This local current is the inventory record and shadows the field; this.current is the
        // row.
        var current = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(this.current.componentData.itemId);
        removeBtn.gameObject.SetActive(current.isEquipped);
        equipBtn.gameObject.SetActive(GetEquippedItemID(bagType, this.current.componentData.equipmentInfo.type) == 0 &&
                                    !current.isEquipped);
        replaceBtn.gameObject.SetActive(
                                        GetEquippedItemID(bagType, this.current.componentData.equipmentInfo.type) > 0 &&
                                        !current.isEquipped);

        // Only hero gear has a level gate. Equip and replace are disabled while heroLevelMin
        // exceeds the hero level: a minimum of 30 at level 25 disables both. Dragon knight buttons
        // are always enabled.
        if (bagType == BagType.Hero)
        {
            equipBtn.isEnabled = this.current.componentData.equipmentInfo.heroLevelMin <= PlayerData.inst.heroData.level;
            replaceBtn.isEnabled = this.current.componentData.equipmentInfo.heroLevelMin <= PlayerData.inst.heroData.level;
        }
        else
        {
            equipBtn.isEnabled = true;
            replaceBtn.isEnabled = true;
        }
    }

    void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }

    /// <summary>
    /// Orders by type ascending, then quality descending, then heroLevelMin descending, then
    /// tendency ascending. For example, two items of one type with quality 3 and 5 put the quality
    /// 5 item first.
    /// </summary>
    void Sort(List<long> list)
    {
        list.Sort((x , y) =>
        {
            var inventoryItemX = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(x);
            var inventoryItemY = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(y);
            var equipConfigX = ConfigManager.inst.GetEquipmentMain(bagType).GetData(inventoryItemX.internalId);
            var equipConfigY = ConfigManager.inst.GetEquipmentMain(bagType).GetData(inventoryItemY.internalId);

            if (equipConfigX.type == equipConfigY.type)
            {
                if (equipConfigX.quality == equipConfigY.quality)
                {
                    if (equipConfigX.heroLevelMin == equipConfigY.heroLevelMin)
                    {
                        return equipConfigX.tendency.CompareTo(equipConfigY.tendency);
                    }
                    return equipConfigY.heroLevelMin.CompareTo(equipConfigX.heroLevelMin);
                }
                return equipConfigY.quality.CompareTo(equipConfigX.quality);
            }
            return equipConfigX.type.CompareTo(equipConfigY.type);
        });
    }
}
