/*
 * Caches legend temple rows by uid. Update skips rows without a uid, adds a new entry the first
 * time a uid appears, and raises onDataChanged with the row object only when Decode reports a
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 传奇神殿表（data里的"legend_temple"），按uid存；行有变化时onDataChanged带上该行。
	/// </summary>
	public class LegendTempleDB
	{
		Dictionary<long, LegendTempleData> _datas = new Dictionary<long, LegendTempleData>();

		public event Action<LegendTempleData> onDataChanged;

		public LegendTempleData Get(long uid)
		{
			LegendTempleData data = null;
			_datas.TryGetValue(uid, out data);
			return data;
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
				LegendTempleData data = Get(uid);
				if (data == null)
				{
					data = new LegendTempleData();
					// Later rows for the same uid decode into this same object, so handlers
					// holding it see the updates.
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
