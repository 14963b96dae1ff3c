/*
 * Alliances keyed by alliance_id, each row merged by AllianceData.Decode.
 */
namespace DB
{
	public class AllianceDB : DataTable<AllianceData>
	{
		public AllianceDB() : base("alliance_id", (data, row) => data.Decode(row))
		{
		}
	}
}
