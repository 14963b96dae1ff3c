/*
 * Holds a march's troops by unit config ID, rebuilt wholly by Decode from a table mapping unit key
 * to count.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 行军的部队（march行里的"troops"：兵种id -> 数量）。
	/// </summary>
	public class TroopsInfo
	{
		public Dictionary<string, Unit> troops = new Dictionary<string, Unit>();

		public long totalCount
		{
			get
			{
				long total = 0;
				foreach (Unit unit in troops.Values)
				{
					total += unit.Count;
				}
				return total;
			}
		}

		public bool Decode(Hashtable data)
		{
			troops.Clear();
			foreach (DictionaryEntry entry in data)
			{
				int count = 0;
				Unit_StatisticsInfo info = ConfigManager.inst.DB_Unit_Statistics.GetData(entry.Key.ToString());
				// Unknown unit keys and counts that fail to convert are skipped. Decode still
				// returns true, so a troops table always counts as a change.
				if (info != null && DatabaseTools.UpdateData(entry.Value, ref count))
				{
					troops[info.ID] = new Unit(info.Type, info.Troop_Tier, count);
				}
			}
			return true;
		}
	}
}
