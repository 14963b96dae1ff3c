/*
 * Holds a player's free recruit cooldown end times per kind, decoded from a server row.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的传奇神殿（data里的"legend_temple"，按uid存）：各种免费招募的冷却结束时间（free_cd：{种类: 时间}）。
	/// </summary>
	public class LegendTempleData
	{
		public long uid;
		public Dictionary<int, long> FreeCD = new Dictionary<int, long>();

		public bool Decode(Hashtable data)
		{
			bool ret = DatabaseTools.UpdateData(data, "uid", ref uid);
			Hashtable cd = data["free_cd"] as Hashtable;
			if (cd != null)
			{
				// A free_cd table replaces the whole map. Non-integer keys and values that fail to
				// convert are dropped, and the row counts as changed even if the map comes out
				// empty.
				FreeCD.Clear();
				foreach (DictionaryEntry entry in cd)
				{
					int kind = 0;
					long time = 0;
					if (int.TryParse(entry.Key.ToString(), out kind) && DatabaseTools.UpdateData(entry.Value, ref time))
					{
						FreeCD[kind] = time;
					}
				}
				ret = true;
			}
			return ret;
		}
	}
}
