/*
 * Alliance hospitals keyed by building_id, with a lookup for the player's own alliance.
 */
namespace DB
{
	public class AllianceHospitalDB : DataTable<AllianceHospitalData>
	{
		public AllianceHospitalDB() : base("building_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>玩家联盟的医院，没有时为null。</summary>
		public AllianceHospitalData GetMyHospitalData()
		{
			foreach (AllianceHospitalData data in _datas.Values)
			{
				// The nonzero check keeps a player with allianceId 0 from matching a hospital that
				// has no alliance.
				if (data.AllianceID != 0 && data.AllianceID == PlayerData.inst.allianceId)
				{
					return data;
				}
			}
			return null;
		}
	}
}
