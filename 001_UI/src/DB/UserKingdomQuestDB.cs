/*
 * Caches one kingdom-quest row per player uid and raises onDataChanged for each row whose decode
 * reports a change. Update creates the entry before decoding, so a new uid is stored even when no
 * event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 王国动员玩家任务表（data里的"user_kingdom_quest"），按uid存；行有变化时onDataChanged带上该行。
	/// </summary>
	public class UserKingdomQuestDB
	{
		Dictionary<long, UserKingdomQuestData> _datas = new Dictionary<long, UserKingdomQuestData>();

		public event Action<UserKingdomQuestData> onDataChanged;

		public UserKingdomQuestData Get(long uid)
		{
			UserKingdomQuestData data = null;
			_datas.TryGetValue(uid, out data);
			return data;
		}

		public UserKingdomQuestData GetMyQuest()
		{
			return Get(PlayerData.inst.uid);
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				// Rows whose uid read reports false are skipped without touching the cache.
				long uid = 0;
				if (!DatabaseTools.UpdateData(row, "uid", ref uid))
				{
					continue;
				}
				UserKingdomQuestData data = Get(uid);
				if (data == null)
				{
					data = new UserKingdomQuestData();
					_datas.Add(uid, data);
				}
				if (data.Decode(row) && onDataChanged != null)
				{
					onDataChanged(data);
				}
			}
		}

		/// <summary>
		/// Empties the cache without raising onDataChanged.
		/// </summary>
		public void Clear()
		{
			_datas.Clear();
		}
	}
}
