/*
 * Keeps a city's troop counts by unit id and splits the sum into troops and traps. Each unit is
 * classified through its Unit_Statistics config row, and the sums are recomputed on every access.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 城市的部队（城市行里的"troops"等：兵种id -> 数量）；陷阱（兵种类型trap）单独合计。
	/// </summary>
	public class CityTroopsInfo
	{
		public Dictionary<string, long> troops = new Dictionary<string, long>();

		public long totalTroopsCount
		{
			get { return Sum(false); }
		}

		public long totalTrapsCount
		{
			get { return Sum(true); }
		}

		long Sum(bool traps)
		{
			long total = 0;
			foreach (KeyValuePair<string, long> kv in troops)
			{
				// A unit with no config row counts as a troop, not a trap.
				Unit_StatisticsInfo info = ConfigManager.inst.DB_Unit_Statistics.GetData(kv.Key);
				bool isTrap = info != null && info.Type == "trap";
				// For example, {"u1": 100, "t1": 20} with t1 of type "trap" gives 100 troops and
				// 20 traps.
				if (isTrap == traps)
				{
					total += kv.Value;
				}
			}
			return total;
		}

		public bool Decode(Hashtable data)
		{
			if (data == null)
			{
				return false;
			}
			// The map is cleared and rebuilt, so units missing from the new table are dropped.
			troops.Clear();
			foreach (DictionaryEntry entry in data)
			{
				long count = 0;
				// Entries whose count does not parse are left out.
				if (DatabaseTools.UpdateData(entry.Value, ref count))
				{
					troops[entry.Key.ToString()] = count;
				}
			}
			return true;
		}
	}
}
