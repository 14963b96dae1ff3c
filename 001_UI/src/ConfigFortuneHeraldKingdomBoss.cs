/// <summary>
/// Maps kingdom boss drop rows, each tying a drop group and a kingdom boss id to a reward value.
/// </summary>
public class FortuneHeraldKingdomBossInfo : BaseInfo
{
    [Config(Name = "kingdom_boss_drop_group")]
    public string kingdomBossDropGroup;
    [Config(Name = "kingdom_boss_id")]
    public long kingdomBossId;
    [Config(Name = "reward_value")]
    public long rewardValue;
}

public class ConfigFortuneHeraldKingdomBoss : ConfigBase<FortuneHeraldKingdomBossInfo>
{
    /// <summary>
    /// Despite its name, the second key is matched against kingdomBossId. Returns the first match,
    /// or null.
    /// </summary>
    public FortuneHeraldKingdomBossInfo GetDataByGroupAndScoreId(string groupId, long kingdomBossId)
    {
        return m_infoList.Find(x => x.kingdomBossDropGroup == groupId && x.kingdomBossId == kingdomBossId);
    }
}
