/*
 * Shows what decomposing one equipment item returns and performs the decomposition. OnShow copies
 * the config entry, bag type and item ID from the parameter. Init then sums steel, scroll value
 * and materials over each enhance level from 0 to the item's current one, adds the scroll's own
 * materials and one item per inlaid gem, and draws one icon per reward. The same totals are queued
 * in the shared RewardsCollectionAnimator, which is cleared first, so the decompose handler can
 * play the collection once the manager reports success.
 */
using System.Collections.Generic;
using UnityEngine;

using DB;
using UI;

public class EquipmentDecomposePopup : Popup
{
    public EquipmentComponent equipmentComponent;
    public Icon template;
    public UIGrid grid;

    ConfigEquipmentMainInfo info;
    InventoryItemData inventory;

    private BagType bagType;
    private long itemID;

    /// <summary>
    /// Relies on info, bagType and itemID having been set by OnShow before this call.
    /// </summary>
    void Init()
    {
        inventory = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(itemID);
        var enhance = inventory.enhanced;
        equipmentComponent.FeedData(new EquipmentComponentData(info.internalId, enhance, bagType, inventory.itemId));

        int totolSteel = 0;
        long totolScroll = 0;

        Dictionary<long, int> totalMaterial = new Dictionary<long, int>();

        // The bound is inclusive, so an item at +2 sums the configs of levels 0, 1 and 2.
        for (int i = 0; i <= enhance; i++)
        {
            var propertyConfig = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(info.internalId, i);
            // Each level's steel passes through the benefit calculation and is rounded up before
            // being added, so levels giving 2.1 and 3.1 add up to 3 + 4 = 7, not 6.
            totolSteel += Mathf.CeilToInt(ConfigManager.inst.DB_BenefitCalc.GetFinalData(propertyConfig.steelValue, "calc_crafting_steel_cost"));

            if (propertyConfig.Materials != null)
            {
                var materials = propertyConfig.Materials.GetMaterials();

                for (int j = 0; j < materials.Count; j++)
                {
                    AddMaterialElement(materials[j], totalMaterial);
                }
            }

            // Scroll value is summed as configured, without benefit adjustment or rounding.
            totolScroll += propertyConfig.scrollValue;
        }

        var equipmentScrollConfig = ConfigManager.inst.GetEquipmentScroll(bagType).GetDataByEquipmentID(info.internalId);
        // Clearing drops rewards queued by earlier popups, so only this item's returns are
        // collected.
        RewardsCollectionAnimator.Instance.Clear();
        // Only the dragon knight bag shows and queues the scroll reward; for heroes the summed
        // scroll value is not displayed.
        if (bagType == BagType.DragonKnight)
        {
            GameObject iConItem = NGUITools.AddChild(grid.gameObject, template.gameObject);
            iConItem.SetActive(true);
            var tmplItemInfo = ConfigManager.inst.DB_Items.GetItem(equipmentScrollConfig.itemID);
            iConItem.GetComponent<Icon>().FeedData(new IconData(equipmentScrollConfig.ImagePath(bagType), new string[] { tmplItemInfo.LocName, totolScroll.ToString() }));
            ItemRewardInfo.Data resData = new ItemRewardInfo.Data();
            resData.icon = equipmentScrollConfig.ImagePath(bagType);
            resData.count = totolScroll;

            RewardsCollectionAnimator.Instance.items.Add(resData);
        }

        // Steel appears only when the rounded total is above zero.
        if (totolSteel > 0)
        {
            GameObject iConItem = NGUITools.AddChild(grid.gameObject, template.gameObject);
            iConItem.SetActive(true);
            iConItem.GetComponent<Icon>().FeedData(new IconData("Texture/BuildingConstruction/steel_icon", new string[] { Utils.XLAT("id_uppercase_steel"), totolSteel.ToString() }));

            ResRewardsInfo.Data resData = new ResRewardsInfo.Data();
            resData.count = totolSteel;
            resData.rt = ResRewardsInfo.ResType.Steel;

            RewardsCollectionAnimator.Instance.Ress.Add(resData);
        }

        var materialResults = equipmentScrollConfig.Materials.GetMaterials();

        for (int i = 0; i < materialResults.Count; i++)
        {
            AddMaterialElement(materialResults[i], totalMaterial);
        }

        // Each inlaid gem adds one of its item to the same tally, so it merges with config
        // materials that share its item ID.
        var allGemDataWrapper = inventory.inlaidGems.GetAllGemData();
        foreach (var gemDataWrapper in allGemDataWrapper)
        {
            var gemConfig = ConfigManager.inst.DB_EquipmentGem.GetData(gemDataWrapper.ConfigId);
            AddGemElement(gemConfig.itemID, 1, totalMaterial);
        }

        // One icon and one queued reward per distinct item ID; the dictionary's enumeration order
        // decides the icon order.
        foreach (var material in totalMaterial)
        {
            var tmplItemInfo = ConfigManager.inst.DB_Items.GetItem(material.Key);
            GameObject iConItem = NGUITools.AddChild(grid.gameObject, template.gameObject);
            iConItem.SetActive(true);
            iConItem.GetComponent<Icon>().FeedData(new IconData(tmplItemInfo.ImagePath, new string[] { tmplItemInfo.LocName, material.Value.ToString() }));

            //资材奖励数据设定
            ItemStaticInfo metInfo = ConfigManager.inst.DB_Items.GetItem(material.Key);
            ItemRewardInfo.Data metData = new ItemRewardInfo.Data();
            metData.icon = metInfo.ImagePath;
            metData.count = material.Value;

            RewardsCollectionAnimator.Instance.items.Add(metData);
        }

        grid.Reposition();
    }

