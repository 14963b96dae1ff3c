/// <summary>
/// One row of the alliance temple's spell table (temple_skill): its name and icon, the side of the
/// square of tiles it hits (target_area), whether casting needs donations (need_donation) and whose
/// cities it may hit (target: "enemy", "ally" or "all").
/// </summary>
public class TempleSkillInfo : BaseInfo
{
    public const string TARGET_ENEMY = "enemy";
    public const string TARGET_ALLY = "ally";

    [Config(Name = "loc_name_id")]
    public string LocNameId;
    [Config(Name = "loc_description_id")]
    public string LocDescriptionId;
    [Config(Name = "icon")]
    public string Icon;
    [Config(Name = "target_area")]
    public int TargetArea = 1;
    [Config(Name = "need_donation")]
    public int NeedDonation;
    [Config(Name = "target")]
    public string Target;

    public string Name
    {
        get { return Utils.XLAT(LocNameId); }
    }

    public string IconPath
    {
        get { return "Texture/AllianceTemple/" + Icon; }
    }
}
