/// <summary>
/// Maps magic tower drop rows, pairing a drop group and a tower id with a per-minute reward rate.
/// GetDataByGroupAndId returns the first match, or null.
/// </summary>
public class FortuneHeraldMagicTowerInfo : BaseInfo
{
    [Config(Name = "magic_tower_drop_group")]
    public string magicTowerDropGroup;
    [Config(Name = "magic_tower_id")]
    public long magicTowerId;
    [Config(Name = "reward_value_per_min")]
    public double rewardValuePerMin;
}

public class ConfigFortuneHeraldMagicTower : ConfigBase<FortuneHeraldMagicTowerInfo>
{
    public FortuneHeraldMagicTowerInfo GetDataByGroupAndId(string groupId, long id)
    {
        return m_infoList.Find(x => x.magicTowerDropGroup == groupId && x.magicTowerId == id);
    }
}
