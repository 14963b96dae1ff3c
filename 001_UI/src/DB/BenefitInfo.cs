/*
 * Holds one benefit's total and its building, hero and research parts, refreshed in place from a
 * server row.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家一项属性加成的数值：总值与各来源（建筑、英雄、研究）的部分。
	/// </summary>
	public class BenefitInfo
	{
		/// <summary>
		/// Decode never sets id, so whoever creates the object has to fill it in.
		/// </summary>
		public string id = string.Empty;
		public float total;
		public float building;
		public float hero;
		public float research;

		public bool Decode(Hashtable data)
		{
			// The result is true if any of the four updates reported true.
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "total", ref total);
			ret |= DatabaseTools.UpdateData(data, "building", ref building);
			ret |= DatabaseTools.UpdateData(data, "hero", ref hero);
			ret |= DatabaseTools.UpdateData(data, "research", ref research);
			return ret;
		}
	}
}
