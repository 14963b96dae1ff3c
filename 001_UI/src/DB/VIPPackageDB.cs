/*
 * Caches VIP package purchase counts under an (activity_id, level) pair. Unlike the other user
 * tables, it raises no change event and ignores Decode's result.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// VIP礼包购买表（data里的"vip_package"），按activity_id+level存。
	/// </summary>
	public class VIPPackageDB
	{
		/// <summary>
		/// KeyValuePair compares both longs by value, so the (7, 3) pair built in GetData finds the
		/// entry that Update stored for activity 7, level 3.
		/// </summary>
		Dictionary<KeyValuePair<long, long>, VIPPackageData> _datas = new Dictionary<KeyValuePair<long, long>, VIPPackageData>();

		public VIPPackageData GetData(long activityId, long level)
		{
			VIPPackageData data = null;
			_datas.TryGetValue(new KeyValuePair<long, long>(activityId, level), out data);
			return data;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				// Rows lacking either key are skipped, so a missing key never lands under a 0
				// default.
				if (!row.ContainsKey("activity_id") || !row.ContainsKey("level"))
					continue;
				long activityId = 0;
				long level = 0;
				DatabaseTools.UpdateData(row, "activity_id", ref activityId);
				DatabaseTools.UpdateData(row, "level", ref level);
				KeyValuePair<long, long> key = new KeyValuePair<long, long>(activityId, level);
				VIPPackageData data = null;
				if (!_datas.TryGetValue(key, out data))
				{
					data = new VIPPackageData();
					_datas.Add(key, data);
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
