/*
 * Holds kingdom quest data decoded from the server. That data is an activity state code (none,
 * running or show), the player's quest state cast from a number, and the quest action end time.
 */
using System.Collections;
using DB;
using UnityEngine;

/// <summary>
/// 王国动员活动数据
/// </summary>
public class KingdomQuestActivityData : ActivityBaseData
{
	public const long ACTIVITY_NONE = 0;
	public const long ACTIVITY_RUNNING = 1;
	public const long ACTIVITY_SHOW = 2;

	private long _questEndTime;
	private long _state;
	private UserKingdomQuestData.QuestState _questState;

	public long QuestEndTime
	{
		get
		{
			return _questEndTime;
		}
	}
	public long State
	{
		get
		{
			return _state;
		}
	}
	public UserKingdomQuestData.QuestState QuestState
	{
		get
		{
			return _questState;
		}
	}
	public override void Decode(Hashtable source)
	{
		// The base fields are decoded before the null check, so a null payload still reaches the
		// base decode.
		base.Decode(source);
		if (source == null)
		{
			return;
		}
		DatabaseTools.UpdateData(source, "state", ref _state);

		long lstate = 0;
		DatabaseTools.UpdateData(source, "quest_state", ref lstate);
		_questState = (UserKingdomQuestData.QuestState)lstate;

		DatabaseTools.UpdateData(source, "action_end_time", ref _questEndTime);
	}
	public override void Clear()
	{
		base.Clear();
		// Clearing resets the activity state to none, while the quest state and end time keep
		// their values.
		_state = ACTIVITY_NONE;
	}

	public bool IsRunning
	{
		get
		{
			return _state == ACTIVITY_RUNNING;
		}
	}
	public bool IsShow
	{
		get
		{
			return _state == ACTIVITY_SHOW;
		}
	}
}
