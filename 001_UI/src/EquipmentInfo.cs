/*
 * Fills an equipment detail panel for one item in a given bag. Init stores the bag, equipment
 * config id and item id, rebuilds the gem board and the suit or blessing entry from prefabs, feeds
 * the equipment tile and benefit list for the item's current enhance level, and toggles the smith
 * title. DrawEquipment and DrawBenefit read the stored fields, so Init must set them first. Table
 * layout is deferred to the end of the frame, after the new children exist, and the scroll view is
 * reset only when a different item id is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class EquipmentInfo: MonoBehaviour
{
    public const string SUIT_ITEM_PATH = "Prefab/UI/Common/EquipmentSuitItem";
    public const string SUIT_GEM_PATH = "Prefab/UI/Common/EquipmentGemItem";
    public EquipmentComponent equipComponent;
    public EquipmentBenefits benefitContent;
    public UITable table;
    public Transform equipmentSuitItemContainer;
    public Transform equipmentGemItemContainer;
    public UILabel smithTitle;

    /// <summary>
    /// Set by Init and read by the Draw methods and the gem update; they hold the item shown last.
    /// </summary>
    private long equipmentID;
    private long itemID;
    private BagType bagType;
    private List<EquipmentSuitItem> allEquipmentSuitItem = new List<EquipmentSuitItem>();
    private List<EquipmentGemItem> _allEquipmentGemItem = new List<EquipmentGemItem>();



    public void Init(BagType bagType, long equipmentID, long itemID)
    {
        // Compared before the field is overwritten; showing the same item id again keeps the
        // scroll position, while a new id resets it.
        bool equipmentChanged = !(this.itemID == itemID);
        this.bagType = bagType;
        this.equipmentID = equipmentID;
        this.itemID = itemID;

        // UpdateEquipmentGem reads the bagType field, which is why the fields are assigned above
        // first.
        UpdateEquipmentGem(equipmentID, itemID);
        InventoryItemData equip = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(itemID);
        UpdateEquipmentSuitBenefit(bagType, equipmentID, equip);
        DrawEquipment();
        DrawBenefit();
        DrawSmithTitle(bagType, equipmentID);

        // Deferred to the end of the frame so the table lays out the gem and suit items just
        // added.
        Utils.ExecuteAtTheEndOfFrame(() =>
        {
            table.Reposition();
            if (equipmentChanged)
            {
                table.GetComponentInParent<UIScrollView>().ResetPosition();
            }
        });
    }

    /// <summary>
    /// Releases the equipment tile and benefit list; the gem and suit items are destroyed by the
    /// clear steps of the next Init.
    /// </summary>
    public void Dispose()
    {
        equipComponent.Dispose();
        benefitContent.Dispose();
    }

    private void DrawEquipment()
    {
        InventoryItemData equip = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(itemID);
        equipComponent.FeedData(new EquipmentComponentData(equipmentID, equip.enhanced, bagType, equip.itemId));
    }

    private void DrawBenefit()
    {
        InventoryItemData equip = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(itemID);
        // Benefits come from the property row for this equipment id at the item's current enhance
        // level.
        Benefits benefits = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(equipmentID, equip.enhanced).benefits;
        benefitContent.Init(benefits);
    }

    private void DrawSmithTitle(BagType bagType, long equipmentId)
    {
        ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmentId);
        // If the config row or the label is missing, the title keeps whatever state it had.
        if(null != equipmentInfo && null != smithTitle)
        {
            if(equipmentInfo.smithBlessingID != 0)
            {
                smithTitle.gameObject.SetActive(true);
            }
            else
            {
                smithTitle.gameObject.SetActive(false);
            }
        }
    }

    #region UpdateEquipmentSuit
    private void ClearEquipmentSuitItem()
    {
        foreach (var item in allEquipmentSuitItem)
        {
            // Detaching first takes the item out of the container at once, since Destroy only
            // takes effect at the end of the frame.
            item.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        allEquipmentSuitItem.Clear();
    }

    private void UpdateEquipmentSuitBenefit(BagType bagType, long equipmentId, InventoryItemData inventoryItemData)
    {
        ClearEquipmentSuitItem();
        var mainConfigInfo = ConfigManager.inst.GetEquipmentMain(bagType);
        var equipmentInfo = mainConfigInfo.GetData(equipmentId);
        if (equipmentInfo != null)
        {
            // One entry is built if the equipment belongs to a suit group or has a smith blessing;
            // otherwise the container stays empty.
            if (equipmentInfo.suitGroup != 0 || equipmentInfo.smithBlessingID != 0)
            {
                GameObject suitItemGo = GameObject.Instantiate( AssetManager.Instance.Load(SUIT_ITEM_PATH)) as GameObject;
                // Only the loaded prefab is released here; the instance just made stays in the
                // scene.
                AssetManager.Instance.UnLoadAsset(SUIT_ITEM_PATH);

                // Parenting keeps world position, so scale and local position are reset right
                // after to fit the container.
                suitItemGo.transform.SetParent(equipmentSuitItemContainer, true);
                suitItemGo.transform.localScale = Vector3.one;
                suitItemGo.transform.localPosition = Vector3.zero;
                suitItemGo.SetActive(true);

                EquipmentSuitItem suitItempComponent = suitItemGo.GetComponent<EquipmentSuitItem>();
                bool isHasSmithBlessing = equipmentInfo.smithBlessingID != 0 ? true : false;
                suitItempComponent.SetData(PlayerData.inst.uid, bagType, equipmentInfo.suitGroup, isHasSmithBlessing, equipmentInfo.internalId, inventoryItemData);
                allEquipmentSuitItem.Add(suitItempComponent);
            }
        }
    }
    #endregion

    #region UpdateEquipmentGem

    private void ClearEquipmentGemItem()
    {
        foreach (var item in _allEquipmentGemItem)
        {
            item.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        _allEquipmentGemItem.Clear();
    }
    private void UpdateEquipmentGem(long equipmentInternalId,long itemId)
    {
        ClearEquipmentGemItem();
        // Unlike the suit entry, a gem board is created on every call.
        GameObject smallGemBoard = GameObject.Instantiate(AssetManager.Instance.Load(SUIT_GEM_PATH)) as GameObject;
        AssetManager.Instance.UnLoadAsset(SUIT_GEM_PATH);
        smallGemBoard.transform.SetParent(equipmentGemItemContainer, true);
        smallGemBoard.transform.localScale = Vector3.one;
        smallGemBoard.transform.localPosition = Vector3.zero;
        smallGemBoard.SetActive(true);

        EquipmentGemItem gemComponent = smallGemBoard.GetComponent<EquipmentGemItem>();
        // Looks the item up by the current player's uid and item id; if it is not found, the board
        // is filled from the equipment config id instead.
        InventoryItemData inventoryItemData = DBManager.inst.GetInventory(bagType).GetByItemID(PlayerData.inst.uid, itemId);
        if (inventoryItemData != null)
            gemComponent.SetData(inventoryItemData, true, null);
        else
            gemComponent.SetData(bagType, equipmentInternalId, null);
        _allEquipmentGemItem.Add(gemComponent);
    }
    #endregion
}
