/*
 * Keeps alliance super mines keyed by super_mine_id and applies server rows. A row flagged removed
 * deletes the entry; any other row creates the entry if it is new and decodes into it. No events
 * are raised. The position lookup scans every entry for an exact Coordinate match, K included.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 联盟超级矿表（data里的"alliance_super_mine"），按super_mine_id存；行里"removed"为真时移除。
	/// </summary>
	public class AllianceSuperMineDB
	{
		Dictionary<long, AllianceSuperMineData> _datas = new Dictionary<long, AllianceSuperMineData>();

		public AllianceSuperMineData GetDataByCoordinate(Coordinate location)
		{
			foreach (AllianceSuperMineData data in _datas.Values)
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
				long superMineId = 0;
				if (!DatabaseTools.UpdateData(row, "super_mine_id", ref superMineId))
				{
					continue;
				}
				bool removed = false;
				DatabaseTools.UpdateData(row, "removed", ref removed);
				if (removed)
				{
					// Removing an unknown id does nothing.
					_datas.Remove(superMineId);
					continue;
				}
				AllianceSuperMineData data;
				if (!_datas.TryGetValue(superMineId, out data))
				{
					data = new AllianceSuperMineData();
					_datas.Add(superMineId, data);
				}
				data.Decode(row);
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
