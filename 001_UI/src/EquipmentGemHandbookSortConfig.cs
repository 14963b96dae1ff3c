/*
 * Holds handbook sort categories from a config table and groups them for the handbook screens.
 * Each category belongs to a slot type, named by its slotType text, and to a suit, named by
 * suitName. GetDatasDict groups one slot type's categories by suit, and the other queries build on
 * it: suit names ordered by priority, per-suit lists in either priority order, or only the
 * categories of a battle or economy group. The group filter joins each category to the gem
 * handbook entries under its internal ID and to hero equipment configs, so those tables must be
 * loaded too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentGemHandbookSortInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "slot_type")]
    public string slotType;

    [Config(Name = "priority")]
    public int priority;

    [Config(Name = "name")]
    public string name;

    [Config(Name = "suit_name")]
    public string suitName;

    public string LocName { get { return Utils.XLAT(name); } }
    public string LocSuitName { get { return Utils.XLAT(suitName); } }

    [Config(Name = "advertising_icon")]
    public string advertisingIcon;

	public string AdvertisingImage
	{
		get
		{
			return string.IsNullOrEmpty(advertisingIcon) ? string.Empty : string.Empty + advertisingIcon;
		}
	}

    [Config(Name = "iap_id")]
    public long iapGroup;

    [Config(Name = "id_step_number")]
    public int stage;

    [Config(Name = "recommend_expend_score_min")]
    public long recommendExpendScoreMin;

    /// <summary>
    /// Starts as -1 before parsing.
    /// </summary>
    [Config(Name = "recommend_expend_score_max")]
    public long recommendExpendScoreMax = -1;
}

public class ConfigEquipmentGemHandbookSort
{
    private Dictionary<string, EquipmentGemHandbookSortInfo> m_DataByID; // id
    private Dictionary<long, EquipmentGemHandbookSortInfo> m_DataByInternalID; // internalId

    public void BuildDB(object result)
    {
        ConfigParse parse = new ConfigParse();
        parse.Parse<EquipmentGemHandbookSortInfo, string>(result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
    }

    public EquipmentGemHandbookSortInfo Get(string id)
    {
        EquipmentGemHandbookSortInfo info = null;
        m_DataByID.TryGetValue(id, out info);
        return info;
    }

    public EquipmentGemHandbookSortInfo Get(long internalId)
    {
        EquipmentGemHandbookSortInfo info = null;
        m_DataByInternalID.TryGetValue(internalId, out info);
        return info;
    }

	/// <summary>
	/// All categories regardless of slot type, by priority ascending.
	/// </summary>
	public List<EquipmentGemHandbookSortInfo> GetDatas()
	{
		List<EquipmentGemHandbookSortInfo> result = new List<EquipmentGemHandbookSortInfo>();
		foreach (var item in m_DataByID)
		{
			EquipmentGemHandbookSortInfo info = item.Value;
			result.Add(info);
		}

		result.Sort(Compare);
		return result;
	}

	public List<EquipmentGemHandbookSortInfo> GetDatas(GemConstant.SlotType slotType)
	{
		List<EquipmentGemHandbookSortInfo> result = new List<EquipmentGemHandbookSortInfo>();
		foreach (var item in m_DataByID)
		{
			EquipmentGemHandbookSortInfo info = item.Value;
			// Slot types match by enum member name, so config values must equal the names exactly.
			if (null != info && info.slotType == slotType.ToString())
			{
				result.Add(info);
			}
		}

		result.Sort(Compare);
		return result;
	}

	/// <summary>
	/// Takes the first, lowest-priority category of each suit and returns suit names from highest
	/// to lowest of those priorities. When two suits share a priority, only the one enumerated
	/// first is kept. Suits whose first priorities are 2 and 7 come out as the 7 suit, then the 2
	/// suit.
	/// </summary>
	public List<string> GetDatasSuitNames(GemConstant.SlotType slotType)
	{
		List<long> priorityS = new List<long>();
		Dictionary<string, List<EquipmentGemHandbookSortInfo>> dataterd = GetDatasDict(slotType);
		var priorityMapName = new Dictionary<long, string>();
		foreach (var item in dataterd)
		{
			List<EquipmentGemHandbookSortInfo> infoList = item.Value;
			if (infoList.Count > 0)
			{
				EquipmentGemHandbookSortInfo info = infoList[0];
				if (!priorityMapName.ContainsKey(info.priority))
				{
					priorityMapName.Add(info.priority, info.suitName);
					priorityS.Add(info.priority);
				}
			}
		}
		// Sort followed by Reverse gives descending priority.
		priorityS.Sort();
		priorityS.Reverse();
		List<string> result = new List<string>();
		for (int i = 0; i < priorityS.Count; i++)
		{
			long item = priorityS[i];
			result.Add(priorityMapName[item]);
		}
		return result;
	}

	public Dictionary<string, List<EquipmentGemHandbookSortInfo>> GetDatasDict(GemConstant.SlotType slotType)
	{
		Dictionary<string, List<EquipmentGemHandbookSortInfo>> result = new Dictionary<string, List<EquipmentGemHandbookSortInfo>>();
		foreach (var item in m_DataByID)
		{
			EquipmentGemHandbookSortInfo info = item.Value;
			if (null != info && info.slotType == slotType.ToString())
			{
				List<EquipmentGemHandbookSortInfo> infos = null;
				if (result.ContainsKey(info.suitName))
				{
					infos = result[info.suitName];
				}
				else
				{
					infos = new List<EquipmentGemHandbookSortInfo>();
					result.Add(info.suitName, infos);
				}
				infos.Add(info);
				// Re-sorting after each add keeps every suit's list in ascending priority.
				infos.Sort(Compare);
			}
		}

		return result;
	}

	/// <summary>
	/// The suits of the slot type, each suit's categories by priority (ascending, else descending).
	/// </summary>
	public Dictionary<string, List<EquipmentGemHandbookSortInfo>> GetDatasDictSortByPriority(GemConstant.SlotType slotType, bool ascending)
	{
		Dictionary<string, List<EquipmentGemHandbookSortInfo>> result = GetDatasDict(slotType);
		foreach (var item in result)
		{
			item.Value.Sort((a, b) => ascending ? Compare(a, b) : Compare(b, a));
		}
		return result;
	}

	/// <summary>
	/// The suits of the slot type whose categories hold pieces of the group: a category is a
	/// battle one when its pieces lean to battle (tendency 0 or 2), an economy one for 1 or 3.
	/// </summary>
	public Dictionary<string, List<EquipmentGemHandbookSortInfo>> GetDatasDict(GemConstant.SlotType slotType, EquipmentLordGroupVO.GroupType groupType)
	{
		Dictionary<string, List<EquipmentGemHandbookSortInfo>> result = new Dictionary<string, List<EquipmentGemHandbookSortInfo>>();
		foreach (var item in GetDatasDict(slotType))
		{
			List<EquipmentGemHandbookSortInfo> infos = item.Value.FindAll(x => GetGroupType(x) == groupType);
			if (infos.Count > 0)
			{
				result.Add(item.Key, infos);
			}
		}
		return result;
	}

	/// <summary>
	/// Goes through the handbook entries of the category and their hero equipment configs. Entries
	/// without a config, or with a tendency other than 0 to 3, are skipped; the last qualifying
	/// entry decides, and None remains when none qualifies.
	/// </summary>
	private static EquipmentLordGroupVO.GroupType GetGroupType(EquipmentGemHandbookSortInfo info)
	{
		EquipmentLordGroupVO.GroupType groupType = EquipmentLordGroupVO.GroupType.None;
		foreach (EquipmentGemHandbookInfo handbookInfo in ConfigManager.inst.DB_GemHandbook.GetBySort(info.internalId))
		{
			// Looks up the hero equipment table for every slot type.
			ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(handbookInfo.id);
			if (equipmentInfo == null)
				continue;
			if (equipmentInfo.tendency == 1 || equipmentInfo.tendency == 3)
				groupType = EquipmentLordGroupVO.GroupType.Economy;
			else if (equipmentInfo.tendency == 0 || equipmentInfo.tendency == 2)
				groupType = EquipmentLordGroupVO.GroupType.Battle;
		}
		return groupType;
	}

	/// <summary>
	/// Ascending by priority; Math.Sign reduces the difference to -1, 0 or 1.
	/// </summary>
	private int Compare(EquipmentGemHandbookSortInfo a, EquipmentGemHandbookSortInfo b)
	{
		return Math.Sign(a.priority - b.priority);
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
