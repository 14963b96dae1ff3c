/*
 * Dragon table keyed by uid, which decodes each row through DragonData.Decode.
 */
namespace DB
{
	/// <summary>
	/// 龙表（data里的"dragon"），按uid存。
	/// </summary>
	public class DragonDB : DataTable<DragonData>
	{
		public DragonDB() : base("uid", (data, row) => data.Decode(row))
		{
		}
	}
}
