/// <summary>
/// Config row for one seven-day activity group. It reads its fields through Config attributes, on
/// top of the internalId and ID it shares with BaseInfo, and it holds data only, with no logic.
/// </summary>
public class ActivitySevenDayGroup : BaseInfo
{
	[Config(Name = "open_day")] public long open_day;
	[Config(Name = "mission_end_time")] public long mission_end_time;
	[Config(Name = "reward_end_time")] public long reward_end_time;
	[Config(Name = "entrance_icon")] public string entrance_icon;
	[Config(Name = "activity_reward_id")] public long activity_reward_id;
	[Config(Name = "activity_reward_value")] public long activity_reward_value;
	[Config(Name = "activity_title")] public string activity_title;
	[Config(Name = "category")] public string category;

}
