/*
 * Keeps an alliance's castle decorations keyed by display_id and merges server rows into them.
 * Update creates an entry the first time it sees an id and decodes the row into it. It raises
 * onDataChanged only when that decode reports a change. Entries leave only through Clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 联盟城堡装饰表（data里的"alliance_decoration"），按display_id存；有变化的行触发onDataChanged。
	/// </summary>
	public class AllianceDecorationDB
	{
		Dictionary<long, AllianceDecorationData> _datas = new Dictionary<long, AllianceDecorationData>();

		public event Action<AllianceDecorationData> onDataChanged;

		public AllianceDecorationData Get(long displayId)
		{
			AllianceDecorationData data = null;
			_datas.TryGetValue(displayId, out data);
			return data;
		}

		public List<AllianceDecorationData> GetAllDataList()
		{
			// Returns a copy, so callers cannot alter the store through the list.
			return new List<AllianceDecorationData>(_datas.Values);
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long displayId = 0;
				// Rows whose display_id read reports false are dropped.
				if (!DatabaseTools.UpdateData(row, "display_id", ref displayId))
				{
					continue;
				}
				AllianceDecorationData data = Get(displayId);
				if (data == null)
				{
					data = new AllianceDecorationData();
					_datas.Add(displayId, data);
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
