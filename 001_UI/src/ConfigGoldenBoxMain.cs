/// <summary>
/// 黄金宝箱活动配置
/// </summary>
public class GoldenBoxMainInfo : BaseInfo
{
    /// <summary>
    /// 每次抽取道具消耗值
    /// </summary>
    [Config(Name = "item_req_value")]
    public long itemReqValue;
    /// <summary>
    /// 每日免费抽取次数
    /// </summary>
    [Config(Name = "daily_free_times")]
    public long dailyfreeTimes;
    /// <summary>
    /// 道具随机组
    /// </summary>
    [Config(Name = "reward_group")]
    public string rewardGroup;
    /// <summary>
    /// 每抽一次获得的排行榜积分
    /// </summary>
    [Config(Name = "reward_score")]
    public long rewardScore;
    /// <summary>
    /// 10连抽价格换算比（折扣）
    /// </summary>
    [Config(Name = "ten_price_rate")]
    public long tenPriceRate;
}

/// <summary>
/// 黄金宝箱配置表
/// </summary>
public class ConfigGoldenBoxMain : ConfigBase<GoldenBoxMainInfo>
{

}
