/*
 * Stores the player's consumables by item id and keeps them current from server rows. For each
 * row, Update decodes the item, removes it when its quantity is 0 or less, and raises the per-item
 * events. It then raises onDataChangedList once with every item whose Decode reported true.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 消耗品表（data里的"item"），按物品internalId存；数量为0的行被移除。
	/// </summary>
	public class ConsumableItemDB
	{
		Dictionary<long, ConsumableItemData> _datas = new Dictionary<long, ConsumableItemData>();

		public event Action<long> onDataChanged;
		public event Action<long> onDataUpdated;
		public event Action<long> onDataRemoved;
		/// <summary>After an update, the items it changed (none: not raised).</summary>
		public event Action<List<DataChanged>> onDataChangedList;

		public Dictionary<long, ConsumableItemData> Datas
		{
			get { return _datas; }
		}

		public ConsumableItemData Get(long internalId)
		{
			ConsumableItemData data = null;
			_datas.TryGetValue(internalId, out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			// Gathers the item ids whose Decode reported true, so that listeners get one batch at
			// the end of the update.
			List<DataChanged> changedList = new List<DataChanged>();
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long internalId = 0;
				if (!DatabaseTools.UpdateData(row, "item_id", ref internalId))
				{
					continue;
				}
				ConsumableItemData data = Get(internalId);
				if (data == null)
				{
					data = new ConsumableItemData();
					_datas.Add(internalId, data);
				}
				bool changed = data.Decode(row);
				// A row with quantity 0 for an item not held before is added and then removed at
				// once, and it still raises onDataRemoved.
				if (data.quantity <= 0)
				{
					_datas.Remove(internalId);
					if (onDataRemoved != null)
					{
						onDataRemoved(internalId);
					}
				}
				else if (onDataUpdated != null)
				{
					onDataUpdated(internalId);
				}
				// Removed items can also be reported as changed. For example, {item_id 7, quantity
				// 0} gives onDataRemoved(7), and it also gives onDataChanged(7) if Decode reported
				// true.
				if (changed)
				{
					changedList.Add(new DataChanged(internalId));
				}
				if (changed && onDataChanged != null)
				{
					onDataChanged(internalId);
				}
			}
			// Raised after all rows are processed, so listeners see the final contents of the
			// table.
			if (changedList.Count > 0 && onDataChangedList != null)
			{
				onDataChangedList(changedList);
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
