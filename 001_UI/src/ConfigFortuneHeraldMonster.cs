/// <summary>
/// Holds monster drop rows: a drop group and a monster id with a reward value and a chance. No
/// extra lookups.
/// </summary>
public class FortuneHeraldMonsterInfo : BaseInfo
{
    [Config(Name = "monster_drop_group")]
    public string monsterDropGroup;
    [Config(Name = "monster_id")]
    public long monsterId;
    [Config(Name = "reward_value")]
    public long rewardValue;
    [Config(Name = "chance")]
    public double chance;
}

public class ConfigFortuneHeraldMonster : ConfigBase<FortuneHeraldMonsterInfo>
{
}
