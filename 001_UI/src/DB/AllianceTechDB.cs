/*
 * Alliance tech entries keyed by research_id, decoded by AllianceTechData.Decode.
 */
namespace DB
{
	public class AllianceTechDB : DataTable<AllianceTechData>
	{
		public AllianceTechDB() : base("research_id", (data, row) => data.Decode(row))
		{
		}
	}
}
