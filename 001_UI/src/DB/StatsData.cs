/*
 * Holds one named counter with its count and modification time; Decode reports a change when
 * UpdateData returns true for any of the three keys.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家的一项计数（data里的"stats"，按name存）：次数与最后修改时间。
	/// </summary>
	public class StatsData
	{
		public string name = string.Empty;
		public long count;
		public long mtime;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "name", ref name);
			ret |= DatabaseTools.UpdateData(data, "count", ref count);
			ret |= DatabaseTools.UpdateData(data, "mtime", ref mtime);
			return ret;
		}
	}
}
