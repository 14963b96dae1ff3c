/// <summary>
/// 装备强化表；按装备与强化等级取，取不到时为null。
/// </summary>
public class ConfigEquipmentProperty : ConfigBase<ConfigEquipmentPropertyInfo>
{
	public ConfigEquipmentPropertyInfo GetDataByEquipIDAndEnhanceLevel(long equipId, int enhanceLevel)
	{
		// Find returns the first row with both values equal, so a repeated equipment and level
		// pair hides its later rows.
		return m_infoList.Find(x => x.equipID == equipId && x.enhanceLevel == enhanceLevel);
	}

	/// <summary>
	/// 该装备的最高强化等级；没有该装备时为0。
	/// </summary>
	public int GetMaxEnhanceLevel(long equipId)
	{
		// Because the search starts at 0, an equipment whose rows are all level 0 also gives 0.
		int maxLevel = 0;
		foreach (ConfigEquipmentPropertyInfo info in m_infoList)
		{
			if (info.equipID == equipId && info.enhanceLevel > maxLevel)
			{
				maxLevel = info.enhanceLevel;
			}
		}
		return maxLevel;
	}
}
