/*
 * Keeps a city's four resource amounts and its per-second upkeep, refreshed from the city row's
 * "resources" table.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 城市资源存量。
	/// </summary>
	public class CityResourceInfo
	{
		public enum ResourceType
		{
			FOOD,
			WOOD,
			SILVER,
			ORE,
		}

		/// <summary>
		/// Indexed by the ResourceType value, so the array length must match the number of enum
		/// members; a new resource type needs a larger array.
		/// </summary>
		double[] _resources = new double[4];

		/// <summary>
		/// 部队每秒消耗的粮食。
		/// </summary>
		public long totalUpkeepsInSecond;

		public double GetCurrentResource(ResourceType type)
		{
			return _resources[(int)type];
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			// A null table returns false and keeps the previous amounts.
			if (data == null)
			{
				return ret;
			}
			ret |= DatabaseTools.UpdateData(data, "food", ref _resources[(int)ResourceType.FOOD]);
			ret |= DatabaseTools.UpdateData(data, "wood", ref _resources[(int)ResourceType.WOOD]);
			ret |= DatabaseTools.UpdateData(data, "silver", ref _resources[(int)ResourceType.SILVER]);
			ret |= DatabaseTools.UpdateData(data, "ore", ref _resources[(int)ResourceType.ORE]);
			ret |= DatabaseTools.UpdateData(data, "upkeep", ref totalUpkeepsInSecond);
			return ret;
		}
	}
}
