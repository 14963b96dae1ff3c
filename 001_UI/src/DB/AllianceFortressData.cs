/*
 * One fortress's owner, config, state and position, merged from a server row by Decode.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟堡垒（data里的"alliance_fortress"），按fortress_id存：所属联盟、占领联盟、配置、状态
	/// （building、unComplete、repairing、broken、demolishing、unDefend、defending）和坐标。
	/// </summary>
	public class AllianceFortressData
	{
		public long fortressId;
		public long allianceId;
		public long OwnerAllianceID;
		public long ConfigId;
		public string State = string.Empty;
		public Coordinate Location;

		/// <summary>建成了（不在建造中，也未完成建造）。</summary>
		public bool IsComplete
		{
			// A fresh instance whose State is still empty counts as complete.
			get { return State != "building" && State != "unComplete"; }
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "fortress_id", ref fortressId);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
			ret |= DatabaseTools.UpdateData(data, "owner_alliance_id", ref OwnerAllianceID);
			ret |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
			ret |= DatabaseTools.UpdateData(data, "state", ref State);
			// The coordinates are read into locals, and Location is replaced as a whole only when
			// one of them reports a change.
			long k = Location.K, x = Location.X, y = Location.Y;
			// A single | rather than || keeps x and y read after k reports a change; with ||, a
			// row changing both k and y would keep the old y.
			bool moved = DatabaseTools.UpdateData(data, "k", ref k) | DatabaseTools.UpdateData(data, "x", ref x) | DatabaseTools.UpdateData(data, "y", ref y);
			if (moved)
			{
				Location = new Coordinate(k, x, y);
			}
			return ret | moved;
		}
	}
}
