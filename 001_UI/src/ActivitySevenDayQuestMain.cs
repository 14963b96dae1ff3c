/// <summary>
/// Config row for one seven-day quest, linked to a tab and a group through long fields and ordered
/// by sequence. Its string fields start as empty strings rather than null until the parser assigns
/// them, and Rewards is filled by a custom Reward parse.
/// </summary>
public class ActivitySevenDayQuestMain : BaseInfo
{
	[Config(Name = "tab")] public long tabInterId;
	[Config(Name = "activity_group")] public long groupInterId;
	[Config(Name = "sequence")] public long sequence;
	[Config(Name = "if_special")] public bool if_special;
	[Config(Name = "formula")] public string formula;
	[Config(Name = "value")] public long value;
	[Config(Name = "mission_type")] public string mission_type = string.Empty;
	[Config(Name = "payment_param")] public string payment_param = string.Empty;
	[Config(Name = "description")] public string description = string.Empty;
	[Config(Name = "param")] public string param = string.Empty;
	[Config(Name = "goto")] public int GoTo;
	[Config(Name = "Rewards",CustomParse=true,CustomType=typeof(Reward))] public Reward Rewards;
}
