/// <summary>
/// 新支付档位表（iap_payment_level_new）的一行：档位对应的支付ID与档位等级。
/// </summary>
public class IAPPaymentLevelInfoNew : BaseInfo
{
	[Config(Name = "pay_id")]
	public string pay_id;
	/// <summary>
	/// The level as a long, where the older table uses an int.
	/// </summary>
	[Config(Name = "payment_level")]
	public long payment_level;
}
