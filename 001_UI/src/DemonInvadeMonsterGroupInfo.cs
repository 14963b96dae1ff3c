/// <summary>
/// One demon group of an invasion difficulty (demon_invade_monster_group).
/// </summary>
public class DemonInvadeMonsterGroupInfo : BaseInfo
{
    [Config(Name = "group_id")]
    public long groupId;
}
