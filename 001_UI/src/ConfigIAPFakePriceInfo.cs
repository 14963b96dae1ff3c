/// <summary>
/// 价格表（iap_price）的一行：支付ID对应的价格。
/// </summary>
public class ConfigIAPFakePriceInfo
{
	/// <summary>
	/// Carries no Config attribute, unlike the columns below; this class does not derive from
	/// BaseInfo.
	/// </summary>
	public long internalId;
	[Config(Name = "id")]
	public string id;
	[Config(Name = "price")]
	public double price;
	[Config(Name = "cny")]
	public double cny;
	[Config(Name = "diamond")]
	public long diamond;
}
