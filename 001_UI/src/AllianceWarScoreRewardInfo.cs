/// <summary>
/// 联盟对决积分奖励表的一行：积分门槛。
/// </summary>
public class AllianceWarScoreRewardInfo : BaseInfo
{
	[Config(Name = "score_req")]
	public long ScoreReq;
}
