/// <summary>
/// A dragon skill group (table "dragon_skill_group"): the name and picture its skills share.
/// </summary>
public class ConfigDragonSkillGroupInfo : BaseInfo
{
    [Config(Name = "localization_name")]
    public string localization_name;
    [Config(Name = "image")]
    public string image;

    public string IconPath
    {
        get { return "Texture/Dragon/" + image; }
    }
}
