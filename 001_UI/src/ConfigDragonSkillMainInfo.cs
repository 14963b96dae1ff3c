/// <summary>
/// A dragon skill (table "dragon_skill_main"): its group, its level and whether it is a super skill.
/// </summary>
public class ConfigDragonSkillMainInfo : BaseInfo
{
    [Config(Name = "level")]
    public long level;
    [Config(Name = "is_super_skill")]
    public bool IsSuperSkill;
    [Config(Name = "group_id")]
    public long group_id;
}
