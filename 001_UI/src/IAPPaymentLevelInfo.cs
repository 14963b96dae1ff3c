/// <summary>
/// 支付档位表（iap_payment_level）的一行：支付ID所在的档位。
/// </summary>
public class IAPPaymentLevelInfo
{
	/// <summary>
	/// Unlike the fields below, it has no config column attribute.
	/// </summary>
	public long internalId;
	[Config(Name = "id")]
	public string id;
	[Config(Name = "level")]
	public int level;
}
