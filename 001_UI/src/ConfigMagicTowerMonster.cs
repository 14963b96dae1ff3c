/*
 * Holds a monster table built from a Hashtable resource and answers lookups by string ID or by
 * long internal id. BuildDB fills both dictionaries through ConfigParse and must run before either
 * GetData overload. Clear empties and drops them, so lookups need another BuildDB first.
 */
using System;
using System.Collections;
using System.Collections.Generic;   

public class ConfigMagicTowerMonster
{
    
	// 数据表
    private Dictionary<string, MagicTowerMonsterInfo> datas;
    private Dictionary<long, MagicTowerMonsterInfo> dicByUniqueId;
    private List<int> _costItems;
    
    private ConfigParse parse = new ConfigParse();
    
    public ConfigMagicTowerMonster()
	{                
	}

    public void BuildDB(object res)
    {
		
		// The "ID" field name and string key type go to the parser. Both dictionaries are out
		// parameters, so each call replaces the earlier tables instead of merging. A res that is
		// not a Hashtable reaches Parse as null.
		parse.Parse<MagicTowerMonsterInfo, string> (res as Hashtable, "ID", out datas, out dicByUniqueId);        
    }

    private int SortDelegate(ItemStaticInfo a, ItemStaticInfo b)
    {
        return a.Priority.CompareTo(b.Priority);
    }		

    public MagicTowerMonsterInfo GetData(string id)
    {
        // A missing key gives null rather than an exception.
        if (datas.ContainsKey(id))
        {
            return datas[id];
        }

        return null;
    }

    public MagicTowerMonsterInfo GetData(long internalId)
    {
        if (dicByUniqueId.ContainsKey(internalId))
        {
            return dicByUniqueId[internalId];
        }
        
        return null;
    }

    public void Clear()
    {
        if(datas != null)
        {
            datas.Clear();
            datas = null;
        }

        if (dicByUniqueId != null)
        {
            dicByUniqueId.Clear();
            dicByUniqueId = null;
        }       
    }    
}
