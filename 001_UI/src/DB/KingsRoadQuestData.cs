/*
 * Holds one Kings Road quest's owner, id, progress and state, filled from a server row by Decode.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 国王之路的一个任务进度（data里的"kings_road_quest"，键quest_id）：state是服务器发来的数字。
	/// </summary>
	public class KingsRoadQuestData
	{
		public enum EQuestState
		{
			QUEST_STATE_NONE = 0,
			QUEST_STATE_DOING = 1,
			QUEST_STATE_DONE = 2,
			QUEST_STATE_COMMIT = 3,
		}

		public long UID;
		public long Questid;
		public long Progress;
		public EQuestState State;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref UID);
			ret |= DatabaseTools.UpdateData(data, "quest_id", ref Questid);
			ret |= DatabaseTools.UpdateData(data, "progress", ref Progress);
			// State is read through a long copy of the current value and cast back only when
			// UpdateData returns true for "state", so a row without it keeps the old state.
			long state = (long)State;
			if (DatabaseTools.UpdateData(data, "state", ref state))
			{
				State = (EQuestState)state;
				ret = true;
			}
			return ret;
		}
	}
}
