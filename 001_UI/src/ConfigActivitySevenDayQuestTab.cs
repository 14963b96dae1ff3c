/*
 * Returns the base class's live internal-id dictionary of tabs, so caller edits change the loaded
 * config.
 */
using System.Collections.Generic;

public class ConfigActivitySevenDayQuestTab : ConfigBase<ActivitySevenDayQuestTab>
{

	public Dictionary<long, ActivitySevenDayQuestTab> GetAllDay_InterId()
	{
		return m_infoDicByInternalId;
	}
}
