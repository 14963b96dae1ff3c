using System.Collections.Generic;

/// <summary>
/// The suit effects, by suit group.
/// </summary>
public class ConfigEquipmentSuitMain : ConfigBase<ConfigEquipmentSuitMainInfo>
{
	/// <summary>The effects of the suit group, fewest pieces first.</summary>
	public List<ConfigEquipmentSuitMainInfo> GetEquipmentSuitEffectMap(long suitGroup)
	{
		List<ConfigEquipmentSuitMainInfo> result = m_infoList.FindAll(x => x.suitGroup == suitGroup);
		result.Sort((x, y) => x.numberRequired.CompareTo(y.numberRequired));
		return result;
	}
}
