/// <summary>
/// The dragon skills (table "dragon_skill_main").
/// </summary>
public class ConfigDragonSkillMain : ConfigBase<ConfigDragonSkillMainInfo>
{
    public ConfigDragonSkillMainInfo GetSkillMainInfo(long internalId)
    {
        // Stays null for an unknown internalId, or before the internalId dictionary exists, so
        // callers must check it.
        ConfigDragonSkillMainInfo info = null;
        if (m_infoDicByInternalId != null)
        {
            m_infoDicByInternalId.TryGetValue(internalId, out info);
        }
        return info;
    }
}
