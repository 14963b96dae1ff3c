/*
 * Caches hero card rows keyed by the pair of uid and legend id, so the same hero id can be held
 * for several players. Update decodes each row into its cached object and raises onDataChanged
 * only when Decode reports a change. The lookup helpers all start from GetLegendCardDataListByUid,
 * which scans every cached card, and the player helpers filter that list for PlayerData.inst.uid.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 英雄卡表（data里的"legend_card"），按uid+legend_id存；有变化的行触发onDataChanged。
	/// </summary>
	public class LegendCardDB
	{
		Dictionary<KeyValuePair<long, long>, LegendCardData> _datas = new Dictionary<KeyValuePair<long, long>, LegendCardData>();

		public event Action<LegendCardData> onDataChanged;

		public LegendCardData Get(long uid, long legendId)
		{
			LegendCardData data = null;
			_datas.TryGetValue(new KeyValuePair<long, long>(uid, legendId), out data);
			return data;
		}

		/// <summary>
		/// Same lookup as Get; a null result means there is no card for that pair.
		/// </summary>
		public LegendCardData GetLegendCardData(long uid, long legendId)
		{
			return Get(uid, legendId);
		}

		public List<LegendCardData> GetLegendCardDataListByUid(long uid)
		{
			List<LegendCardData> list = new List<LegendCardData>();
			foreach (LegendCardData data in _datas.Values)
			{
				if (data.uid == uid)
					list.Add(data);
			}
			return list;
		}

		/// <summary>The player's heroes that hold a parliament position.</summary>
		public List<LegendCardData> GetLegendCardListAssign()
		{
			return GetLegendCardDataListByUid(PlayerData.inst.uid).FindAll(x => x.PositionAssigned);
		}

		/// <summary>The player's hero that holds the position.</summary>
		public LegendCardData GetLegendCardDataByPosition(int position)
		{
			return GetLegendCardDataListByUid(PlayerData.inst.uid).Find(x => x.PositionAssigned && x.Position == position);
		}

		/// <summary>The player's hero that wears the artifact of that item.</summary>
		public LegendCardData GetLegendCardDataByArtifactItemInternalId(long itemInternalId)
		{
			// The nonzero check keeps an id of 0, meaning no artifact, from matching every hero
			// that has none.
			return GetLegendCardDataListByUid(PlayerData.inst.uid).Find(x => x.ArtifactItemInternalId != 0 && x.ArtifactItemInternalId == itemInternalId);
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long uid = 0;
				long legendId = 0;
				// Rows missing either key part are skipped; the || short-circuits, so legend_id is
				// not read when uid fails.
				if (!DatabaseTools.UpdateData(row, "uid", ref uid) || !DatabaseTools.UpdateData(row, "legend_id", ref legendId))
				{
					continue;
				}
				KeyValuePair<long, long> key = new KeyValuePair<long, long>(uid, legendId);
				LegendCardData data = null;
				if (!_datas.TryGetValue(key, out data))
				{
					data = new LegendCardData();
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
