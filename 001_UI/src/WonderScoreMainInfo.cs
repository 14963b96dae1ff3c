/// <summary>
/// 奇观积分表的一行：类型（如"defense"）与城堡等级对应的积分上限。
/// </summary>
public class WonderScoreMainInfo : BaseInfo
{
	[Config(Name = "type")]
	public string type;

	[Config(Name = "level")]
	public int level;

	/// <summary>
	/// Highest score for this row's type at this row's level.
	/// </summary>
	[Config(Name = "score_max")]
	public int scoreMax;
}
