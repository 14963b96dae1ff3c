/// <summary>
/// A scroll chip tile's data: the chip row and its item.
/// </summary>
public class EquipmentScrollChipComponetData : IComponentData
{
	public ConfigEquipmentScrollChipInfo equipmentScrollChipInfo;

	public EquipmentScrollChipComponetData(ConfigEquipmentScrollChipInfo equipmentScrollChipInfo)
	{
		this.equipmentScrollChipInfo = equipmentScrollChipInfo;
	}

	public ItemStaticInfo ItemInfo
	{
		get { return ConfigManager.inst.DB_Items.GetItem(equipmentScrollChipInfo.itemID); }
	}
}
