/// <summary>
/// 建筑表（building）：按"类型_等级"的ID、类型与等级、internalId或类型编号取；取不到时为null。
/// </summary>
public class ConfigBuilding : ConfigBase<BuildingInfo>
{
	public BuildingInfo GetData(string type, int level)
	{
		// Example: type "x" at level 3 looks up the id "x_3".
		return GetData(type + "_" + level);
	}

	/// <summary>
	/// 该类型的最高等级；没有该类型时为0。
	/// </summary>
	public int GetMaxLevelByType(string type)
	{
		int maxLevel = 0;
		for (int i = 0; i < m_infoList.Count; i++)
		{
			// Strictly greater keeps the first of equal levels; levels of 0 or below leave the
			// result at 0.
			if (m_infoList[i].Type == type && m_infoList[i].Level > maxLevel)
			{
				maxLevel = m_infoList[i].Level;
			}
		}
		return maxLevel;
	}

	/// <summary>
	/// 该类型编号1级的那一行。
	/// </summary>
	public BuildingInfo GetDataByTypeId(long typeId)
	{
		for (int i = 0; i < m_infoList.Count; i++)
		{
			// The first such row in table order; null when the type has no level-1 row.
			if (m_infoList[i].TypeId == typeId && m_infoList[i].Level == 1)
			{
				return m_infoList[i];
			}
		}
		return null;
	}
}
