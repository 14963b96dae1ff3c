/// <summary>
/// One difficulty of the demon invasion (demon_invade_group): its level, the portal's HP and its name.
/// </summary>
public class DemonInvadeGroupInfo : BaseInfo
{
    [Config(Name = "difficult_level")]
    public long difficultLevel;
    [Config(Name = "portal_hp")]
    public long portalHp;
    [Config(Name = "loc_name_id")]
    public string Loc_Name_Id;

    public string LocName
    {
        get { return Utils.XLAT(Loc_Name_Id); }
    }
}
