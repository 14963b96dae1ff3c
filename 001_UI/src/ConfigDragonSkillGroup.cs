/// <summary>
/// The dragon skill groups (table "dragon_skill_group").
/// </summary>
public class ConfigDragonSkillGroup : ConfigBase<ConfigDragonSkillGroupInfo>
{
    public ConfigDragonSkillGroupInfo GetDragonSkillGroupInfo(long internalId)
    {
        ConfigDragonSkillGroupInfo info = null;
        if (m_infoDicByInternalId != null)
            m_infoDicByInternalId.TryGetValue(internalId, out info);
        return info;
    }
}
