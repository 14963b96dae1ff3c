/*
 * One temple's alliance, config, state and position, merged from a server row by Decode.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟神殿（data里的"alliance_temple"），按temple_id存：所属联盟、配置、状态（building、defending、repairing...）和坐标。
	/// </summary>
	public class AllianceTempleData
	{
		public long templeId;
		public long allianceId;
		public long ConfigId;
		public string State = string.Empty;
		public Coordinate Location;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "temple_id", ref templeId);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
			ret |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
			ret |= DatabaseTools.UpdateData(data, "state", ref State);
			// The coordinates go through locals, and Location is replaced as a whole only on a
			// change; a single | keeps x and y read after k reports a change.
			long k = Location.K, x = Location.X, y = Location.Y;
			bool moved = DatabaseTools.UpdateData(data, "k", ref k) | DatabaseTools.UpdateData(data, "x", ref x) | DatabaseTools.UpdateData(data, "y", ref y);
			if (moved)
			{
				Location = new Coordinate(k, x, y);
			}
			return ret | moved;
		}
	}
}
