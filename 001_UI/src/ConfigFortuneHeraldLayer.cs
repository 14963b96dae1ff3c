/*
 * Defines the layers of a fortune herald group: a layer number, reset and progression counts, a
 * cost, and a weighted special reward. A layer links to its group through the group's internalId,
 * so GetAllLayerInfo first resolves the string group id through the group table.
 */
using System.Collections.Generic;

public class FortuneHeraldLayerInfo : BaseInfo
{
    [Config(Name = "group_id")]
    public long groupId;
    [Config(Name = "layer")]
    public long layer;
    [Config(Name = "reset_times")]
    public long resetTimes;
    [Config(Name = "times_to_next")]
    public long timesToNext;
    [Config(Name = "name")]
    public string name;
    [Config(Name = "ui")]
    public string ui;
    [Config(Name = "cost_item_value")]
    public long costItemValue;
    [Config(Name = "special_reward_id")]
    public long specialRewardId;
    [Config(Name = "special_reward_value")]
    public long specialRewardValue;
    [Config(Name = "special_reward_weight")]
    public long specialRewardWeight;
}

public class ConfigFortuneHeraldLayer : ConfigBase<FortuneHeraldLayerInfo>
{
    public List<FortuneHeraldLayerInfo> GetAllLayerInfo(string groupId)
    {
        FortuneHeraldGroupInfo groupInfo = ConfigManager.inst.DB_FortuneHeraldGroup.GetData(groupId);
        // An unknown group id returns null, not an empty list. A known group with no layers
        // returns an empty list.
        if(groupInfo != null)
        {
            long groupInternalId = groupInfo.internalId;
            return m_infoList.FindAll(x => x.groupId == groupInternalId);
        }
        return null;
    }

    /// <summary>
    /// Ignores the group. It returns the first row in list order with this layer number across all
    /// groups, or null.
    /// </summary>
    public FortuneHeraldLayerInfo GetByLayer(long layer)
    {
        for(int i=0;i<m_infoList.Count;++i)
        {
            if(m_infoList[i].layer == layer)
            {
                return m_infoList[i];
            }
        }
        return null;
    }
}
