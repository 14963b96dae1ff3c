/*
 * Registers the per-player benefit-parameter rows with the shared table base, keyed by "uid".
 */
namespace DB
{
	/// <summary>
	/// 玩家增益参数表（data里的"user_benefit_param"），按uid存。
	/// </summary>
	public class UserBenefitParamDB : DataTable<UserBenefitParamData>
	{
		public UserBenefitParamDB() : base("uid", (data, row) => data.Decode(row))
		{
		}
	}
}
