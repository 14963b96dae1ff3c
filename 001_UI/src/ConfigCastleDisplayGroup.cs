/*
 * Looks up stronghold appearance groups by id or internalId, and hands out the loaded list.
 */
using System.Collections.Generic;

/// <summary>The stronghold appearances (castle_display_group), by id or internalId.</summary>
public class ConfigCastleDisplayGroup : ConfigBase<CastleDisplayGroupInfo>
{
	public CastleDisplayGroupInfo Get(string id)
	{
		return string.IsNullOrEmpty(id) ? null : GetData(id);
	}

	public CastleDisplayGroupInfo Get(long internalId)
	{
		return GetData(internalId);
	}

	public List<CastleDisplayGroupInfo> GetInfoList()
	{
		// This is the table's own list, not a copy, so changing it changes the table.
		return m_infoList;
	}
}
