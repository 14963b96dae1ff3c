/*
 * One super mine's alliance, config and position, merged from a server row by Decode.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟超级矿（data里的"alliance_super_mine"），按super_mine_id存：所属联盟、配置（alliance_buildings里的资源类型）和坐标。
	/// </summary>
	public class AllianceSuperMineData
	{
		public long superMineId;
		public long allianceId;
		public long ConfigId;
		public Coordinate Location;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "super_mine_id", ref superMineId);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
			ret |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
			long k = Location.K, x = Location.X, y = Location.Y;
			// A single | keeps all three coordinates read, and Location is replaced as a whole
			// only when one of them reports a change.
			bool moved = DatabaseTools.UpdateData(data, "k", ref k) | DatabaseTools.UpdateData(data, "x", ref x) | DatabaseTools.UpdateData(data, "y", ref y);
			if (moved)
			{
				Location = new Coordinate(k, x, y);
			}
			return ret | moved;
		}
	}
}
