/// <summary>
/// 装备图纸表（equipment_scroll / dk_equipment_scroll）的一行：图纸物品与它打造的装备。
/// </summary>
public class ConfigEquipmentScrollInfo : BaseInfo
{
	[Config(Name = "item_id")]
	public long itemID;
	[Config(Name = "equipment_id")]
	public long equipmenID;
	[Config(Name = "image")]
	public string Image;
	[Config(Name = "materials", CustomParse = true, CustomType = typeof(Materials))]
	public Materials Materials = new Materials();

	/// <summary>
	/// The folder follows the bag passed in, not the table the row came from: DragonKnight gives
	/// Texture/DragonKnight/Equipment/, and any other bag gives Texture/Equipment/.
	/// </summary>
	public string ImagePath(BagType bagType)
	{
		return (bagType == BagType.DragonKnight ? "Texture/DragonKnight/Equipment/" : "Texture/Equipment/") + Image;
	}
}
