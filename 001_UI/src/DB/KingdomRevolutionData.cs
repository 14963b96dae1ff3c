using System.Collections;

namespace DB
{
	/// <summary>
	/// The player's progress in one kingdom revival task (data "kingdom_revolution", key quest_id).
	/// </summary>
	public class KingdomRevolutionData
	{
		public long QuestId;
		public long Progress;
		public KRTaskState State;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "quest_id", ref QuestId);
			ret |= DatabaseTools.UpdateData(data, "progress", ref Progress);
			long state = (long)State;
			if (DatabaseTools.UpdateData(data, "state", ref state))
			{
				State = (KRTaskState)state;
				ret = true;
			}
			return ret;
		}
	}
}
