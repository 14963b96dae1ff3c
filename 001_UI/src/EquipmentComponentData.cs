/// <summary>
/// 一件装备的显示数据：装备表行（equipmentID）、强化等级、所在背包与背包里的item_id。
/// </summary>
public class EquipmentComponentData : IComponentData
{
	public long equipmentID;
	public long enhanced;
	public BagType bagType;
	public long itemId;

	public EquipmentComponentData(long equipmentID, long enhanced, BagType bagType, long itemId)
	{
		this.equipmentID = equipmentID;
		this.enhanced = enhanced;
		this.bagType = bagType;
		this.itemId = itemId;
	}

	/// <summary>
	/// Looks the row up again on every read, by equipmentID, in the equipment table that bagType
	/// picks.
	/// </summary>
	public ConfigEquipmentMainInfo equipmentInfo
	{
		get { return ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmentID); }
	}

	/// <summary>
	/// 装备对应的物品。
	/// </summary>
	public ItemStaticInfo itemInfo
	{
		get
		{
			ConfigEquipmentMainInfo info = equipmentInfo;
			// Null when the equipment row is missing; otherwise the item whose id the row names.
			return info != null ? ConfigManager.inst.DB_Items.GetItem(info.itemID) : null;
		}
	}
}
