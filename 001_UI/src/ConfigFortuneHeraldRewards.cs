/*
 * Lists the fortune herald reward entries for each layer, each entry with a grade, quality,
 * reward, value, count and weight.
 */
using System.Collections.Generic;

public class FortuneHeraldRewardsInfo : BaseInfo
{
    [Config(Name = "layer_id")]
    public long layerId;
    [Config(Name = "grade")]
    public long grade;
    [Config(Name = "quality")]
    public string quality;
    [Config(Name = "reward")]
    public long reward;
    [Config(Name = "value")]
    public long value;
    [Config(Name = "num")]
    public long num;
    [Config(Name = "weight")]
    public long weight;
}

public class ConfigFortuneHeraldRewards : ConfigBase<FortuneHeraldRewardsInfo>
{
    public List<FortuneHeraldRewardsInfo> GetRewardsInfoListByLayerId(long layerInternalId)
    {
        // layerId holds the layer row's internalId. Returns a new list, which is empty when that
        // layer has no entries.
        return m_infoList.FindAll(x => x.layerId == layerInternalId);
    }
}
