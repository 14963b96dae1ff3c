/// <summary>
/// Account move rewards table, one row a reward package, looked up by its ID.
/// </summary>
public class ConfigPackageMigrateRewards : ConfigBase<PackageMigrateRewardsInfo>
{
	public PackageMigrateRewardsInfo Get(string id)
	{
		return GetData(id);
	}
}
