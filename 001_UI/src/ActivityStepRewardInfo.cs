/// <summary>
/// Config row for one step reward. It does not derive from BaseInfo, so it declares its own
/// internalId and ID, and Rewards uses a custom Reward parse.
/// </summary>
public class ActivityStepRewardInfo
{
	public long internalId;
	[Config(Name = "id")] public string ID;
	[Config(Name = "activity_id")] public long ActivityMainSubInfo_ID;
	[Config(Name = "stronghold_lv")] public int StrongholdLev;
	[Config(Name = "step")] public int Step;
	[Config(Name = "step_req_value")] public int Step_req_value;
	[Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))] public Reward Rewards;
}
