/// <summary>The idle hints of the buildings (building_idle), by building type.</summary>
public class ConfigBuildingIdle : ConfigBase<BuildingIdleInfo>
{
	public BuildingIdleInfo GetBuildingIdleInfoByBuildingType(string buildingType)
	{
		foreach (BuildingIdleInfo info in m_infoList)
		{
			if (info.buildingtype == buildingType)
				return info;
		}
		return null;
	}
}
