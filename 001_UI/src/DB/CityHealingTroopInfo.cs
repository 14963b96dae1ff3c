/*
 * Holds one troop type's hospital counts, total and healing, from a row like {total, healing}.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 医院里一种兵的伤兵：总数与正在治疗的数量。
	/// </summary>
	public class CityHealingTroopInfo
	{
		public long totalCount;
		public long healingCount;

		public bool Decode(Hashtable data)
		{
			// Both keys are read; the result is true if either update reported true.
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "total", ref totalCount);
			ret |= DatabaseTools.UpdateData(data, "healing", ref healingCount);
			return ret;
		}
	}
}
