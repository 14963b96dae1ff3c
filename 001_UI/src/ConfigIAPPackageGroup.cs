/*
 * Same layout as the package table: ConfigParse fills a string-keyed and a long-keyed dictionary,
 * and Get consults only the string one.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 按字符串id取行；取不到时为null。
/// </summary>
public class ConfigIAPPackageGroup
{
	Dictionary<string, IAPPackageGroupInfo> _datas = new Dictionary<string, IAPPackageGroupInfo>();
	Dictionary<long, IAPPackageGroupInfo> _dicByUniqueId = new Dictionary<long, IAPPackageGroupInfo>();

	public void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse();
		parse.Parse<IAPPackageGroupInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
	}

	public IAPPackageGroupInfo Get(string id)
	{
		IAPPackageGroupInfo info = null;
		if (id != null)
		{
			// TryGetValue leaves info null on a miss, so it can be returned as is.
			_datas.TryGetValue(id, out info);
		}
		return info;
	}
}
