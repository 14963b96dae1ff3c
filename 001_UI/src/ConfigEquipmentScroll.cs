/// <summary>
/// 装备图纸表；按图纸物品或所造的装备取，取不到时为null。
/// </summary>
public class ConfigEquipmentScroll : ConfigBase<ConfigEquipmentScrollInfo>
{
	/// <summary>
	/// Both lookups return the first match in row order, so a repeated item or equipment id shows
	/// only its first row.
	/// </summary>
	public ConfigEquipmentScrollInfo GetDataByItemID(long itemId)
	{
		return m_infoList.Find(x => x.itemID == itemId);
	}

	public ConfigEquipmentScrollInfo GetDataByEquipmentID(long equipmentId)
	{
		return m_infoList.Find(x => x.equipmenID == equipmentId);
	}
}
