/*
 * One decoration's fields; Decode merges a row and reports whether any of the three fields
 * reported a change.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟的一种城堡装饰（data里的"alliance_decoration"），按display_id存；active 1 = 正在使用，end_time 到期时间。
	/// </summary>
	public class AllianceDecorationData
	{
		public long DisplayId;
		public long Active;
		public long End_time;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "display_id", ref DisplayId);
			ret |= DatabaseTools.UpdateData(data, "active", ref Active);
			ret |= DatabaseTools.UpdateData(data, "end_time", ref End_time);
			return ret;
		}
	}
}
