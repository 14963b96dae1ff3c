/*
 * Holds baptize group rows, each carrying a level limit, plus a store that BuildDB fills through
 * ConfigParse into one dictionary keyed by string id and one keyed by long internal id. GetData
 * returns null for an unknown key. Lookups need BuildDB first, and after Clear nulls both
 * dictionaries, BuildDB must run again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EquipmentBaptizeGroupInfo
{
    public long internalId;
	[Config(Name = "id")]
	public string ID;
    [Config(Name = "level_limit")]
    public int levelLimit; //等级限制
}
	
public class ConfigEquipmentBaptizeGroup
{
	private Dictionary<string, EquipmentBaptizeGroupInfo> datas;
	private Dictionary<long, EquipmentBaptizeGroupInfo> dicByUniqueId;
	private ConfigParse parse = new ConfigParse();

	public void BuildDB(object res)
	{
		parse.Parse<EquipmentBaptizeGroupInfo, string>(res as Hashtable, "ID", out datas, out dicByUniqueId);
	}

	public EquipmentBaptizeGroupInfo GetData(string id)
	{
		if(datas.ContainsKey (id))
		{
			return datas [id];
		}

		return null;
	}

	public EquipmentBaptizeGroupInfo GetData(long internalId)
	{
		if(dicByUniqueId.ContainsKey (internalId))
		{
			return dicByUniqueId [internalId];
		}

		return null;
	}

    public void Clear()
    {
        if (null != datas)
        {
            datas.Clear();
            datas = null;
        }

        if (null != dicByUniqueId)
        {
            dicByUniqueId.Clear();
            dicByUniqueId = null;
        }
    }
}
