/*
 * Fills two dictionaries from the loaded Hashtable through ConfigParse: one keyed by the string
 * column id and one long-keyed. Get reads only the first, and a null id gives null without a
 * lookup.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 按字符串id取行；取不到时为null。
/// </summary>
public class ConfigIAPPackage
{
	Dictionary<string, IAPPackageInfo> _datas = new Dictionary<string, IAPPackageInfo>();
	Dictionary<long, IAPPackageInfo> _dicByUniqueId = new Dictionary<long, IAPPackageInfo>();

	public void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse();
		parse.Parse<IAPPackageInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
	}

	public IAPPackageInfo Get(string id)
	{
		IAPPackageInfo info = null;
		if (id != null)
		{
			_datas.TryGetValue(id, out info);
		}
		return info;
	}
}
