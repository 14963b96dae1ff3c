/*
 * Keeps hospital wounded per troop type and sums them on demand. Decode replaces the whole map
 * with the incoming table, and the two totals walk the current map on every access.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 城市医院的伤兵（按兵种）：{兵种: {total, healing}}，及其合计。
	/// </summary>
	public class CityHospitalTroopsInfo
	{
		public Dictionary<string, CityHealingTroopInfo> healingTroops = new Dictionary<string, CityHealingTroopInfo>();

		/// <summary>
		/// For example, {"a": {total 10, healing 4}, "b": {total 5, healing 0}} gives 15 here and 4
		/// from healingTroopsCount.
		/// </summary>
		public long totalTroopsCount
		{
			get
			{
				long count = 0;
				foreach (CityHealingTroopInfo info in healingTroops.Values)
				{
					count += info.totalCount;
				}
				return count;
			}
		}

		public long healingTroopsCount
		{
			get
			{
				long count = 0;
				foreach (CityHealingTroopInfo info in healingTroops.Values)
				{
					count += info.healingCount;
				}
				return count;
			}
		}

		public bool Decode(Hashtable data)
		{
			// A null table returns false and keeps the previous map untouched.
			if (data == null)
			{
				return false;
			}
			// The map is cleared first, so troop types missing from the new table are dropped.
			healingTroops.Clear();
			foreach (DictionaryEntry entry in data)
			{
				CityHealingTroopInfo info = new CityHealingTroopInfo();
				info.Decode(entry.Value as Hashtable);
				healingTroops[entry.Key.ToString()] = info;
			}
			return true;
		}
	}
}
