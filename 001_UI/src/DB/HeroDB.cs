/*
 * Table of HeroData rows keyed by uid, each applied through Decode.
 */
namespace DB
{
	public class HeroDB : DataTable<HeroData>
	{
		public HeroDB() : base("uid", (data, row) => data.Decode(row))
		{
		}
	}
}
