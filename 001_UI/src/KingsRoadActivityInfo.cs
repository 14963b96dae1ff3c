/*
 * Activity record for the KingsRoad event: it adds a group id to the base activity data and
 * decides whether the activity is empty from the timings and quest states held by KingsRoadMgr.
 */
using System.Collections.Generic;
using DB;

public class KingsRoadActivityInfo : ActivityBaseData
{
	public long activity_group_id;
	
	public override bool IsEmpty()
	{
		// Empty when either time is not set, or when missions have ended and no quest remains in
		// the DONE or COMMIT state.
		if(KingsRoadMgr.Instance.GetStartTime() <= 0 || KingsRoadMgr.Instance.GetAwardEndTime() <= 0)
			return true;

		if(NetServerTime.inst.ServerTimestamp >= KingsRoadMgr.Instance.GetMissionEndTime())
		{
			List<long> unfinishedQuestList = KingsRoadMgr.Instance.GetQuestList_ByState(KingsRoadQuestData.EQuestState.QUEST_STATE_DONE);
			List<long> unRewardQuestList = KingsRoadMgr.Instance.GetQuestList_ByState(KingsRoadQuestData.EQuestState.QUEST_STATE_COMMIT);
			if (unfinishedQuestList.Count == 0 && unRewardQuestList.Count == 0)
				return true;
		}
		
	    return false;
	}
	
	public override void Clear()
	{
		base.Clear();
		activity_group_id = 0;
	}

	public override void Decode(System.Collections.Hashtable data)
	{
		if (null == data)
			return;

		base.Decode(data);
		
		bool ret = false;
		ret |= DatabaseTools.UpdateData(data, "activity_group_id", ref activity_group_id);
	}
}
