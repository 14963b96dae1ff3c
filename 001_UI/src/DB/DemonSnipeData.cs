/*
 * Holds one quest's progress and status and decodes a server row into them, returning true when
 * any of the four fields changed.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家恶魔狙击任务的进度（data里的"demon_snipe"），按uid+quest_id存；status 1 = 奖励可领。
	/// </summary>
	public class DemonSnipeData
	{
		public long uid;
		public long questId;
		public long progress;
		public long status;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "quest_id", ref questId);
			ret |= DatabaseTools.UpdateData(data, "progress", ref progress);
			ret |= DatabaseTools.UpdateData(data, "status", ref status);
			return ret;
		}
	}
}
