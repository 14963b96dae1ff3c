/*
 * Holds one quest's id, group, status and type; Decode reports a change when UpdateData returns
 * true for any of the four keys.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家的任务（data里的"quest"），按quest_id存：status 0 = 进行中；group_id非0的是任务组（章节）任务。
	/// </summary>
	public class QuestData
	{
		public long questId;
		public long groupId;
		/// <summary>
		/// 0 is the in-progress status that GroupQuests filters on.
		/// </summary>
		public int Status;
		/// <summary>任务的类型（"type"）。</summary>
		public int Type;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "quest_id", ref questId);
			ret |= DatabaseTools.UpdateData(data, "group_id", ref groupId);
			ret |= DatabaseTools.UpdateData(data, "status", ref Status);
			ret |= DatabaseTools.UpdateData(data, "type", ref Type);
			return ret;
		}
	}
}
