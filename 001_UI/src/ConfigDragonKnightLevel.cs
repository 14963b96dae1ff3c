/// <summary>The dragon knight's levels (dragon_knight_level).</summary>
public class ConfigDragonKnightLevel : ConfigBase<DragonKnightLevelInfo>
{
	public DragonKnightLevelInfo GetByLevel(int level)
	{
		return m_infoList.Find(x => x.Level == level);
	}
}
