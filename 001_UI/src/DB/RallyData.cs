/*
 * Holds one rally's owner, alliance, target player and target coordinate, decoded from a server
 * row.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 集结（data里的"rally"），按rally_id存：发起者、目标与目标坐标。
	/// </summary>
	public class RallyData
	{
		/// <summary>集结的种类（"subtype"）：超级集结要花金币，见MarchSystem.StartRally的super_rally。</summary>
		public enum RallySubType
		{
			TYPE_RALLY_SUPER = 1,
		}

		public long rallyId;
		public long ownerUid;
		public long ownerAllianceId;
		public long targetUid;
		public Coordinate location;
		public RallySubType subtype;

		public bool IsSuperRally()
		{
			// Any subtype other than 1 counts as a normal rally.
			return subtype == RallySubType.TYPE_RALLY_SUPER;
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "rally_id", ref rallyId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref ownerUid);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref ownerAllianceId);
			ret |= DatabaseTools.UpdateData(data, "target_uid", ref targetUid);
			ret |= DatabaseTools.UpdateData(data, "subtype", ref subtype);
			// The coordinate is read only when the row carries a target table; otherwise the
			// previous location is kept, and k, x and y each update on their own.
			Hashtable target = data["target"] as Hashtable;
			if (target != null)
			{
				ret |= DatabaseTools.UpdateData(target, "k", ref location.K);
				ret |= DatabaseTools.UpdateData(target, "x", ref location.X);
				ret |= DatabaseTools.UpdateData(target, "y", ref location.Y);
			}
			return ret;
		}
	}
}
