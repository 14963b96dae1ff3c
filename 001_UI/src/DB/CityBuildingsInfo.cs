/*
 * Keeps the stronghold level from the "buildings" table inside a city row.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 城市行里的"buildings"：主城（stronghold）等级。
	/// </summary>
	public class CityBuildingsInfo
	{
		public long level_stronghold;

		public bool Decode(Hashtable data)
		{
			return DatabaseTools.UpdateData(data, "level_stronghold", ref level_stronghold);
		}
	}
}
