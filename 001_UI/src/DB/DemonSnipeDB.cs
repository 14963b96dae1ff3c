/*
 * Stores demon snipe quest rows under a (uid, quest_id) pair. Update finds or creates the entry
 * for each row, lets DemonSnipeData.Decode write it, and raises onDataChanged with that entry only
 * when a field changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 恶魔狙击任务表（data里的"demon_snipe"），按uid+quest_id存；有变化的行触发onDataChanged。
	/// </summary>
	public class DemonSnipeDB
	{
		Dictionary<KeyValuePair<long, long>, DemonSnipeData> _datas = new Dictionary<KeyValuePair<long, long>, DemonSnipeData>();

		public event Action<DemonSnipeData> onDataChanged;

		public DemonSnipeData GetData(long uid, long questId)
		{
			DemonSnipeData data = null;
			_datas.TryGetValue(new KeyValuePair<long, long>(uid, questId), out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long uid = 0;
				long questId = 0;
				// Both keys must read as changed from 0, so a row whose uid or quest_id is 0 is
				// skipped.
				if (!DatabaseTools.UpdateData(row, "uid", ref uid) || !DatabaseTools.UpdateData(row, "quest_id", ref questId))
				{
					continue;
				}
				KeyValuePair<long, long> key = new KeyValuePair<long, long>(uid, questId);
				DemonSnipeData data = null;
				if (!_datas.TryGetValue(key, out data))
				{
					data = new DemonSnipeData();
					_datas.Add(key, data);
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
