/*
 * Holds kingdom boss static records parsed from a Hashtable, indexed both by their "ID" string and
 * by a long key, with both maps filled together in BuildDB. Lookups need BuildDB to have run
 * first; Clear empties and nulls both maps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfigKingdomBoss
{
	public Dictionary<string, KingdomBossStaticInfo> datas;
	private Dictionary<long, KingdomBossStaticInfo> dicByUniqueId;
	private ConfigParse parse = new ConfigParse();

	public ConfigKingdomBoss() { }

	public void BuildDB(object res)
	{
		parse.Parse<KingdomBossStaticInfo, string>(res as Hashtable, "ID", out datas, out dicByUniqueId);
	}

	public void Clear()
	{
		if (datas != null)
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

	/// <summary>
	/// Reads the map directly, so it needs BuildDB to have run and Clear not to have run since.
	/// </summary>
	public bool Contains(long internalId)
	{
		return dicByUniqueId.ContainsKey(internalId);
	}

	public bool Contains(string id)
	{
		return datas.ContainsKey(id);
	}

	public KingdomBossStaticInfo GetItem(long internalId)
	{
		// The null check lets this overload return null, rather than throw, before BuildDB or
		// after Clear.
		if (dicByUniqueId != null && dicByUniqueId.ContainsKey(internalId))
        {
            return dicByUniqueId[internalId];
        }
		return null;
	}

	public KingdomBossStaticInfo GetItem(string id)
	{
		if (datas.ContainsKey(id))
        {
			return datas[id];
		}
		return null;
	}
}
