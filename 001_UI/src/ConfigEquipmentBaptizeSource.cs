/*
 * Holds rows that tie an item to the places it can be obtained, each with a source type, a source
 * id, an icon and a visibility flag. A store fills these rows through ConfigParse into
 * dictionaries keyed by string id and by long internal id. The nested ActivityType and SourceType
 * structs hold only string constants and no instance data. GetDatas(itemID) collects the visible
 * sources of one item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EquipmentBaptizeSourceInfo
{
    public struct ActivityType
    {
        public const string FORTUNE_HERALD  = "fortune_herald";
        public const string DESTINY_SEAL    = "fate_seal";
        public const string DIY             = "diy";
        public const string REBATE_14_STAGE = "pay_rebate_14_stage";
    }

    public struct SourceType
    {
        public const string IAP_PACKAGE     = "iap_package";
        public const string ACTIVITY        = "activity";
    }

    public long internalId;
	[Config(Name = "id")]
	public string ID;
    [Config(Name = "item_id")]
    public long itemID;
    [Config(Name = "source_type")]
    public string sourceType; //途径类型
    [Config(Name = "source")]
    public string sourceID; //途径ID
   
    [Config(Name = "source_icon")]
    public string sourceIcon;
    [Config(Name = "icon_scaling")]
    public float iconScale;
    [Config(Name = "source_description")]
    public string sourceDes;//途径描述
    [Config(Name = "is_visible")]
    public int isVisible;


    /// <summary>
    /// Joins the Daily_reward texture folder path with sourceIcon on every read rather than storing
    /// the result.
    /// </summary>
    public string ImagePath
    {
        get
        {
            return "Texture/Daily_reward/" + sourceIcon;
        }
    }
}
	
public class ConfigEquipmentBaptizeSource
{
	private Dictionary<string, EquipmentBaptizeSourceInfo> datas;
	private Dictionary<long, EquipmentBaptizeSourceInfo> dicByUniqueId;
	private ConfigParse parse = new ConfigParse();

	public void BuildDB(object res)
	{
		parse.Parse<EquipmentBaptizeSourceInfo, string>(res as Hashtable, "ID", out datas, out dicByUniqueId);
	}

	public EquipmentBaptizeSourceInfo GetData(string id)
	{
		if(datas.ContainsKey (id))
		{
			return datas [id];
		}

		return null;
	}

	public EquipmentBaptizeSourceInfo GetData(long internalId)
	{
		if(dicByUniqueId.ContainsKey (internalId))
		{
			return dicByUniqueId [internalId];
		}

		return null;
	}

    /// <summary>
    /// Returns a new list of the rows whose itemID matches and whose isVisible is exactly 1, so 0,
    /// 2 or any other flag value hides a row. The order follows dictionary enumeration. An item
    /// with no visible source gives an empty list, never null.
    /// </summary>
    public List<EquipmentBaptizeSourceInfo> GetDatas(long itemID)
    {
        List<EquipmentBaptizeSourceInfo> list = new List<EquipmentBaptizeSourceInfo>();

        var info = dicByUniqueId.GetEnumerator();
        while (info.MoveNext())
        {
            if(info.Current.Value.itemID == itemID)
            {
                if(info.Current.Value.isVisible == 1)
                {
                    list.Add(info.Current.Value);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Clears and nulls both dictionaries; BuildDB must run again before any lookup.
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
