/*
 * Keeps payment level rows by string pay id, built by ConfigParse like the other IAP tables, and
 * turns a pay id into its level through Get.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 按字符串id取行；取不到时为null。
/// </summary>
public class ConfigIAPPaymentLevel
{
	Dictionary<string, IAPPaymentLevelInfo> _datas = new Dictionary<string, IAPPaymentLevelInfo>();
	Dictionary<long, IAPPaymentLevelInfo> _dicByUniqueId = new Dictionary<long, IAPPaymentLevelInfo>();

	public void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse();
		parse.Parse<IAPPaymentLevelInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
	}

	public IAPPaymentLevelInfo Get(string id)
	{
		IAPPaymentLevelInfo info = null;
		if (id != null)
		{
			_datas.TryGetValue(id, out info);
		}
		return info;
	}

	/// <summary>
	/// 支付ID所在的档位；不认识的支付ID为0。
	/// </summary>
	public int GetLevel(string payId)
	{
		IAPPaymentLevelInfo info = Get(payId);
		// Because 0 also stands for unknown, a row whose level is 0 looks the same as a missing
		// pay id.
		return info != null ? info.level : 0;
	}
}
