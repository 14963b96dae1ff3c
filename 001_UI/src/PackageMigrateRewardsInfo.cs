/// <summary>
/// Row of the account move rewards table: the rewards a player gets for moving the account.
/// </summary>
public class PackageMigrateRewardsInfo : BaseInfo
{
	[Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))] public Reward Rewards;
}
