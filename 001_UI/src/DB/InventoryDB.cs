/*
 * Stores one bag's items in a map keyed by item_id alone, applies server rows to create, change or
 * remove them with matching events, and answers queries for the local player by filtering on uid
 * and sorting by item_id. The gem-slot query walks each item's config conditions to list its
 * unlocked slots together with the gem already set in each.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 一个装备背包（英雄或龙骑士），按item_id存；事件带(uid, itemId)。
	/// </summary>
	public class InventoryDB
	{
		readonly BagType _bagType;
		Dictionary<long, InventoryItemData> _datas = new Dictionary<long, InventoryItemData>();

		public event Action<long, long> onDataCreated;
		public event Action<long, long> onDataChanged;
		public event Action<long, long> onDataRemoved;

		public InventoryDB(BagType bagType)
		{
			_bagType = bagType;
		}

		public InventoryItemData GetByItemID(long uid, long itemId)
		{
			InventoryItemData data = null;
			// The uid check means an item id held under another uid gives null.
			return _datas.TryGetValue(itemId, out data) && data.uid == uid ? data : null;
		}

		public InventoryItemData GetMyItemByItemID(long itemId)
		{
			return GetByItemID(PlayerData.inst.uid, itemId);
		}

		public InventoryItemData GetMyItemByInternalID(long internalId)
		{
			// Searches the sorted list, so several items with the same internal id yield the
			// lowest item_id.
			return GetMyItemList().Find(x => x.internalId == internalId);
		}

		/// <summary>
		/// 本机玩家的所有装备，按item_id顺序。
		/// </summary>
		public List<InventoryItemData> GetMyItemList()
		{
			List<InventoryItemData> list = new List<InventoryItemData>();
			foreach (InventoryItemData data in _datas.Values)
			{
				if (data.uid == PlayerData.inst.uid)
				{
					list.Add(data);
				}
			}
			list.Sort((a, b) => a.itemId.CompareTo(b.itemId));
			return list;
		}

		public List<InventoryItemData> GetMyItemListByType(int type)
		{
			// Items with no config row are left out.
			return GetMyItemList().FindAll(x => x.equipment != null && x.equipment.type == type);
		}

		public List<InventoryItemData> GetMyItemUnEquipListByType(int type)
		{
			return GetMyItemListByType(type).FindAll(x => !x.isEquipped);
		}

		public List<InventoryItemData> GetEquippedItemsByID(long uid)
		{
			List<InventoryItemData> list = new List<InventoryItemData>();
			foreach (InventoryItemData data in _datas.Values)
			{
				if (data.uid == uid && data.isEquipped)
				{
					list.Add(data);
				}
			}
			list.Sort((a, b) => a.itemId.CompareTo(b.itemId));
			return list;
		}

		/// <summary>
		/// 本机玩家持有的该装备里强化等级最高的一件（不算excludeItemId那件）；没有时为null。
		/// </summary>
		public InventoryItemData GetMaxEnhanceLevel(long internalId, long excludeItemId = -1)
		{
			InventoryItemData best = null;
			foreach (InventoryItemData data in GetMyItemList())
			{
				// The strict comparison keeps the first of equal levels in item_id order: items 10
				// (level 3), 12 (level 3) and 15 (level 4), with 15 excluded, return item 10.
				if (data.internalId == internalId && data.itemId != excludeItemId && (best == null || data.enhanced > best.enhanced))
				{
					best = data;
				}
			}
			return best;
		}

		/// <summary>
		/// 本机玩家可镶嵌宝石的装备：每件至少一个已按强化等级解锁的宝石孔（孔从1起编号）。
		/// </summary>
		public List<EquipmentGemSlotItemDataVO> CanInlaidEquipment()
		{
			List<EquipmentGemSlotItemDataVO> list = new List<EquipmentGemSlotItemDataVO>();
			foreach (InventoryItemData data in GetMyItemList())
			{
				ConfigEquipmentMainInfo info = data.equipment;
				if (info == null)
				{
					continue;
				}
				List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> slots = new List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO>();
				List<GemSlotConditions.Condition> conditions = info.GemSlotConditions.ConditionList;
				for (int i = 0; i < conditions.Count; i++)
				{
					// Condition i is slot i+1 and opens once the item's level reaches its
					// requirement: requirements 0, 5, 10 at level 6 give slots 1 and 2.
					if (conditions[i].requiredLv <= data.enhanced)
					{
						slots.Add(new EquipmentGemSlotItemDataVO.GemSlotItemDataVO(i + 1, conditions[i].gemType, data.inlaidGems.GetGemOnSlot(i + 1), data));
					}
				}
				// Items with no open slot are left out.
				if (slots.Count > 0)
				{
					EquipmentGemSlotItemDataVO vo = new EquipmentGemSlotItemDataVO();
					vo.equipmentInfo = info;
					vo.isEquiped = data.isEquipped;
					vo.enhanceLevel = data.enhanced;
					vo.itemInfo = ConfigManager.inst.DB_Items.GetItem(info.itemID);
					vo.slotItemDataVOList = slots;
					vo.inventoryItemData = data;
					list.Add(vo);
				}
			}
			return list;
		}

		/// <summary>
		/// 行里"removed"为真时移除该装备。
		/// </summary>
		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long itemId = 0;
				// Rows without an item_id are skipped.
				if (!DatabaseTools.UpdateData(row, "item_id", ref itemId))
				{
					continue;
				}
				InventoryItemData data;
				bool removed = false;
				DatabaseTools.UpdateData(row, "removed", ref removed);
				// Known item: a removed flag drops it and fires onDataRemoved with its stored uid;
				// otherwise it is decoded, and onDataChanged fires only when Decode reports true.
				if (_datas.TryGetValue(itemId, out data))
				{
					if (removed)
					{
						_datas.Remove(itemId);
						if (onDataRemoved != null)
						{
							onDataRemoved(data.uid, itemId);
						}
					}
					else if (data.Decode(row) && onDataChanged != null)
					{
						onDataChanged(data.uid, itemId);
					}
				}
				else if (!removed)
				{
					data = new InventoryItemData();
					// The bag type is set before storing so the item's equipment property reads
					// the right config table.
					data.bagType = _bagType;
					data.Decode(row);
					_datas.Add(itemId, data);
					// onDataCreated fires whatever Decode returned.
					if (onDataCreated != null)
					{
						onDataCreated(data.uid, itemId);
					}
				}
			}
		}

		public void Clear()
		{
			// Clears without firing onDataRemoved.
			_datas.Clear();
		}
	}
}
