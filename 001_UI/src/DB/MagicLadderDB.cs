/*
 * Caches magic energy ladder rows by uid. Each row with a uid decodes into its cached object,
 * created the first time the uid appears, and onDataChanged fires with that object only when
 * Decode reports a change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 魔能天梯表（data里的"magic_energy_ladder"，按uid存）。
	/// </summary>
	public class MagicLadderDB
	{
		Dictionary<long, MagicLadderData> _datas = new Dictionary<long, MagicLadderData>();

		public event Action<MagicLadderData> onDataChanged;

		public MagicLadderData Get(long uid)
		{
			MagicLadderData data = null;
			_datas.TryGetValue(uid, out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long uid = 0;
				// Rows without a uid are ignored rather than stored under 0.
				if (!DatabaseTools.UpdateData(row, "uid", ref uid))
					continue;
				MagicLadderData data = Get(uid);
				if (data == null)
				{
					data = new MagicLadderData();
					_datas.Add(uid, data);
				}
				if (data.Decode(row) && onDataChanged != null)
					onDataChanged(data);
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
