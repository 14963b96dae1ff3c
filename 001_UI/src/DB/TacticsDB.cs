/*
 * Holds tactics rows keyed by uid through the DataTable base, decoding each with
 * TacticsData.Decode.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 战术书表（data里的"tactics"），按uid存。
	/// </summary>
	public class TacticsDB : DataTable<TacticsData>
	{
		public TacticsDB() : base("uid", (data, row) => data.Decode(row))
		{
		}
	}
}
