/// <summary>
/// One kind of invasion demon (demon_invade_monster_type): its name and icon.
/// </summary>
public class DemonInvadeMonsterTypeInfo : BaseInfo
{
    [Config(Name = "type")]
    public string type;
    [Config(Name = "boss_type")]
    public int bossType;
    [Config(Name = "loc_name_id")]
    public string Loc_Name_Id;
    [Config(Name = "icon")]
    public string icon;

    public string LocName
    {
        get { return Utils.XLAT(Loc_Name_Id); }
    }

    public string MonsterIconPath
    {
        get { return "Texture/DemonInvasion/" + icon; }
    }
}
