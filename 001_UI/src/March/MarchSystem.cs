using System.Collections.Generic;
using DB;

namespace March
{
	/// <summary>
	/// The marches on the map, one March for each row of the march table (DBManager.DB_March),
	/// keyed by march id.
	/// </summary>
	public class MarchSystem
	{
		private readonly Dictionary<long, March> _marches = new Dictionary<long, March>();

		public Dictionary<long, March> marches
		{
			get
			{
				Dictionary<long, MarchData> rows = DBManager.inst.DB_March.datas;
				List<long> gone = new List<long>();
				foreach (long marchId in _marches.Keys)
				{
					if (!rows.ContainsKey(marchId))
					{
						gone.Add(marchId);
					}
				}
				for (int i = 0; i < gone.Count; i++)
				{
					_marches.Remove(gone[i]);
				}
				foreach (KeyValuePair<long, MarchData> row in rows)
				{
					if (!_marches.ContainsKey(row.Key))
					{
						_marches.Add(row.Key, new March(row.Value));
					}
				}
				return _marches;
			}
		}
	}
}
