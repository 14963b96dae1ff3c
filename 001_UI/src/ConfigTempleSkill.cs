/// <summary>
/// The alliance temple's spells (temple_skill), by internalId or by id.
/// </summary>
public class ConfigTempleSkill : ConfigBase<TempleSkillInfo>
{
    public string GetSkillDescription(long internalId)
    {
        TempleSkillInfo info = GetData(internalId);
        return info == null ? string.Empty : Utils.XLAT(info.LocDescriptionId);
    }
}
