/*
 * Builds a chest tooltip as an ordered list of entries, text labels and icon-with-description
 * rows, then clones a template for each entry into one of four UI tables. SetData resets the slot
 * counter, fills _TipDataList through FillData_honor_pass_treasure_v2 from the chest's compose
 * data and the reward rows it points to, and CreateItemList turns entries into UI in list order.
 * GetCurrentTable hands out tables by a running count, so entries fill the main table and overflow
 * into three sub-tables. A probability link label is appended last when enabled and the chest
 * chance URL is valid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for tooltip entries: each subclass constructor sets _Type, and CreateItem picks the UI
/// template by that value.
/// </summary>
public class
RichTipBase
{
	protected eRichTipType _Type;
	
	public
	RichTipBase()
	{
	}
	
	/// <summary>
	/// Hides object.GetType with the same signature, so calls through a RichTipBase reference
	/// return the entry kind, not the runtime System.Type.
	/// </summary>
	public eRichTipType
	GetType()
	{
		return _Type;
	}
}

public class
RichTipLabel:
RichTipBase
{
	public string _Label;

	public 
	RichTipLabel(string label)
	{
		_Type = eRichTipType.e_RT_Label;
		_Label = label;
	}
}

/// <summary>
/// Its two constructors each take one form of item id and resolve the other from DB_Items, so both
/// ids are filled either way; CreateItem_IconDesc uses the string id for the image and the numeric
/// id as icon data.
/// </summary>
public class
RichTipIconDesc:
RichTipBase
{
	public long _ItemInterId;
	public string _ItemId;
	public string _Desc;
	
	public
	RichTipIconDesc(long itemInterId, string desc)
	{
		_Type = eRichTipType.e_RT_ItemIconDesc;
		_ItemInterId = itemInterId;
		_Desc = desc;
		_ItemId = ConfigManager.inst.DB_Items.GetItem(_ItemInterId).ID;
	}
	
	public 
	RichTipIconDesc(string itemId, string desc)
	{
		_Type = eRichTipType.e_RT_ItemIconDesc;
		_ItemId = itemId;
		_Desc = desc;
		_ItemInterId = ConfigManager.inst.DB_Items.IdToInterId(_ItemId);
	}
}

/// <summary>
/// Has no fields of its own; CreateItem builds nothing for this kind, though it still uses up a
/// table slot.
/// </summary>
public class
RichTipHorCutOff:
RichTipBase
{
	public
	RichTipHorCutOff():
	base()
	{
		_Type = eRichTipType.e_RT_HorCutOff;
	}
}

public class
ItemTipRichCombineInfo:
ItemTipBaseInfo
{
	public UITable _MainTable;
	public UITable _SubTable_1;
	public UITable _SubTable_2;
	public UITable _SubTable_3;
	public Icon _IconTemplate;
	public UILabel _ProbabilityTemplate;
	public UILabel _RowLabelTemplate;

	/// <summary>
	/// Table capacities with cumulative bounds: with 8/10/10, entries 1-8 go to the main table,
	/// 9-18 to sub-table 1, 19-28 to sub-table 2 and the rest to sub-table 3.
	/// </summary>
	protected int _MainTableMaxCnt = 8;
	protected int _SubTable_1_MaxCnt = 10;
	protected int _SubTable_2_MaxCnt = 10;

	/// <summary>
	/// Number of slots handed out so far by GetCurrentTable; SetData resets it to 0 before
	/// building.
	/// </summary>
	protected int _AllItemCnt;
	protected bool _ShowProballity;
	
	protected List<RichTipBase> _TipDataList = new List<RichTipBase>();

	/// <summary>
	/// Values of HonorPassTreasureInfo.chance_magnitude, turned into localized chance words by
	/// GetDropChanceDesc.
	/// </summary>
	private const int LOW_CHANCE = 1;
	private const int LOWER_CHANCE = 2;
	private const int MEDIUM_CHANCE = 3;
	private const int HIGHER_CHANCE = 4;
	private const int HIGH_CHANCE = 5;
	private const int DEFINITE_CHANCE = 6;

	public 
	ItemTipRichCombineInfo()
	{
	}

	/// <summary>
	/// Returns the sub-tables that have at least one child; the main table is never included.
	/// </summary>
	public List<GameObject>
	GetSubContents()
	{
		List<GameObject> ret = new List<GameObject>();
		if(_SubTable_1.transform.childCount > 0)
		{
			ret.Add(_SubTable_1.gameObject);
		}

		if(_SubTable_2.transform.childCount > 0)
		{
			ret.Add(_SubTable_2.gameObject);
		}
		
		if(_SubTable_3.transform.childCount > 0)
		{
			ret.Add(_SubTable_3.gameObject);
		}

		return ret;
	}

	public override void
	SetData(long itemId)
	{
		base.SetData(itemId);

		_AllItemCnt = 0;

		FillData_honor_pass_treasure_v2(itemId);

		CreateItemList();
	}
	
	protected void
	CreateItemList()
	{
		// GetCurrentTable is called once per entry, even for kinds CreateItem ignores, so every
		// entry takes a slot.
		foreach(var itemData in _TipDataList)
		{
			UITable curTable = GetCurrentTable();
			CreateItem(itemData, curTable);
		}

		CreateProbability();
	}

	private void
	CreateProbability()
	{
		if(!_ShowProballity)
		{
			return;
		}

		ItemStaticInfo _item = ConfigManager.inst.DB_Items.GetItem(internalId);
		ChanceUrl? chestUrl = ProbabilityManager.Instance.GetChestChanceUrl();
		// The label takes the next slot after all entries and shows the sub-URL wrapped in
		// [u]...[-] markup.
		if(chestUrl != null && chestUrl.Value.valid == true)
		{
			UITable curTable = GetCurrentTable();

			var go = Utils.DuplicateGOB(_ProbabilityTemplate.gameObject, curTable.transform);
			go.SetActive(true);
			var probabilityLabel = go.GetComponent<UILabel>();
			probabilityLabel.text = string.Format("[u]{0}[-]", ProbabilityManager.Instance.GetSubUrl(chestUrl.Value.url));
		}
	}

	/// <summary>
	/// Increments before choosing, so the first call returns the main table; the 9th call gives 9
	/// &gt; 8 and 9 &lt;= 18, hence _SubTable_1.
	/// </summary>
	protected UITable
	GetCurrentTable()
	{
		_AllItemCnt++;
		if(_AllItemCnt <= _MainTableMaxCnt)
		{
			return _MainTable;
		}
		else if(_AllItemCnt <= _MainTableMaxCnt + _SubTable_1_MaxCnt)
		{
			return _SubTable_1;
		}
		else if(_AllItemCnt <= _MainTableMaxCnt + _SubTable_1_MaxCnt + _SubTable_2_MaxCnt)
		{
			return _SubTable_2;
		}
		else
		{
			return _SubTable_3;
		}
	}

	protected void
	CreateItem(RichTipBase itemData, UITable curTable)
	{
		switch(itemData.GetType())
		{
			case eRichTipType.e_RT_Label:
				CreateItem_Label(itemData as RichTipLabel, curTable);
				break;
			
			case eRichTipType.e_RT_ItemIconDesc:
				CreateItem_IconDesc(itemData as RichTipIconDesc, curTable);
				break;
			
			// Time labels and cut-offs create no UI here.
			case eRichTipType.e_RT_TimeLabel:
				break;
			
			case eRichTipType.e_RT_HorCutOff:
				break;
			
		}
	}

	protected void
	CreateItem_IconDesc(RichTipIconDesc itemData, UITable curTable)
	{
		if(itemData == null)
		{
			return ;
		}

		GameObject curTableGo = curTable.gameObject;

		ItemStaticInfo rwdItemInfo = ConfigManager.inst.DB_Items.GetItem(itemData._ItemId);
		var rwdItemObj = Utils.DuplicateGOB(_IconTemplate.gameObject, curTableGo.transform);
		rwdItemObj.SetActive(true);
		var rwdItem = rwdItemObj.GetComponent<Icon>();
		rwdItem.StopAutoFillName();
		var iconData = new IconData(rwdItemInfo.ImagePath, itemData._Desc);
		iconData.Data = itemData._ItemInterId;
		rwdItem.FeedData((IComponentData)iconData);
	}

	protected void
	CreateItem_Label(RichTipLabel itemData, UITable curTable)
	{
		if(itemData == null)
		{
			return ;
		}

		GameObject curTableGo = curTable.gameObject;

		var rwdItemObj = Utils.DuplicateGOB(_RowLabelTemplate.gameObject, curTableGo.transform);
		rwdItemObj.SetActive(true);
		var curLabel = rwdItemObj.GetComponent<UILabel>();
		curLabel.text = itemData._Label;
	}

	/// <summary>
	/// Builds a description label, a header with one row per distinct item Type in prop_items, then
	/// a header with one row per distinct Type in prop_fixed_slots.
	/// </summary>
	protected void
	FillData_honor_pass_treasure(long itemInterId)
	{
		_MainTableMaxCnt = 8;
		_SubTable_1_MaxCnt = 10;
		_SubTable_2_MaxCnt = 10;

		_ShowProballity = true;

		long[] prop_items, prop_fixed_slots, prop_random_slots, prop_fixed_extra_slots;

		SeasonTicketManager.Instance.GetAllDropItemIDs(
			itemInterId,
			false,
			out prop_items,
			out prop_fixed_slots,
			out prop_random_slots,
			out prop_fixed_extra_slots);

		// Keeps only the first item of each Type, so two gems in prop_items give a single row.
		List<ItemStaticInfo> fixedItems = new List<ItemStaticInfo>();
		for(int i = 0; i < prop_items.Length; i++)
		{
			ItemStaticInfo tempItem = ConfigManager.inst.DB_Items.GetItem(prop_items[i]);
			bool isExist = false;
			foreach(ItemStaticInfo tempInfo in fixedItems)
			{
				if(tempInfo.Type == tempItem.Type)
				{
					isExist = true;
					break;
				}
			}

			if(isExist == false)
			{
				fixedItems.Add(tempItem);
			}
		}

		List<ItemStaticInfo> randomItems = new List<ItemStaticInfo>();
		for(int i = 0; i < prop_fixed_slots.Length; i++)
		{
			ItemStaticInfo tempItem = ConfigManager.inst.DB_Items.GetItem(prop_fixed_slots[i]);
			bool isExist = false;
			foreach(ItemStaticInfo tempInfo in randomItems)
			{
				if(tempInfo.Type == tempItem.Type)
				{
					isExist = true;
					break;
				}
			}

			if(isExist == false)
			{
				randomItems.Add(tempItem);
			}
		}

		SeasonTicketActivityInfo acInfo = SeasonTicketManager.Instance.SeasonTicketActivityInfo;

		if(acInfo != null)
		{
			// With no positive expiry time the description is cleared; this path has no fallback
			// to the activity end time.
			long _item_expired_time = ItemBag.GetItemExpiredTime(itemInterId);
			string useEndTimeDesc = string.Empty;
			if(_item_expired_time > 0)
			{
				useEndTimeDesc = Utils.ServerTime2UTCDateTime(_item_expired_time).ToString("yyyy/MM/dd HH:mm");			
			}

			if(string.IsNullOrEmpty(useEndTimeDesc))
			{
				itemDesc.text = string.Empty;
			}
			else
			{
				itemDesc.text = Utils.XLAT_Extend("event_season_pass_chest_reward_shelf_life", new object[]{useEndTimeDesc});
			}
		}
		else
		{
			itemDesc.text = string.Empty;
		}

		_TipDataList.Add(new RichTipLabel(Utils.XLAT_Extend("event_season_pass_chest_reward_description")));
		
		_TipDataList.Add(new RichTipLabel(Utils.XLAT_Extend("event_season_pass_chest_reward_jackpot")));
		foreach(var fixedItem in fixedItems)
		{
			_TipDataList.Add(new RichTipIconDesc(fixedItem.ID, Get_ItemDesc_honor_pass_treasure(fixedItem)));
		}

		_TipDataList.Add(new RichTipLabel(Utils.XLAT_Extend("event_season_pass_chest_reward_advanced")));
		foreach(var randomItem in randomItems)
		{
			_TipDataList.Add(new RichTipIconDesc(randomItem.ID, Get_ItemDesc_honor_pass_treasure(randomItem)));
		}
	}

	/// <summary>
	/// Wraps the localized name in a type-specific text key for the six listed types; any other
	/// type returns the plain name.
	/// </summary>
	protected string
	Get_ItemDesc_honor_pass_treasure(ItemStaticInfo itemInfo)
	{
		Dictionary<ItemBag.ItemType, string> fmtMap = new Dictionary<ItemBag.ItemType, string>();
		fmtMap.Add(ItemBag.ItemType.equipment_gem, "event_season_pass_chest_reward_gem");
		fmtMap.Add(ItemBag.ItemType.building_statue, "event_season_pass_chest_reward_statue");
		fmtMap.Add(ItemBag.ItemType.equipment, "event_season_pass_chest_reward_gear");
		fmtMap.Add(ItemBag.ItemType.artifacts, "event_season_pass_chest_reward_artifact");
		fmtMap.Add(ItemBag.ItemType.dragon_emblem, "event_season_pass_chest_reward_emblem");
		fmtMap.Add(ItemBag.ItemType.parliament_hero_artifact, "event_season_pass_chest_reward_weapon");

		string fmt;
		if(fmtMap.TryGetValue(itemInfo.Type, out fmt))
		{
			return Utils.XLAT_Extend(fmt, itemInfo.LocName);
		}
		else
		{
			return itemInfo.LocName;
		}
	}

	/// <summary>
	/// The chest's Param1 names a compose recipe, that recipe's result item holds up to four
	/// reward-group ids in Param1-Param4, and each non-empty id contributes its reward rows to the
	/// tip in that order.
	/// </summary>
	private void
	FillData_honor_pass_treasure_v2(long chestInternalID)
	{
		_MainTableMaxCnt = 8;
		_SubTable_1_MaxCnt = 10;
		_SubTable_2_MaxCnt = 10;

		_ShowProballity = true;

		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(chestInternalID);
		var chestComposeInfo = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfo(item.Param1);
		var composeId = chestComposeInfo.compose_result_item_id;

		var composeItem = ConfigManager.inst.DB_Items.GetItem(composeId);

		string[] ids = new string[] { 
			composeItem.Param1, composeItem.Param2, 
			composeItem.Param3, composeItem.Param4
		};

		List<HonorPassTreasureInfo> rwdInfos = new List<HonorPassTreasureInfo>();
		foreach(var id in ids)
		{
			if(string.IsNullOrEmpty(id))
			{
				continue;
			}

			var rst = ConfigManager.inst.DB_HonorPassTreasure.GetTipShowItem(id);
			if(rst != null && rst.Count > 0)
			{
				for(int i = 0; i < rst.Count; ++i)
				{
					rwdInfos.Add(rst[i]);
				}
			}
		}

		SeasonTicketActivityInfo acInfo = SeasonTicketManager.Instance.SeasonTicketActivityInfo;
		if(acInfo != null)
		{
			long _item_expired_time = ItemBag.GetItemExpiredTime(chestInternalID);
			// Falls back to the season activity end time when the item has no positive expiry; if
			// both are non-positive the description is empty.
			if(_item_expired_time <= 0)
			{
				_item_expired_time = acInfo.endTime;
			}

			string useEndTimeDesc = string.Empty;
			if(_item_expired_time > 0)
			{
				// Dates are shown in UTC as yyyy/MM/dd HH:mm.
				useEndTimeDesc = Utils.ServerTime2UTCDateTime(_item_expired_time).ToString("yyyy/MM/dd HH:mm");			
			}

			if(string.IsNullOrEmpty(useEndTimeDesc))
			{
				itemDesc.text = string.Empty;
			}
			else
			{
				itemDesc.text = Utils.XLAT_Extend("event_season_pass_chest_reward_shelf_life", new object[]{useEndTimeDesc});
			}
		}
		else
		{
			itemDesc.text = string.Empty;
		}

		// No section headers here: one description label, then one icon row per reward row.
		_TipDataList.Add(new RichTipLabel(Utils.XLAT_Extend("event_season_pass_chest_reward_description")));

		for(int i = 0; i < rwdInfos.Count; ++i)
		{
			var rwdInfo = rwdInfos[i];
			_TipDataList.Add(new RichTipIconDesc(rwdInfo.itemInteralID, Get_ItemDesc_pass_treasure(rwdInfo)));
		}
	}

	protected string
	Get_ItemDesc_pass_treasure(HonorPassTreasureInfo ptInfo)
	{
		ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(ptInfo.itemInteralID);
		string desc;
		// Wraps the name in an NGUI colour tag built from the quality's hex colour, as
		// [colour]Name[-].
		string quality = EquipmentConst.QULITY_HEX_COLOR_MAP[itemInfo.Quality];
		string itemName = "[" + quality + "]" + itemInfo.LocName + "[-]";

		string drop_chance_desc = GetDropChanceDesc(ptInfo.chance_magnitude);

		// Unequal bounds use the range key, e.g. min 1 and max 5 show both; equal bounds, e.g. 3
		// and 3, use the single-amount key with just 3.
		if(ptInfo.minValue != ptInfo.maxValue)
		{
			desc = Utils.XLAT_Extend("item_chest_results_description", drop_chance_desc, ptInfo.minValue, ptInfo.maxValue, itemName);
		}
		else
		{
			desc = Utils.XLAT_Extend("item_chest_results_2_description", drop_chance_desc, ptInfo.minValue, itemName);
		}

		return desc;
	}

	/// <summary>
	/// Magnitudes 1 to 6 map to localized words; any other value gives an empty string.
	/// </summary>
	private string
	GetDropChanceDesc(int type)
	{
		string text = string.Empty;
		switch (type)
		{
			case LOW_CHANCE:
				text = Utils.XLAT("item_chest_low_chance_name");
				break;
			case LOWER_CHANCE:
				text = Utils.XLAT("item_chest_lower_chance_name");
				break;
			case MEDIUM_CHANCE:
				text = Utils.XLAT("item_chest_medium_chance_name");
				break;
			case HIGHER_CHANCE:
				text = Utils.XLAT("item_chest_higher_chance_name");
				break;
			case HIGH_CHANCE:
				text = Utils.XLAT("item_chest_high_chance_name");
				break;
			case DEFINITE_CHANCE:
				text = Utils.XLAT("item_chest_definite_chance_name");
				break;
			default:
				break;
		}
		return text;
	}
}
