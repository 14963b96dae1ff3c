/// <summary>The common idle hint lines (building_idle_common).</summary>
public class ConfigBuildingIdleCommon : ConfigBase<BuildingIdleCommonInfo>
{
	public int GetBuildingIdleCommonCount()
	{
		// The number of rows loaded from the table.
		return m_infoList.Count;
	}

	public BuildingIdleCommonInfo GetBuildingIdleCommonInfo(string id)
	{
		// A null id returns null without a lookup.
		return id == null ? null : GetData(id);
	}
}
