/*
 * Stores expedition rows by uid. Update finds or creates each row's entry, decodes it, and raises
 * onDataChanged with the entry only when the decode reported a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 英雄远征表（data里的"expedition"），按uid存；行有变化时onDataChanged带上该行。
	/// </summary>
	public class ExpeditionDB
	{
		Dictionary<long, ExpeditionData> _datas = new Dictionary<long, ExpeditionData>();

		public event Action<ExpeditionData> onDataChanged;

		public ExpeditionData Get(long uid)
		{
			ExpeditionData data = null;
			_datas.TryGetValue(uid, out data);
			return data;
		}

		/// <summary>The player's row; an empty one before the server sent it.</summary>
		public ExpeditionData GetMyData()
		{
			// The fallback is a new object on each call and is not stored, so anything written to
			// it is not kept.
			return Get(PlayerData.inst.uid) ?? new ExpeditionData();
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long uid = 0;
				if (!DatabaseTools.UpdateData(row, "uid", ref uid))
				{
					continue;
				}
				ExpeditionData data = Get(uid);
				if (data == null)
				{
					data = new ExpeditionData();
					_datas.Add(uid, data);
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
