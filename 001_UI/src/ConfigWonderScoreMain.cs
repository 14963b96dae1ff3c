/// <summary>
/// 奇观积分表（"wonder_score_main"），按类型与城堡等级查。
/// </summary>
public class ConfigWonderScoreMain : ConfigBase<WonderScoreMainInfo>
{
	public WonderScoreMainInfo Get(string type, int level)
	{
		// With no rows loaded this returns null instead of throwing.
		if (m_infoList == null)
		{
			return null;
		}
		foreach (WonderScoreMainInfo info in m_infoList)
		{
			// The first row matching both type and level wins.
			if (info.type == type && info.level == level)
			{
				return info;
			}
		}
		return null;
	}
}
