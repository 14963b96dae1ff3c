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
		return data != null ? data.quantity : 0;
	}

	public long GetItemCount(string id)
	{
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(id);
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
		List<ConsumableItemData> list = new List<ConsumableItemData>();
		foreach (ConsumableItemData data in DBManager.inst.DB_Item.Datas.Values)
		{
			ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(data.internalId);
			if (info != null && info.Type == type)
			{
				list.Add(data);
			}
		}
		list.Sort((a, b) => a.internalId.CompareTo(b.internalId));
		return list;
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
		return info != null && info.IsSell && PlayerData.inst.hostPlayer.Currency >= info.Price;
	}

	public void UseItem(long internalId, int count, Hashtable extra, Action<bool, object> callback)
	{
		Hashtable postData = extra != null ? (Hashtable)extra.Clone() : new Hashtable();
		postData["item_id"] = internalId;
		postData["amount"] = count;
		MessageHub.inst.GetPortByAction("item:use").SendRequest(postData, callback, true);
	}

	public void UseItem(string id, Hashtable extra, Action<bool, object> callback)
	{
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(id);
		UseItem(info != null ? info.internalId : 0, 1, extra, callback);
	}

	public void BuyAndUseShopItem(long shopInternalId, long count, Hashtable extra, Action<bool, object> callback)
	{
		Hashtable postData = extra != null ? (Hashtable)extra.Clone() : new Hashtable();
		postData["shop_id"] = shopInternalId;
		postData["amount"] = count;
		MessageHub.inst.GetPortByAction("item:buyAndUse").SendRequest(postData, callback, true);
	}

	public void BuyAndUseShopItem(string shopId, Hashtable extra, Action<bool, object> callback)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopData(shopId);
		BuyAndUseShopItem(info != null ? info.internalId : 0, 1, extra, callback);
	}

	/// <summary>
	/// 持有该商品对应的物品时直接使用，否则购买并使用。
	/// </summary>
	public void UseItemByShopItemID(string shopId, Hashtable extra, Action<bool, object> callback)
	{
		ShopStaticInfo info = ConfigManager.inst.DB_Shop.GetShopData(shopId);
		if (info != null && GetItemCount(info.Item_InternalId) > 0)
		{
			UseItem(info.Item_InternalId, 1, extra, callback);
		}
		else
		{
			BuyAndUseShopItem(shopId, extra, callback);
		}
	}
}
