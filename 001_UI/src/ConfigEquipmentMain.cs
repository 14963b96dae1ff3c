/*
 * Finds equipment rows by suit group; FindAll gives a new list on each call, empty when none
 * match.
 */
using System.Collections.Generic;

public class ConfigEquipmentMain : ConfigBase<ConfigEquipmentMainInfo>
{
	/// <summary>
	/// 同一套装组的所有装备，按internalId顺序。
	/// </summary>
	public List<ConfigEquipmentMainInfo> GetAllInEquipmentSuit(long suitGroup)
	{
		return m_infoList.FindAll(x => x.suitGroup == suitGroup);
	}
}
