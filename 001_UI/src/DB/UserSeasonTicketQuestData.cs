/*
 * Holds one challenge's progress and status decoded from a server row.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 通行证的一个挑战进度（data里的"user_season_ticket_quest"，键quest_id = 挑战internal_id）：status是服务器发来的数字。
	/// </summary>
	public class UserSeasonTicketQuestData
	{
		public enum Statue
		{
			Not_Complete = 0,
			Complete = 1,
			Reward = 2,
		}

		public long uid;
		public long questId;
		public long progress;
		public Statue status;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "quest_id", ref questId);
			ret |= DatabaseTools.UpdateData(data, "progress", ref progress);
			// The status goes through a long seeded with the current value, so a failed read
			// leaves it unchanged; a true read casts it back and marks the row changed.
			long value = (long)status;
			if (DatabaseTools.UpdateData(data, "status", ref value))
			{
				status = (Statue)value;
				ret = true;
			}
			return ret;
		}
	}
}
