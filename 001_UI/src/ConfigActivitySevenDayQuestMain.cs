/*
 * Returns the base class's live internal-id dictionary of quests, so edits by a caller change the
 * loaded config.
 */
using System.Collections.Generic;

public class ConfigActivitySevenDayQuestMain : ConfigBase<ActivitySevenDayQuestMain>
{

	public Dictionary<long, ActivitySevenDayQuestMain> GetAllDay_InterId()
	{
		return m_infoDicByInternalId;
	}
}
