/*
 * Registers alliance territory blocks with the shared table base, keyed by "border_id".
 */
using System.Collections.Generic;

namespace DB
{
	public class ZoneBorderDB : DataTable<ZoneBorderData>
	{
		public ZoneBorderDB() : base("border_id", (data, row) => data.Decode(row))
		{
		}

		public List<ZoneBorderData> GetZoneBordersByAllianceID(long allianceId)
		{
			// Builds a new list by scanning every block; the list is empty when the alliance has
			// none.
			List<ZoneBorderData> list = new List<ZoneBorderData>();
			foreach (ZoneBorderData border in _datas.Values)
			{
				if (border.allianceId == allianceId)
				{
					list.Add(border);
				}
			}
			return list;
		}
	}
}
