/*
 * Answers bag and shop questions from the player's item records and from the item and shop tables,
 * and sends the item-use and buy-and-use requests to the server. Lookups by string id go through
 * the tables to an internalId and fall back to 0 when the row is missing. CalculateCost for a
 * requirement Hashtable adds up the gold for speed-up time, for alliance hospital heal time, and
 * for whatever resources and shop items the player lacks. It takes those lacks from
 * CalculateLackResources and CalculateLackItems. Apart from the single shared Instance, the class
 * keeps no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// 背包：玩家持有的消耗品（DBManager.inst.DB_Item）与商店购买、使用物品的请求。
/// </summary>
public class ItemBag
{
	public enum ItemType
	{
		none,
		food,
		wood,
		silver,
		ore,
		steel,
		marchspeed,
		marchrecall,
		alliance_1v1_marchspeed,
		alliance_1v1_marchspeed_permanent,
		alliance_1v1_marchrecall,
		alliance_1v1_marchrecall_permanent,
		artifacts,
		boss_summoner,
		building_statue,
		dragon_emblem,
		equipment,
		equipment_gem,
		equipment_layout,
		honor_pass_treasure,
		honor_pass_treasure_time_limited,
		parliament_hero_artifact,
		parliament_hero_card_chip,
		parliament_hero_exp,
	}

	public enum ItemTemporaryType
	{
		none,
		honor_pass,
	}

	/// <summary>
	/// Created on the first read of Instance and then shared by every caller.
	/// </summary>
	static ItemBag _instance;

	public static ItemBag Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ItemBag();
			}
			return _instance;
		}
	}

	public long GetItemCount(long internalId)
	{
		ConsumableItemData data = DBManager.inst.DB_Item.Get(internalId);
		// A missing record counts as 0 held.
		return data != null ? data.quantity : 0;
	}

	public long GetItemCount(string id)
	{
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(id);
		// An unknown id gives 0 without touching the bag.
		return info != null ? GetItemCount(info.internalId) : 0;
	}

	/// <summary>
	/// 限时物品的过期时间；没有该物品或不限时为0。
	/// </summary>
	public static long GetItemExpiredTime(long internalId)
	{
		ConsumableItemData data = DBManager.inst.DB_Item.Get(internalId);
		return data != null ? data.expiredTime : 0;
	}

	/// <summary>
	/// 持有的、该类型的物品，按internalId顺序。
	/// </summary>
	public List<ConsumableItemData> GetItemsByCategory(string category, ItemType type)
	{
		// category is not read: only the item's Type from the item table selects records, and
		// records whose item row is missing are skipped.
		List<ConsumableItemData> list = new List<ConsumableItemData>();
		foreach (ConsumableItemData data in DBManager.inst.DB_Item.Datas.Values)
		{
			ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(data.internalId);
			if (info != null && info.Type == type)
			{
				list.Add(data);
			}
		}
		// Sorted ascending by internalId, so the order does not depend on the dictionary's
		// enumeration order.
		list.Sort((a, b) => a.internalId.CompareTo(b.internalId));
		return list;
	}

	/// <summary>
	/// 持有的装备材料（equipment类型的物品，数量大于0），按internalId顺序；两种背包的材料相同。
	/// </summary>
	public List<ConsumableItemData> GetConsumableEquipmentMaterialItems(BagType bagType)
	{
		// bagType is not read, so both bag types get the same list; records with quantity 0 are
		// dropped after sorting, e.g. quantities 3, 0, 5 leave two entries.
		return GetItemsByCategory("equipment", ItemType.equipment).FindAll(x => x.quantity > 0);
	}

	public int GetShopItemPrice(string shopId)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopData(shopId);
		return info != null ? info.Price : 0;
	}

	public int GetShopItemPrice(long shopInternalId)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(shopInternalId);
		return info != null ? info.Price : 0;
	}

	/// <summary>
	/// 商品的折扣；没有该商品为0。
	/// </summary>
	public float GetShopItemDiscount(string shopId)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopData(shopId);
		return info != null ? info.Discount : 0;
	}

	public long GetItemCountByShopID(string shopId)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopData(shopId);
		return info != null ? GetItemCount(info.Item_InternalId) : 0;
	}

	/// <summary>
	/// 商品在售且金币足够时可买。
	/// </summary>
	public bool CheckCanBuyShopItem(string shopId)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopData(shopId);
		// The check is >=, so holding exactly Price is enough; an unknown shopId gives false.
		return info != null && info.IsSell && PlayerData.inst.hostPlayer.Currency >= info.Price;
	}

	public void UseItem(long internalId, int count, Hashtable extra, Action<bool, object> callback)
	{
		// extra is cloned, so the item_id and amount keys added here leave the caller's table
		// unchanged; same-named keys in extra are overwritten.
		Hashtable postData = extra != null ? (Hashtable)extra.Clone() : new Hashtable();
		postData["item_id"] = internalId;
		postData["amount"] = count;
		MessageHub.inst.GetPortByAction("Item:use").SendRequest(postData, callback, true);
	}

	public void UseItem(string id, Hashtable extra, Action<bool, object> callback)
	{
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(id);
		// An unknown id still sends a request, with item_id 0.
		UseItem(info != null ? info.internalId : 0, 1, extra, callback);
	}

	public void BuyAndUseShopItem(long shopInternalId, long count, Hashtable extra, Action<bool, object> callback)
	{
		Hashtable postData = extra != null ? (Hashtable)extra.Clone() : new Hashtable();
		postData["shop_id"] = shopInternalId;
		postData["amount"] = count;
		MessageHub.inst.GetPortByAction("Item:buyAndUse").SendRequest(postData, callback, true);
	}

	public void BuyAndUseShopItem(string shopId, Hashtable extra, Action<bool, object> callback)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopData(shopId);
		// An unknown shopId still sends a request, with shop_id 0 and amount 1.
		BuyAndUseShopItem(info != null ? info.internalId : 0, 1, extra, callback);
	}

	/// <summary>
	/// 持有该商品对应的物品时直接使用，否则购买并使用。
	/// </summary>
	public void UseItemByShopItemID(string shopId, Hashtable extra, Action<bool, object> callback)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopData(shopId);
		// A held item is used first, so gold is spent only when the bag has none; an unknown
		// shopId goes to BuyAndUseShopItem.
		if (info != null && GetItemCount(info.Item_InternalId) > 0)
		{
			UseItem(info.Item_InternalId, 1, extra, callback);
		}
		else
		{
			BuyAndUseShopItem(shopId, extra, callback);
		}
	}

	/// <summary>
	/// 加速time秒（减去免费的freeTime秒）所需金币，按jobId任务的类型换算。
	/// </summary>
	public static int CalculateCost(long time, long freeTime = 0, long jobId = 0)
	{
		// jobId 0, or a job that JobManager no longer has, falls back to JOB_UNKNOWN pricing.
		JobHandle job = jobId != 0 ? JobManager.Instance.GetJob(jobId) : null;
		JobEvent jobType = job != null ? job.GetJobEvent() : JobEvent.JOB_UNKNOWN;
		// Free time is taken off first and the rest is clamped at 0, so time 300 with freeTime 400
		// prices 0 seconds; the gold is rounded up to a whole int.
		return (int)Math.Ceiling(RequireResourceManager.Instance.GetTimeCostGold(Math.Max(0, time - freeTime), jobType));
	}

	/// <summary>
	/// 所需金币：requirement里"time"（秒，按"jobType"换算）、"alliance1v1_hospital_heal_time"（秒），
	/// 以及"resources"（ItemType -> 数量）与"items"（商品internalId -> 数量）中玩家缺少的部分。
	/// </summary>
	public static int CalculateCost(Hashtable requirement)
	{
		double gold = 0;
		long time = 0;
		// The time cost is added only when UpdateData reports a time value; jobType must already
		// be a JobEvent value, and anything else prices as JOB_UNKNOWN.
		if (DatabaseTools.UpdateData(requirement, "time", ref time))
		{
			JobEvent jobType = requirement["jobType"] is JobEvent ? (JobEvent)requirement["jobType"] : JobEvent.JOB_UNKNOWN;
			gold += RequireResourceManager.Instance.GetTimeCostGold(time, jobType);
		}
		// time is reset, so the heal-time read starts from 0 and not from the value read above.
		time = 0;
		if (DatabaseTools.UpdateData(requirement, "alliance1v1_hospital_heal_time", ref time))
		{
			gold += RequireResourceManager.Instance.GetTimeCostGold(time, JobEvent.JOB_ALLIANCE_HEALING_TROOPS);
		}
		foreach (var lack in CalculateLackResources(requirement))
		{
			// Each lacking resource costs its lack divided by the config value "<name>_per_gold"
			// (default 1), rounded up per resource: lacking 250 wood at 100 per gold costs 3.
			gold += Math.Ceiling((double)lack.Value / ConfigManager.inst.DB_GameConfig.GetIntValue(lack.Key + "_per_gold", 1));
		}
		foreach (var lack in CalculateLackItems(requirement))
		{
			// The result key is the shop internalId as a string, parsed back here and priced at
			// the shop price times the missing count.
			gold += lack.Value * Instance.GetShopItemPrice(long.Parse(lack.Key));
		}
		// The sum is rounded up once more, so fractional time costs become whole gold.
		return (int)Math.Ceiling(gold);
	}

	/// <summary>
	/// requirement["resources"]（ItemType -> 数量）里玩家不够的资源：资源名 -> 缺少的数量。
	/// </summary>
	public static Dictionary<string, long> CalculateLackResources(Hashtable requirement)
	{
		Dictionary<string, long> lacks = new Dictionary<string, long>();
		// A null requirement, or a resources entry that is missing or not a Hashtable, gives an
		// empty result.
		Hashtable resources = requirement != null ? requirement["resources"] as Hashtable : null;
		if (resources == null)
		{
			return lacks;
		}
		CityData city = PlayerData.inst.playerCityData;
		foreach (DictionaryEntry entry in resources)
		{
			long need = 0;
			// need starts at 0; a key not handled by the switch below keeps have at 0, so any
			// positive need for it is lacking in full.
			DatabaseTools.UpdateData(entry.Value, ref need);
			double have = 0;
			switch (entry.Key.ToString())
			{
				// The four city resources come from the player's city, or 0 when there is no city;
				// steel comes from the user's currency instead.
				case "food": have = city != null ? city.resources.GetCurrentResource(CityResourceInfo.ResourceType.FOOD) : 0; break;
				case "wood": have = city != null ? city.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD) : 0; break;
				case "silver": have = city != null ? city.resources.GetCurrentResource(CityResourceInfo.ResourceType.SILVER) : 0; break;
				case "ore": have = city != null ? city.resources.GetCurrentResource(CityResourceInfo.ResourceType.ORE) : 0; break;
				case "steel": have = PlayerData.inst.userData != null ? PlayerData.inst.userData.currency.steel : 0; break;
			}
			// have is a double and is truncated in the subtraction: need 100 with have 40.7
			// records a lack of 60.
			if (need > have)
			{
				lacks[entry.Key.ToString()] = need - (long)have;
			}
		}
		return lacks;
	}

	/// <summary>
	/// requirement["items"]（商品internalId -> 数量）里玩家不够的物品：商品internalId -> 缺少的数量。
	/// </summary>
	public static Dictionary<string, long> CalculateLackItems(Hashtable requirement)
	{
		Dictionary<string, long> lacks = new Dictionary<string, long>();
		// The result is empty, as for resources, when requirement or its items table is missing.
		Hashtable items = requirement != null ? requirement["items"] as Hashtable : null;
		if (items == null)
		{
			return lacks;
		}
		foreach (DictionaryEntry entry in items)
		{
			long shopInternalId = 0;
			long need = 0;
			// The key is read as a shop internalId, while the result stores the key's ToString
			// form, which CalculateCost turns back into a long.
			DatabaseTools.UpdateData(entry.Key, ref shopInternalId);
			DatabaseTools.UpdateData(entry.Value, ref need);
			ShopStaticInfo shop = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(shopInternalId);
			// A missing shop row counts as holding none, so the whole need is lacking; the count
			// is of the shop's item, not of the shop entry.
			long have = shop != null ? Instance.GetItemCount(shop.Item_InternalId) : 0;
			if (need > have)
			{
				lacks[entry.Key.ToString()] = need - have;
			}
		}
		return lacks;
	}
}
