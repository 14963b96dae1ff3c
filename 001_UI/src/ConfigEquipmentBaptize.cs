/*
 * Holds one equipment baptize config row per EquipmentBaptizeInfo, plus a store that loads the
 * rows once and answers lookups. BuildDB hands the raw Hashtable to ConfigParse, which fills two
 * dictionaries over the same rows: one keyed by string id and one keyed by long internal id.
 * BuildDB must run before any lookup, because the dictionaries are only assigned there. After
 * Clear drops both dictionaries, BuildDB must run again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EquipmentBaptizeInfo
{
    public long internalId;
	[Config(Name = "id")]
	public string ID;
    [Config(Name = "equip_id")]
    public long equipmentID;
    [Config(Name = "baptize_group_1")]
    public long baptize_group_1; //洗练条目组
    [Config(Name = "baptize_group_2")]
    public long baptize_group_2;
    [Config(Name = "baptize_group_3")]
    public long baptize_group_3;
    [Config(Name = "baptize_group_4")]
    public long baptize_group_4;
    [Config(Name = "normal_score")]
    public float normalScore;
    [Config(Name = "special_score")]
    public float specialScore;
    [Config(Name = "normal_item_id_1")]
    public long normal_item_id_1; //普通洗练消耗
    [Config(Name = "normal_item_value_1")]
    public int normal_item_value_1;
    [Config(Name = "special_item_id_1")]
    public long special_item_id_1; //普通装备特殊洗练消耗
    [Config(Name = "special_item_value_1")]
    public int special_item_value_1;
    [Config(Name = "special_item_id_2")]
    public long special_item_id_2; //传奇装备特殊洗练消耗
    [Config(Name = "special_item_value_2")]
    public int special_item_value_2;
    [Config(Name = "reset_gold_consume")]
    public int reset_gold_consume;//装备重铸金币
    [Config(Name = "reset_return_id_1")]
    public int reset_return_id_1; //返还金币
    [Config(Name = "reset_return_magnification_1")]
    public float reset_return_magnification_1; // 返还倍倍率

    /// <summary>
    /// Backing list that every read of EquipmentGroupList reuses, so no new list is allocated per
    /// call.
    /// </summary>
    private List<long> equipmentGroupList = new List<long> ();

    /// <summary>
    /// Rebuilt on each get from the four group fields, keeping slot order and skipping zero as an
    /// empty slot; groups 101, 0, 205, 0 give [101, 205]. The same list instance comes back each
    /// time, so a list a caller kept changes on the next read.
    /// </summary>
    public List<long> EquipmentGroupList
    {
        get
        {
            equipmentGroupList.Clear ();

            if(baptize_group_1 != 0)
            {
                equipmentGroupList.Add (baptize_group_1);
            }

            if(baptize_group_2 != 0)
            {
                equipmentGroupList.Add (baptize_group_2);
            }

            if(baptize_group_3 != 0)
            {
                equipmentGroupList.Add (baptize_group_3);
            }

            if(baptize_group_4 != 0)
            {
                equipmentGroupList.Add (baptize_group_4);
            }

            return equipmentGroupList;
        }
    }
}
	
public class ConfigEquipmentBaptize
{
	private Dictionary<string, EquipmentBaptizeInfo> datas;
	private Dictionary<long, EquipmentBaptizeInfo> dicByUniqueId;
	private ConfigParse parse = new ConfigParse();

	public void BuildDB(object res)
	{
		parse.Parse<EquipmentBaptizeInfo, string>(res as Hashtable, "ID", out datas, out dicByUniqueId);
	}

	public EquipmentBaptizeInfo GetData(string id)
	{
		if(datas.ContainsKey (id))
		{
			return datas [id];
		}

		return null;
	}

	public EquipmentBaptizeInfo GetData(long internalId)
	{
		if(dicByUniqueId.ContainsKey (internalId))
		{
			return dicByUniqueId [internalId];
		}

		return null;
	}

    /// <summary>
    /// Linear scan that returns the first row whose equipmentID matches, or null. If several rows
    /// match, the one returned follows the dictionary's enumeration order.
    /// </summary>
    public EquipmentBaptizeInfo GetDataByEquipmentID(long equipmentID)
    {
        EquipmentBaptizeInfo info = null;

        var enumerator = dicByUniqueId.GetEnumerator ();

        while(enumerator.MoveNext ())
        {
            if(enumerator.Current.Value.equipmentID == equipmentID)
            {
                info = enumerator.Current.Value;
                break;
            }
        }

        return info;
    }

	/// <summary>
	/// Copies every row into a new list on each call, so callers may reorder or trim it without
	/// touching the store.
	/// </summary>
	public List<EquipmentBaptizeInfo> GetDatas()
	{
		List<EquipmentBaptizeInfo> tempList = new List<EquipmentBaptizeInfo> ();

		var enumerator = dicByUniqueId.GetEnumerator ();

		while(enumerator.MoveNext ())
		{
			tempList.Add (enumerator.Current.Value);
		}

		return tempList;
	}

    /// <summary>
    /// Empties both dictionaries and sets them to null; the null checks let Clear run twice or
    /// before BuildDB.
    /// </summary>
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
