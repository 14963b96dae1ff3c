/// <summary>
/// One demon of the invasion (demon_invade_monster_main): its type and boss type, which name its
/// row of demon_invade_monster_type.
/// </summary>
public class DemonInvadeMonsterMainInfo : BaseInfo
{
    [Config(Name = "type")]
    public string type;
    [Config(Name = "boss_type")]
    public int bossType;
    [Config(Name = "level")]
    public int level;
}