    /// <summary>
    /// Merges amounts by item ID, casting each amount to int before adding.
    /// </summary>
    private static void AddMaterialElement(Materials.MaterialElement element, Dictionary<long, int> elements)
    {
        if (!elements.ContainsKey(element.internalID))
        {
            elements.Add(element.internalID, (int)element.amount);
        }
        else
        {
            elements[element.internalID] += (int)element.amount;
        }
    }

    /// <summary>
    /// Same merge as AddMaterialElement, but for a plain count.
    /// </summary>
    private static void AddGemElement(long internalID, int count, Dictionary<long, int> elements)
    {
        if (!elements.ContainsKey(internalID))
        {
            elements.Add(internalID, count);
        }
        else
        {
            elements[internalID] += count;
        }
    }

    /// <summary>
    /// The parameter is read as this popup's Parameter type, and its fields are copied before Init
    /// because Init uses them.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        info = (orgParam as Parameter).equipmentMainInfo;
        bagType = (orgParam as Parameter).bagType;
        itemID = (orgParam as Parameter).itemID;

        Init();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnCloseBtnClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnDecomposeBtnClick()
    {
        List<Benefits.BenefitValuePair> allAddedBenifit,allRemovedBenefit;
        ConfigEquipmentSuitEnhanceInfo addEquipmentSuitEnhance;
        ConfigEquipmentSuitEnhanceInfo delEquipmentSuitEnhance;

        // Only an equipped item contributes removed benefits; for an unequipped one, null is
        // passed on both sides.
        Utils.GetEquipmentBenefitChangedInfo(bagType, null, inventory.isEquipped ? inventory : null, out allRemovedBenefit, out allAddedBenifit, out addEquipmentSuitEnhance, out delEquipmentSuitEnhance);

        EquipmentManager.Instance.Disassemble(bagType, inventory.itemId, (bool arg1, object arg2) =>
        {
            // On success the queued rewards play, the popup closes, and the benefit tip shows when
            // something changed.
            if (arg1)
            {
                RewardsCollectionAnimator.Instance.CollectItems(false);
                RewardsCollectionAnimator.Instance.CollectResource(false);
                OnCloseBtnClick();
                if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
                {
                    RewardsCollectionAnimator.Instance.CollectItems(false);
                    RewardsCollectionAnimator.Instance.CollectResource(false);
                    OnCloseBtnClick();

                    if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
                    {
                        UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Carries the config entry, bag and item ID that OnShow copies into the popup.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public ConfigEquipmentMainInfo equipmentMainInfo;
        public BagType bagType;
        public long itemID;
    }
}
