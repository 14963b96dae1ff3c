/*
 * Keeps price rows in two dictionaries filled by one ConfigParse pass over the loaded Hashtable.
 * Get uses the string-keyed one, and GetPriceInfos copies out the long-keyed one.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 按字符串id取行；取不到时为null。
/// </summary>
public class ConfigIAPPrice
{
	Dictionary<string, ConfigIAPFakePriceInfo> _datas = new Dictionary<string, ConfigIAPFakePriceInfo>();
	Dictionary<long, ConfigIAPFakePriceInfo> _dicByUniqueId = new Dictionary<long, ConfigIAPFakePriceInfo>();

	public void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse();
		parse.Parse<ConfigIAPFakePriceInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
	}

	public ConfigIAPFakePriceInfo Get(string id)
	{
		ConfigIAPFakePriceInfo info = null;
		if (id != null)
		{
			_datas.TryGetValue(id, out info);
		}
		return info;
	}

	/// <summary>
	/// 所有价格，按internalId顺序。
	/// </summary>
	public List<ConfigIAPFakePriceInfo> GetPriceInfos()
	{
		// Builds a new list on each call, so sorting it or removing from it leaves _dicByUniqueId
		// as it was.
		return new List<ConfigIAPFakePriceInfo>(_dicByUniqueId.Values);
	}
}
