/// <summary>
/// Maps sacrifice drop rows, each tying a drop group and a sacrifice id to a reward value.
/// GetDataByGroupAndId returns the first match, or null.
/// </summary>
public class FortuneHeraldSacrificeInfo : BaseInfo
{
    [Config(Name = "sacrifice_drop_group")]
    public string sacrificeDropGroup;
    [Config(Name = "sacrifice_id")]
    public long sacrificeId;
    [Config(Name = "reward_value")]
    public long rewardValue;
}

public class ConfigFortuneHeraldSacrifice : ConfigBase<FortuneHeraldSacrificeInfo>
{
    public FortuneHeraldSacrificeInfo GetDataByGroupAndId(string groupId, long id)
    {
        return m_infoList.Find(x => x.sacrificeDropGroup == groupId && x.sacrificeId == id);
    }
}
