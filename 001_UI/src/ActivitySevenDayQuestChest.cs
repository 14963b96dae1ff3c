/// <summary>
/// Config row for one chest in a seven-day activity group, holding its sequence, its point and
/// quest requirements and its final-chest flag. Rewards is filled by a custom Reward parse.
/// </summary>
public class ActivitySevenDayQuestChest : BaseInfo
{
	[Config(Name = "activity_group")] public long groupInterId;
	[Config(Name = "chest_sequence")] public long chest_sequence;
	[Config(Name = "if_final_chest")] public bool if_final_chest;
	[Config(Name = "activity_point_req")] public long activity_point_req;
	[Config(Name = "quest_num_req")] public long quest_num_req;
	[Config(Name = "chest_exchange_number")] public long chest_exchange_number;
	[Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))] public Reward Rewards;
}
