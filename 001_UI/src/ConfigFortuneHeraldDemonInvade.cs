/// <summary>
/// Maps demon invasion drop rows, pairing a drop group and a score id with a reward value.
/// </summary>
public class FortuneHeraldDemonInvadeInfo : BaseInfo
{
    [Config(Name = "demon_invade_drop_group")]
    public string demonInvadeDropGroup;
    [Config(Name = "score_id")]
    public long scoreId;
    [Config(Name = "reward_value")]
    public long rewardValue;
}

public class ConfigFortuneHeraldDemonInvade : ConfigBase<FortuneHeraldDemonInvadeInfo>
{
    public FortuneHeraldDemonInvadeInfo GetDataByGroupAndScoreId(string groupId, long scoreInternalId)
    {
        // Returns the first row in list order that matches the group and the score id, or null if
        // none does.
        return m_infoList.Find(x => x.demonInvadeDropGroup == groupId && x.scoreId == scoreInternalId);
    }
}
