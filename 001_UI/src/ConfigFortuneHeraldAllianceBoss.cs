/// <summary>
/// Holds alliance boss drop rows keyed by drop group and boss id, with string boss ids and string
/// reward values.
/// </summary>
public class FortuneHeraldAllianceBossInfo : BaseInfo
{
    [Config(Name = "alliance_boss_drop_group")]
    public string allianceBossDropGroup;
    [Config(Name = "boss_id")]
    public string bossId;
    [Config(Name = "reward_value")]
    public string rewardValue;
}

public class ConfigFortuneHeraldAllianceBoss : ConfigBase<FortuneHeraldAllianceBossInfo>
{
}
