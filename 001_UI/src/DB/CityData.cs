using System.Collections;

namespace DB
{
	/// <summary>
	/// 城市（data里的"city"），按city_id存。
	/// </summary>
	public class CityData
	{
		public long cityId;
		public long uid;
		public long level;
		public Coordinate cityLocation;
		public CityResourceInfo resources = new CityResourceInfo();

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "city_id", ref cityId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "level", ref level);
			ret |= DatabaseTools.UpdateData(data, "k", ref cityLocation.K);
			ret |= DatabaseTools.UpdateData(data, "x", ref cityLocation.X);
			ret |= DatabaseTools.UpdateData(data, "y", ref cityLocation.Y);
			if (data.ContainsKey("resources"))
			{
				ret |= resources.Decode(data["resources"] as Hashtable);
			}
			return ret;
		}
	}
}
