using System.Collections;

namespace DB
{
	/// <summary>
	/// One entry of the alliance's kingdom quest record (data "kingdom_quest_log", key log_id): who
	/// took, finished, dropped or released which quest, and when (mtime).
	/// </summary>
	public class KingdomQuestLogData
	{
		public long logId;
		public long uid;
		public long questId;
		public long mtime;
		public UserKingdomQuestData.QuestState state;
		public KingdomQuestNameData rankDataName;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "log_id", ref logId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "quest_id", ref questId);
			ret |= DatabaseTools.UpdateData(data, "mtime", ref mtime);
			long value = (long)state;
			if (DatabaseTools.UpdateData(data, "state", ref value))
			{
				state = (UserKingdomQuestData.QuestState)value;
				ret = true;
			}
			if (data.ContainsKey("name"))
			{
				rankDataName = KMQuestManager.Instance.GetKingdomQuestNameData(data, "name");
				ret = true;
			}
			return ret;
		}
	}
}
