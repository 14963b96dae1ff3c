/*
 * Stores city buildings by building_id and keeps them current from server rows. Update decodes
 * each row into a new or existing CityMapData and raises onDataChanged for every row whose Decode
 * reports true. GetByUid_CityId and Get only read the stored rows. Clear empties the store without
 * raising any event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 城市建筑表（data里的"city_map"），按building_id存；有变化的建筑触发onDataChanged。
	/// </summary>
	public class CityMapDB
	{
		Dictionary<long, CityMapData> _datas = new Dictionary<long, CityMapData>();

		public event Action<CityMapData> onDataChanged;

		public CityMapData Get(long buildingId)
		{
			CityMapData data = null;
			_datas.TryGetValue(buildingId, out data);
			return data;
		}

		/// <summary>
		/// 该玩家这座城市的所有建筑，按building_id顺序。
		/// </summary>
		public List<CityMapData> GetByUid_CityId(long uid, long cityId)
		{
			List<CityMapData> list = new List<CityMapData>();
			foreach (CityMapData data in _datas.Values)
			{
				if (data.uid == uid && data.cityId == cityId)
				{
					list.Add(data);
				}
			}
			// Sorting is ascending, so ids 5, 2 and 9 come back as 2, 5 and 9.
			list.Sort((a, b) => a.buildingId.CompareTo(b.buildingId));
			return list;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				long buildingId = 0;
				// Rows without a parsable building_id are skipped entirely.
				if (!DatabaseTools.UpdateData(row, "building_id", ref buildingId))
				{
					continue;
				}
				CityMapData data = Get(buildingId);
				// A new row is added before it is decoded, so a handler of onDataChanged can
				// already find it through Get.
				if (data == null)
				{
					data = new CityMapData();
					_datas.Add(buildingId, data);
				}
				// Rows are never removed here, and a row whose Decode reports false raises no
				// event.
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
