using System.Collections.Generic;


/// <summary>
/// 黄金宝箱道具随机信息
/// </summary>
public class GoldenBoxDropInfo : BaseInfo
{
    /// <summary>
    /// 所属组别
    /// </summary>
    [Config(Name = "reward_group")]
    public string rewardGroup;
    /// <summary>
    /// 道具分类Id
    /// </summary>
    [Config(Name = "item_id")]
    public long itemInternalId;
    /// <summary>
    /// 随机奖励数量
    /// </summary>
    [Config(Name = "reward_num")]
    public long rewardNum;
    /// <summary>
    /// 随机权重值
    /// </summary>
    [Config(Name = "weight")]
    public long weight;
    /// <summary>
    /// 显示位置
    /// </summary>
    [Config(Name = "show_location")]
    public long showLocation;
    /// <summary>
    /// 显示特效
    /// </summary>
    [Config(Name = "show_effect")]
    public long showEffect;
}

/// <summary>
/// 黄金宝箱道具随机信息配置表
/// </summary>
public class ConfigGoldenBoxDrop : ConfigBase<GoldenBoxDropInfo>
{
    /// <summary>
    /// 根据组名获取随机信息
    /// </summary>
    /// <param name="rewardGroup"></param>
    /// <returns></returns>
    public List<GoldenBoxDropInfo> GetInfoListByRewardGroup(string rewardGroup)
    {
        // 返回新列表，无匹配时为空列表
        return m_infoList.FindAll(x => x.rewardGroup == rewardGroup);
    }
    /// <summary>
    /// 根据组别和道具内部id获取随机信息
    /// </summary>
    /// <param name="itemInternalId"></param>
    /// <param name="rewardGroup"></param>
    /// <returns></returns>
    public GoldenBoxDropInfo GetDataByItemInternalId(long itemInternalId, string rewardGroup)
    {
        // 同组内若有重复道具，只返回第一条；无匹配返回null
        return m_infoList.Find(x => x.itemInternalId == itemInternalId && x.rewardGroup == rewardGroup);
    }
}
