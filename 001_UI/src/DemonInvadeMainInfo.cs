/// <summary>
/// One wave of a demon invasion difficulty (demon_invade_main): the wave's monster level and the
/// time to the next wave.
/// </summary>
public class DemonInvadeMainInfo : BaseInfo
{
    [Config(Name = "group_id")]
    public long groupId;
    [Config(Name = "stage")]
    public long stage;
    [Config(Name = "monster_level")]
    public int monsterLevel;
    [Config(Name = "next_stage_interval")]
    public int nextStageInterval;
}
