/// <summary>
/// 月卡的一行配置：pay_id为其价格档。
/// </summary>
public class IAPMonthCardInfo : BaseInfo
{
    [Config(Name = "pay_id")]
    public string payId;
}
