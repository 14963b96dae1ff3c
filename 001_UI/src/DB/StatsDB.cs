/*
 * Caches stat counters by name. Update skips rows without a name, creates an entry the first time
 * a name appears, and raises onDataChanged with the name when Decode reports a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家计数表（data里的"stats"），按name存；没有记录时Get为null。
	/// </summary>
	public class StatsDB
	{
		Dictionary<string, StatsData> _datas = new Dictionary<string, StatsData>();

		public event Action<string> onDataChanged;

		public StatsData Get(string name)
		{
			StatsData data = null;
			// Dictionary lookups throw on a null key, so a null name simply returns null.
			if (name != null)
			{
				_datas.TryGetValue(name, out data);
			}
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				string name = null;
				if (!DatabaseTools.UpdateData(row, "name", ref name))
				{
					continue;
				}
				StatsData data = Get(name);
				if (data == null)
				{
					data = new StatsData();
					_datas.Add(name, data);
				}
				if (data.Decode(row) && onDataChanged != null)
				{
					onDataChanged(name);
				}
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
