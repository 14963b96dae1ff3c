/// <summary>
/// 新支付档位表：按档位的internalId取行；取不到时为null。
/// </summary>
public class ConfigIAPPaymentLevelNew : ConfigBase<IAPPaymentLevelInfoNew>
{
	public IAPPaymentLevelInfoNew Get(long internalId)
	{
		// Passes the internalId straight to ConfigBase's GetData and adds no checks.
		return GetData(internalId);
	}
}
