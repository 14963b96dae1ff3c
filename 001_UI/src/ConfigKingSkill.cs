/// <summary>
/// The king's skills (table "king_skill").
/// </summary>
public class ConfigKingSkill : ConfigBase<KingSkillInfo>
{
    /// <summary>The skill of the type; null when the table has none.</summary>
    public KingSkillInfo GetByType(string type)
    {
        return m_infoList.Find(x => x.Type == type);
    }
}
