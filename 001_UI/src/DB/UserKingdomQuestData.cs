/*
 * Holds one player's kingdom-quest row: the quest, its slot and progress, the state, daily and
 * purchase counters, and three score totals. Decode reads each key from the server row and reports
 * whether any read returned true. The table uses that result to decide whether to raise its change
 * event.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// The player's kingdom quest (kingdom mobilization) row (data "user_kingdom_quest", key uid); its
	/// state is the number the server sends as quest_state.
	/// </summary>
	public class UserKingdomQuestData
	{
		/// <summary>
		/// Numbers map straight onto these members; a number outside 0 to 6 still casts, giving a
		/// value with no named member.
		/// </summary>
		public enum QuestState
		{
			None = 0,
			Publish = 1,
			Doing = 2,
			Done = 3,
			Fail = 4,
			Abort = 5,
			Commit = 6,
		}

		public long uid;
		public long QuestID;
		public long RewardID;
		public long AcceptedSlot;
		public long AcceptTimeStamp;
		public long LimitJob;
		public long CurrentNum;
		public long RequireNum;
		public QuestState State;
		public long DailyTimes;
		public long BuyTimes;
		public long CanBuyTimes;
		public long AcceptTimes;
		public long CommitTimes;
		public long UserKingdomScore;
		public long UserAllianceScore;
		public long AllianceScore;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "quest_id", ref QuestID);
			ret |= DatabaseTools.UpdateData(data, "reward_id", ref RewardID);
			ret |= DatabaseTools.UpdateData(data, "slot", ref AcceptedSlot);
			ret |= DatabaseTools.UpdateData(data, "accept_time", ref AcceptTimeStamp);
			ret |= DatabaseTools.UpdateData(data, "job_id", ref LimitJob);
			ret |= DatabaseTools.UpdateData(data, "current_num", ref CurrentNum);
			ret |= DatabaseTools.UpdateData(data, "require_num", ref RequireNum);
			// The state goes through a long seeded with the current state, so a failed read leaves
			// State unchanged; only a true read casts it back and marks the row changed.
			long state = (long)State;
			if (DatabaseTools.UpdateData(data, "quest_state", ref state))
			{
				State = (QuestState)state;
				ret = true;
			}
			ret |= DatabaseTools.UpdateData(data, "daily_times", ref DailyTimes);
			ret |= DatabaseTools.UpdateData(data, "buy_times", ref BuyTimes);
			ret |= DatabaseTools.UpdateData(data, "can_buy_times", ref CanBuyTimes);
			ret |= DatabaseTools.UpdateData(data, "accept_times", ref AcceptTimes);
			ret |= DatabaseTools.UpdateData(data, "commit_times", ref CommitTimes);
			ret |= DatabaseTools.UpdateData(data, "user_kingdom_score", ref UserKingdomScore);
			ret |= DatabaseTools.UpdateData(data, "user_alliance_score", ref UserAllianceScore);
			ret |= DatabaseTools.UpdateData(data, "alliance_score", ref AllianceScore);
			return ret;
		}
	}
}
