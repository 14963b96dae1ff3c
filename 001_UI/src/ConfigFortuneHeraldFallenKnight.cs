/// <summary>
/// Maps fallen knight drop rows, pairing a drop group and a score id with a reward value.
/// </summary>
public class FortuneHeraldFallenKnightInfo : BaseInfo
{
    [Config(Name = "fallen_knight_drop_group")]
    public string fallenKnightDropGroup;
    [Config(Name = "score_id")]
    public long scoreId;
    [Config(Name = "reward_value")]
    public long rewardValue;
}

public class ConfigFortuneHeraldFallenKnight : ConfigBase<FortuneHeraldFallenKnightInfo>
{
    public FortuneHeraldFallenKnightInfo GetDataByGroupAndScoreId(string groupId, long scoreInternalId)
    {
        // Returns the first row in list order that matches both the group and the score id, or
        // null.
        return m_infoList.Find(x => x.fallenKnightDropGroup == groupId && x.scoreId == scoreInternalId);
    }
}
