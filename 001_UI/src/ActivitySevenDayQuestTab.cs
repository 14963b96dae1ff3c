/*
 * Config row for one seven-day quest tab, whose LocDesc resolves the description key through I2
 * localization.
 */
using I2.Loc;

public class ActivitySevenDayQuestTab : BaseInfo
{
	[Config(Name = "activity_group")] public long groupInterId;
	[Config(Name = "open_day")] public long open_day;
	[Config(Name = "description")] public string description;
	[Config(Name = "sequence")] public long sequence;
	[Config(Name = "banner")] public string banner;
	[Config(Name = "icon")] public string icon;

	public string LocalDesc
	{
		// Looked up again on every read; nothing is cached.
		get { return ScriptLocalization.Get(description, true); }
	}
}
