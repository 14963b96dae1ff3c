/*
 * Holds one alliance warehouse row and refreshes its fields in place from a server row.
 * AllianceWarehouseDB keeps one instance per building_id and calls Decode on it for every row that
 * arrives.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟的仓库（data里的"alliance_warehouse"，按building_id存）：所属联盟、位置、状态、是否已被拆除待重放（clear_away）。
	/// </summary>
	public class AllianceWareHouseData
	{
		/// <summary>
		/// Decoded from "state" through UpdateData, so the member order must match the values the
		/// server sends.
		/// </summary>
		public enum State
		{
			Unplaced,
			Building,
			Complete,
			Freeze,
		}

		public long WarehouseId;
		public long AllianceId;
		public long ConfigId;
		public Coordinate Location;
		public State CurrentState;
		public long ClearAway;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			// The row's building_id is stored as WarehouseId, which is the same key
			// AllianceWarehouseDB indexes rows by.
			ret |= DatabaseTools.UpdateData(data, "building_id", ref WarehouseId);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref AllianceId);
			ret |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
			ret |= DatabaseTools.UpdateData(data, "k", ref Location.K);
			ret |= DatabaseTools.UpdateData(data, "x", ref Location.X);
			ret |= DatabaseTools.UpdateData(data, "y", ref Location.Y);
			ret |= DatabaseTools.UpdateData(data, "state", ref CurrentState);
			ret |= DatabaseTools.UpdateData(data, "clear_away", ref ClearAway);
			return ret;
		}
	}
}
