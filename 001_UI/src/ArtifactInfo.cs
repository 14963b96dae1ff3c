/// <summary>
/// One row of the artifact table (artifact): the artifact's name and icon, and the levels it adds
/// to a dragon skill group.
/// </summary>
public class ArtifactInfo : BaseInfo
{
    [Config(Name = "loc_name_id")]
    public string LocNameId;
    [Config(Name = "image")]
    public string Image;
    [Config(Name = "dragon_skill_group_id")]
    public long dragonSkillGroupId;
    [Config(Name = "dragon_skill_extra_level")]
    public int dragonSkillExtraLevel;

    public string Name
    {
        get { return Utils.XLAT(LocNameId); }
    }

    public string ImagePath
    {
        get { return "Texture/Artifact/" + Image; }
    }
}
