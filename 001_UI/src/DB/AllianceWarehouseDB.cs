/*
 * Stores alliance warehouse rows keyed by building_id, decoding each with
 * AllianceWareHouseData.Decode, and finds the player's own warehouse by scanning all rows.
 */
namespace DB
{
	public class AllianceWarehouseDB : DataTable<AllianceWareHouseData>
	{
		public AllianceWarehouseDB() : base("building_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>玩家联盟的仓库，没有时为null。</summary>
		public AllianceWareHouseData GetMyWarehouseData()
		{
			foreach (AllianceWareHouseData data in _datas.Values)
			{
				// The non-zero check makes a player with allianceId 0 get null instead of a row
				// whose alliance id is also 0.
				if (data.AllianceId != 0 && data.AllianceId == PlayerData.inst.allianceId)
				{
					return data;
				}
			}
			return null;
		}
	}
}
