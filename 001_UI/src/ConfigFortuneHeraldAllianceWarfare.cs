/// <summary>
/// Maps alliance warfare drop rows, each linking a drop group and a score id to a reward value.
/// </summary>
public class FortuneHeraldAllianceWarfareInfo : BaseInfo
{
    [Config(Name = "alliance_warfare_drop_group")]
    public string allianceWarfareDropGroup;
    [Config(Name = "score_id")]
    public long scoreId;
    [Config(Name = "reward_value")]
    public long rewardValue;
}

public class ConfigFortuneHeraldAllianceWarfare : ConfigBase<FortuneHeraldAllianceWarfareInfo>
{
    public FortuneHeraldAllianceWarfareInfo GetDataByGroupAndId(string groupId, long id)
    {
        // Returns the first row in list order that matches both keys, or null when no row does.
        return m_infoList.Find(x => x.allianceWarfareDropGroup == groupId && x.scoreId == id);
    }
}
