/*
 * Holds property definitions parsed from a raw table, indexed by string id and by internalId;
 * BuildDB replaces both dictionaries with ConfigParse output, and lookups before it run against
 * empty ones.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 属性定义表，按字符串ID或internalId取；取不到时为null。
/// </summary>
public class ConfigProperties
{
	Dictionary<string, PropertyDefinition> _datas = new Dictionary<string, PropertyDefinition>();
	Dictionary<long, PropertyDefinition> _dicByUniqueId = new Dictionary<long, PropertyDefinition>();

	public void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse();
		// A res that isn't a Hashtable parses as null and leaves both lookups empty.
		parse.Parse<PropertyDefinition, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
	}

	public PropertyDefinition this[string id]
	{
		get
		{
			PropertyDefinition info = null;
			if (id != null)
			{
				_datas.TryGetValue(id, out info);
			}
			return info;
		}
	}

	public PropertyDefinition this[long internalId]
	{
		get
		{
			PropertyDefinition info = null;
			_dicByUniqueId.TryGetValue(internalId, out info);
			return info;
		}
	}

	public bool Contains(string id)
	{
		return id != null && _datas.ContainsKey(id);
	}

	public bool Contains(long internalId)
	{
		return _dicByUniqueId.ContainsKey(internalId);
	}
}
