using System.Collections.Generic;

/// <summary>
/// The gem table.
/// </summary>
public class ConfigEquipmentGem : ConfigBase<ConfigEquipmentGemInfo>
{
	/// <summary>The first gem of the handbook entry (its lowest level), null when none.</summary>
	public ConfigEquipmentGemInfo GetInfoByHankbookId(long handbookId)
	{
		ConfigEquipmentGemInfo result = null;
		foreach (ConfigEquipmentGemInfo info in m_infoList)
		{
			if (info.handbookID == handbookId && (result == null || info.level < result.level))
				result = info;
		}
		return result;
	}

	public IHandbookInfo GetInfo(long internalId)
	{
		return GetData(internalId);
	}

	public IHandbookInfo GetInfoByItemID(long itemId)
	{
		return m_infoList.Find(x => x.itemID == itemId);
	}

	public List<IHandbookInfo> GetAllInfo()
	{
		return m_infoList.ConvertAll(x => (IHandbookInfo)x);
	}
}
