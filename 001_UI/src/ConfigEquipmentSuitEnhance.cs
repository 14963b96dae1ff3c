/// <summary>
/// The enhance resonance tiers of each bag, looked up by the lowest enhance level of the worn set.
/// </summary>
public class ConfigEquipmentSuitEnhance : ConfigBase<ConfigEquipmentSuitEnhanceInfo>
{
	/// <summary>The highest tier of the bag whose requirement is at or below the level, else null.</summary>
	public ConfigEquipmentSuitEnhanceInfo GetLessEqual(long enhanceLevel, BagType bagType)
	{
		ConfigEquipmentSuitEnhanceInfo result = null;
		foreach (ConfigEquipmentSuitEnhanceInfo info in m_infoList)
		{
			if (info.bagType == (int)bagType && info.enhanceLevelReq <= enhanceLevel && (result == null || info.enhanceLevelReq > result.enhanceLevelReq))
				result = info;
		}
		return result;
	}

	/// <summary>The lowest tier of the bag whose requirement is above the level, else null.</summary>
	public ConfigEquipmentSuitEnhanceInfo GetGreater(long enhanceLevel, BagType bagType)
	{
		ConfigEquipmentSuitEnhanceInfo result = null;
		foreach (ConfigEquipmentSuitEnhanceInfo info in m_infoList)
		{
			if (info.bagType == (int)bagType && info.enhanceLevelReq > enhanceLevel && (result == null || info.enhanceLevelReq < result.enhanceLevelReq))
				result = info;
		}
		return result;
	}
}
