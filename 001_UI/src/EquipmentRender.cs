/*
 * Shows one equipment tile in a list and decides whether its red dot is lit. Init loads the icon
 * and quality background, marks equipped and frozen state from the player's inventory, and for an
 * equipped item not yet at max enhance builds the cost of the next enhance level: steel adjusted
 * by the benefit calculation, plus the scroll and materials keyed by shop id. The dot lights only
 * when no resource or item is lacking and enough scrolls are held. Dispose releases the two
 * textures, and a click goes to OnSelectedHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB;

public class EquipmentRender : EquipmentComponent
{

    public Action<EquipmentRender> OnSelectedHandler;

    public GameObject equiped;
    public UILabel freezeTime;
    public GameObject redDot;
    /// <summary>
    /// Cleared at the start of each Init and replaced by the lack results of the latest check; the
    /// capacities are only initial sizes.
    /// </summary>
    private Dictionary<string, long> lackitem = new Dictionary<string, long>(1);
    private Dictionary<string, long> lackRes = new Dictionary<string, long>(4);
    /// <summary>
    /// Reused between Init calls; both of its keys are overwritten on each check.
    /// </summary>
    private Hashtable requireHT = new Hashtable();
    public override void Init()
    {
        lackitem.Clear();
        lackRes.Clear();
        componentData = data as EquipmentComponentData;
        BuilderFactory.Instance.Build(icon, componentData.itemInfo.ImagePath);
        BuilderFactory.Instance.Build(background, componentData.equipmentInfo.QualityImagePath);
        InventoryItemData inventoryData = DBManager.inst.GetInventory(componentData.bagType).GetMyItemByItemID(componentData.itemId);
        // With no inventory entry, the equipped, freeze and red dot states are left as they were.
        if (inventoryData != null)
        {
            NGUITools.SetActive(equiped, inventoryData.isEquipped);
            if (freezeTime != null)
            {
                freezeTime.text = inventoryData.FreezeTime;
                NGUITools.SetActive(freezeTime.gameObject, inventoryData.IsFreeze);
            }

            bool needNotify = false;
            // Items at max enhance, or not equipped, never get the red dot; it is turned off for
            // them too, so a recycled tile does not keep its earlier state.
            bool isTop = EquipmentManager.Instance.IsEnhancedToMax(componentData.bagType, inventoryData.itemId);
            if (inventoryData.isEquipped && !isTop)
            {
                // Uses the row one level up, so an item at enhance level 3 is checked against the
                // level 4 costs.
                ConfigEquipmentPropertyInfo nextConfigData = ConfigManager.inst.GetEquipmentProperty(componentData.bagType).GetDataByEquipIDAndEnhanceLevel(inventoryData.internalId, inventoryData.enhanced + 1);

                ConfigEquipmentScrollInfo scrollData = ConfigManager.inst.GetEquipmentScroll(componentData.bagType).GetData(nextConfigData.scrollID);

                Hashtable resourcesHt = new Hashtable();
                // Base steel cost passed through the crafting-steel benefit and rounded up, e.g.
                // 10.2 becomes 11.
                var steeltValue = Mathf.CeilToInt(ConfigManager.inst.DB_BenefitCalc.GetFinalData(nextConfigData.steelValue, "calc_crafting_steel_cost"));
                resourcesHt[ItemBag.ItemType.steel] = steeltValue;
                Hashtable itemsHt = new Hashtable();
                // Items are keyed by their shop entry id as a string; a scroll or material with no
                // shop entry is left out of the lack check.
                var shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(nextConfigData.scrollID);
                if (shopInfo != null)
                {
                    itemsHt[shopInfo.internalId.ToString()] = nextConfigData.scrollValue;
                }
                if (nextConfigData.Materials != null)
                {
                    var materialList = nextConfigData.Materials.GetMaterials();
                    for (int i = 0; i < materialList.Count; i++)
                    {
                        var infoMaterial = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(materialList[i].internalID);
                        if (infoMaterial == null)
                        {
                            continue;
                        }
                        itemsHt[infoMaterial.internalId.ToString()] = materialList[i].amount;
                    }
                }
                requireHT["resources"] = resourcesHt;
                requireHT["items"] = itemsHt;
                lackRes = ItemBag.CalculateLackResources(requireHT);
                lackitem = ItemBag.CalculateLackItems(requireHT);
                // With no scroll config the scroll counts as present; otherwise the bag must hold
                // at least scrollValue of it.
                var haveScrool = scrollData == null || (nextConfigData.scrollValue <= ItemBag.Instance.GetItemCount(scrollData.itemID));
                needNotify = haveScrool && lackRes.Count == 0 && lackitem.Count == 0;
            }
            NGUITools.SetActive(redDot, needNotify);
        }
    }

    public override void Dispose()
    {
        BuilderFactory.Instance.Release(icon);
        BuilderFactory.Instance.Release(background);
    }

    public void OnPressItem()
    {
        Utils.DelayShowTip(componentData.itemInfo.internalId, transform, componentData.itemId);
    }

    public void OnReleaseItem()
    {
        Utils.StopShowItemTip();
    }

    public void OnClick()
    {
        if (OnSelectedHandler != null)
        {
            OnSelectedHandler(this);
        }
    }

}
