/// <summary>
/// Maps alliance 1v1 drop rows, each tying a drop group and a score id to a reward value.
/// GetDataByGroupAndId returns the first row that matches both keys, or null.
/// </summary>
public class FortuneHeraldAlliance1v1Info : BaseInfo
{
    [Config(Name = "alliance_1v1_drop_group")]
    public string alliance1v1DropGroup;
    [Config(Name = "score_id")]
    public long scoreId;
    [Config(Name = "reward_value")]
    public long rewardValue;
}

public class ConfigFortuneHeraldAlliance1v1 : ConfigBase<FortuneHeraldAlliance1v1Info>
{
    public FortuneHeraldAlliance1v1Info GetDataByGroupAndId(string groupId, long id)
    {
        return m_infoList.Find(x => x.alliance1v1DropGroup == groupId && x.scoreId == id);
    }
}
