using System.Collections;

namespace DB
{
	/// <summary>
	/// One quest card of the kingdom mobilization board (data "kingdom_quest", key slot). A card waits
	/// (Preparing) until prepare_time, can then be accepted until end_time; a released random quest
	/// (Publish) shows until its end_time, when the board refreshes.
	/// </summary>
	public class KingdomQuestData
	{
		public enum RefreshState
		{
			Preparing = 0,
			Publish = 1,
			Acceptable = 2,
		}

		public enum QuestType
		{
			Normal = 0,
			Random = 1,
		}

		public long SlotID;
		public long QuestID;
		public long RewardID;
		public QuestType Type;
		public RefreshState State;
		public long PrepareTime;
		public long AcceptEndTime;

		public KDActivityTaskInfo TaskInfo
		{
			get { return ConfigManager.inst.DB_KDActivityTask.GetData(QuestID); }
		}

		/// <summary>The end of the card's current stage: its preparing time while it prepares.</summary>
		public long EndTime
		{
			get { return State == RefreshState.Preparing ? PrepareTime : AcceptEndTime; }
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "slot", ref SlotID);
			ret |= DatabaseTools.UpdateData(data, "quest_id", ref QuestID);
			ret |= DatabaseTools.UpdateData(data, "reward_id", ref RewardID);
			long value = (long)Type;
			if (DatabaseTools.UpdateData(data, "type", ref value))
			{
				Type = (QuestType)value;
				ret = true;
			}
			value = (long)State;
			if (DatabaseTools.UpdateData(data, "state", ref value))
			{
				State = (RefreshState)value;
				ret = true;
			}
			ret |= DatabaseTools.UpdateData(data, "prepare_time", ref PrepareTime);
			ret |= DatabaseTools.UpdateData(data, "end_time", ref AcceptEndTime);
			return ret;
		}
	}
}
