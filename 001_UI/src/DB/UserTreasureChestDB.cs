/*
 * Caches personal treasure chests by chest_id and raises onDataChanged for each row whose decode
 * reports a change. It also counts the chests a player can still send.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 个人宝箱表（data里的"user_treasure_chest"），按chest_id存；有变化的行触发onDataChanged。
	/// </summary>
	public class UserTreasureChestDB
	{
		Dictionary<long, UserTreasureChestData> _datas = new Dictionary<long, UserTreasureChestData>();

		public event Action<UserTreasureChestData> onDataChanged;

		public UserTreasureChestData Get(long chestId)
		{
			UserTreasureChestData data = null;
			_datas.TryGetValue(chestId, out data);
			return data;
		}

		/// <summary>
		/// 该玩家还能发出的宝箱数。
		/// </summary>
		public int GetAllCanSendUserChest(long uid)
		{
			int count = 0;
			// Scans every cached chest, so the count covers only chests already received and is 0
			// for an unknown uid.
			foreach (UserTreasureChestData data in _datas.Values)
			{
				if (data.uid == uid && data.CanSend)
				{
					count++;
				}
			}
			return count;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long chestId = 0;
				// Rows whose chest_id read reports false are skipped; new entries are added before
				// decoding.
				if (!DatabaseTools.UpdateData(row, "chest_id", ref chestId))
				{
					continue;
				}
				UserTreasureChestData data = Get(chestId);
				if (data == null)
				{
					data = new UserTreasureChestData();
					_datas.Add(chestId, data);
				}
				if (data.Decode(row) && onDataChanged != null)
				{
					onDataChanged(data);
				}
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
