/*
 * Holds gem handbook entries parsed from a config table and looks them up by string id, by
 * internal id, or by sort id. BuildDB fills both dictionaries and must run before any lookup;
 * Clear drops them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class EquipmentGemHandbookInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "sort_id")]
    public string sortId;

    [Config(Name = "priority")]
    public int priority;

    [Config(Name = "name")]
    public string name;

    public string LocName { get { return Utils.XLAT(name); } }
}

public class ConfigEquipmentGemHandbook
{
    private Dictionary<string, EquipmentGemHandbookInfo> m_DataByID; // id
    private Dictionary<long, EquipmentGemHandbookInfo> m_DataByInternalID; // internalId

    public void BuildDB(object result)
    {
        ConfigParse parse = new ConfigParse();
        parse.Parse<EquipmentGemHandbookInfo, string>(result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
    }

    public EquipmentGemHandbookInfo Get(string id)
    {
        EquipmentGemHandbookInfo info = null;
        // Returns null when the id is absent.
        m_DataByID.TryGetValue(id, out info);
        return info;
    }

	/// <summary>
	/// The number is compared as text with each entry's sortId, so 5 matches "5" but not "05".
	/// Results come back by priority ascending.
	/// </summary>
	public List<EquipmentGemHandbookInfo> GetBySort(long sort_id)
	{
		List<EquipmentGemHandbookInfo> result = new List<EquipmentGemHandbookInfo>();
		string sortId = sort_id.ToString();
		foreach (var item in m_DataByID)
		{
			EquipmentGemHandbookInfo info = item.Value;
			if (null != info && info.sortId == sortId)
			{
				result.Add(info);
			}
		}

		result.Sort(Compare);
		return result;
	}

	private int Compare(EquipmentGemHandbookInfo a, EquipmentGemHandbookInfo b)
	{
		// Math.Sign reduces the priority difference to -1, 0 or 1.
		return Math.Sign(a.priority - b.priority);
	}

    public EquipmentGemHandbookInfo Get(long internalId)
    {
        EquipmentGemHandbookInfo info = null;
        m_DataByInternalID.TryGetValue(internalId, out info);
        return info;
    }

    /// <summary>
    /// After Clear, lookups need another BuildDB call.
    /// </summary>
    public void Clear()
    {
        if (m_DataByID != null)
        {
            m_DataByID.Clear();
            m_DataByID = null;
        }

        if (m_DataByInternalID != null)
        {
            m_DataByInternalID.Clear();
            m_DataByInternalID = null;
        }
    }
}
