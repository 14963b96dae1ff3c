/*
 * One alliance member's uid, title and join time, merged from a server row; the title values are
 * those named by AllianceTitle.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟成员：uid、职位（title）与入盟时间。
	/// </summary>
	public class AllianceMemberData
	{
		public long uid;
		public long title;
		public long joinTime;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "title", ref title);
			ret |= DatabaseTools.UpdateData(data, "join_time", ref joinTime);
			return ret;
		}
	}
}
