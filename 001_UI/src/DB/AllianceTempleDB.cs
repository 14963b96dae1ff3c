/*
 * Keeps alliance temples keyed by temple_id and applies server rows the same way the super mine
 * store does. Removed rows are deleted; other rows create the entry if it is new and decode into
 * it, with no events raised. The player's temple is found by scanning for the player's alliance
 * id.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 联盟神殿表（data里的"alliance_temple"），按temple_id存；行里"removed"为真时移除。
	/// </summary>
	public class AllianceTempleDB
	{
		Dictionary<long, AllianceTempleData> _datas = new Dictionary<long, AllianceTempleData>();

		/// <summary>当前王国里该位置(x, y)的神殿。</summary>
		public AllianceTempleData Get(long x, long y)
		{
			// K is not compared; the first matching x and y in dictionary order wins.
			foreach (AllianceTempleData data in _datas.Values)
			{
				if (data.Location.X == x && data.Location.Y == y)
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>玩家所在联盟的神殿；没有联盟或联盟没有神殿时为null。</summary>
		public AllianceTempleData GetMyAllianceTempleData()
		{
			long allianceId = PlayerData.inst.allianceId;
			// Zero or negative means no alliance, so no scan is made; this also keeps a temple
			// with alliance 0 from matching.
			if (allianceId <= 0)
			{
				return null;
			}
			foreach (AllianceTempleData data in _datas.Values)
			{
				if (data.allianceId == allianceId)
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
				long templeId = 0;
				if (!DatabaseTools.UpdateData(row, "temple_id", ref templeId))
				{
					continue;
				}
				bool removed = false;
				DatabaseTools.UpdateData(row, "removed", ref removed);
				if (removed)
				{
					// Removing an unknown id does nothing.
					_datas.Remove(templeId);
					continue;
				}
				AllianceTempleData data;
				if (!_datas.TryGetValue(templeId, out data))
				{
					data = new AllianceTempleData();
					_datas.Add(templeId, data);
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
