/*
 * Alliance Valhallas keyed by building_id, with a lookup for the player's alliance.
 */
namespace DB
{
	public class AllianceValhallaDB : DataTable<AllianceValhallaData>
	{
		public AllianceValhallaDB() : base("building_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>玩家联盟的英灵殿，没有时为null。</summary>
		public AllianceValhallaData GetMyValhallaData()
		{
			foreach (AllianceValhallaData data in _datas.Values)
			{
				// The nonzero check keeps a player with allianceId 0 from matching a Valhalla that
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
