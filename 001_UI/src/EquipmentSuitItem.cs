using DB;

/// <summary>
/// The suit or smith blessing board of a piece in the equipment info panel: the lord suit info of
/// the piece's equipment row.
/// </summary>
public class EquipmentSuitItem : EquipmentLordSuitInfo
{
    public void SetData(long uid, BagType bagType, long suitGroup, bool isHasSmithBlessing, long equipmentInternalId, InventoryItemData inventoryItemData)
    {
        SetData(ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmentInternalId), bagType, inventoryItemData);
    }
}
