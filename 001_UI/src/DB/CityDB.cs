/*
 * Stores city rows keyed by city_id and finds a player's city by a linear scan.
 */
namespace DB
{
	public class CityDB : DataTable<CityData>
	{
		public CityDB() : base("city_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>
		/// 该玩家的城市；没有时为null。
		/// </summary>
		public CityData GetByUid(long uid)
		{
			// If several rows share the uid, which one is returned depends on the dictionary's
			// enumeration order.
			foreach (CityData city in _datas.Values)
			{
				if (city.uid == uid)
				{
					return city;
				}
			}
			return null;
		}
	}
}
