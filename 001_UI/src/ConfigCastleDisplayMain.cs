using System.Collections.Generic;

/// <summary>The appearance items (castle_display_main), by group or by item.</summary>
public class ConfigCastleDisplayMain : ConfigBase<CastleDisplayMainInfo>
{
	public List<CastleDisplayMainInfo> GetInfoListByGroupId(long groupId)
	{
		return m_infoList.FindAll(x => x.groupId == groupId);
	}

	public CastleDisplayMainInfo GetByItemInternalId(long itemInternalId)
	{
		return m_infoList.Find(x => x.itemId == itemInternalId);
	}
}
