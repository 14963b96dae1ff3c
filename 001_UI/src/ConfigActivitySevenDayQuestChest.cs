/*
 * Returns the base class's live internal-id dictionary of chests, so edits by a caller change the
 * loaded config.
 */
using System.Collections.Generic;

public class ConfigActivitySevenDayQuestChest : ConfigBase<ActivitySevenDayQuestChest>
{

	public Dictionary<long, ActivitySevenDayQuestChest> GetAllData_ByInterId()
	{
		return m_infoDicByInternalId;
	}
}
