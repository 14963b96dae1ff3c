/// <summary>
/// 每日充值礼包：id、价格档pay_id与折扣（百分比）。
/// </summary>
public class IAPDailyRechargePackage
{
    /// <summary>
    /// IAPDailyRechargePackagePayload.Decode fills these fields from each package row.
    /// </summary>
    public string id;
    public string payId;
    public long discount;
}
