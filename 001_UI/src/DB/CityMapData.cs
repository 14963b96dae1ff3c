/*
 * Holds one city building row, including its type, level and job ids, and refreshes the fields in
 * place from server rows that CityMapDB passes in.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 城市里的一座建筑（data里的"city_map"），按building_id存。
	/// </summary>
	public class CityMapData
	{
		public long buildingId;
		public long uid;
		public long cityId;
		public long typeId;
		public long level;
		public long jobId;
		public long trainingJobId;
		public long gloryLevel;

		public bool Decode(Hashtable data)
		{
			// CityMapDB raises onDataChanged when this reports true. All eight keys are read
			// because `|=` does not short-circuit.
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "building_id", ref buildingId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "city_id", ref cityId);
			ret |= DatabaseTools.UpdateData(data, "type_id", ref typeId);
			ret |= DatabaseTools.UpdateData(data, "level", ref level);
			ret |= DatabaseTools.UpdateData(data, "job_id", ref jobId);
			ret |= DatabaseTools.UpdateData(data, "training_job_id", ref trainingJobId);
			ret |= DatabaseTools.UpdateData(data, "glory_level", ref gloryLevel);
			return ret;
		}
	}
}
