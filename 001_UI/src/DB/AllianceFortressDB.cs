/*
 * Tracks alliance fortresses by fortress_id and applies server rows in order. A row flagged
 * removed drops a known fortress and raises onDataRemoved. Any other row creates the fortress if
 * it is new and decodes into it. onDataUpdate then fires for every such row, whether or not
 * anything changed. Position lookups scan all entries and return the first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 联盟堡垒表（data里的"alliance_fortress"），按fortress_id存；每行触发onDataUpdate，行里"removed"为真时移除并触发onDataRemoved。
	/// </summary>
	public class AllianceFortressDB
	{
		Dictionary<long, AllianceFortressData> _datas = new Dictionary<long, AllianceFortressData>();

		public event Action<AllianceFortressData> onDataUpdate;
		public event Action<AllianceFortressData> onDataRemoved;

		public AllianceFortressData Get(long fortressId)
		{
			AllianceFortressData data = null;
			_datas.TryGetValue(fortressId, out data);
			return data;
		}

		/// <summary>当前王国里该位置(x, y)的堡垒。</summary>
		public AllianceFortressData Get(long x, long y)
		{
			// K is not compared; if two kingdoms have a fortress at the same x and y, whichever
			// the dictionary yields first is returned.
			foreach (AllianceFortressData data in _datas.Values)
			{
				if (data.Location.X == x && data.Location.Y == y)
				{
					return data;
				}
			}
			return null;
		}

		public AllianceFortressData GetDataByCoordinate(Coordinate location)
		{
			foreach (AllianceFortressData data in _datas.Values)
			{
				if (data.Location.Equals(location))
				{
					return data;
				}
			}
			return null;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long fortressId = 0;
				if (!DatabaseTools.UpdateData(row, "fortress_id", ref fortressId))
				{
					continue;
				}
				AllianceFortressData data = Get(fortressId);
				bool removed = false;
				// When removed is absent it stays false, so the row is treated as an update.
				DatabaseTools.UpdateData(row, "removed", ref removed);
				if (removed)
				{
					// A removal for an unknown id raises no event.
					if (data != null)
					{
						_datas.Remove(fortressId);
						if (onDataRemoved != null)
						{
							onDataRemoved(data);
						}
					}
					continue;
				}
				if (data == null)
				{
					data = new AllianceFortressData();
					_datas.Add(fortressId, data);
				}
				// Decode's result is ignored; the event fires regardless.
				data.Decode(row);
				if (onDataUpdate != null)
				{
					onDataUpdate(data);
				}
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
