/*
 * Singleton that holds the client state of the KingsRoad activity. Init subscribes to the two DB
 * tables and the activity message port, then builds state from the data already stored. A chest
 * update rebuilds a sorted chest list and a quest update rebuilds seven per-day quest lists; each
 * is followed by its notify callback. Day indexes and end timestamps come from the register offset
 * time plus day counts from the group config, and the red point and empty checks read all of
 * these.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;

public class KingsRoadMgr
{
	/// <summary>
	/// Fixed number of day lists built by UpdateData, and the upper bound for
	/// MaxDayCnt_DispatchQuest.
	/// </summary>
	public const int MaxDayCnt_Const = 7;
	public const int MaxMissionTabCnt = 3;

	//轮子内部数据
	public int MaxConfigMaxDayCnt;		//数据表里配置的，可以显示的最大天数
	
	//轮子基础数据--------------------------------------------------
	private static KingsRoadMgr _instance;
	public static KingsRoadMgr Instance
	{
		get
		{
			if (_instance == null)
				_instance = new KingsRoadMgr();
			return _instance;
		}
	}

	//活动基本数据
	public KingsRoadActivityInfo KingsRoadActivityInfo = new KingsRoadActivityInfo();	

	/// <summary>
	/// One entry per day, rebuilt by UpdateData; the chest list below is rebuilt by
	/// KingsRoad_UpdateData.
	/// </summary>
	protected List<KingRoad_SomeDayQuestList>			_QuestList = new List<KingRoad_SomeDayQuestList>();		// DB 的数据
	protected List<KingsRoad_ChestItem>					_ChestList = new List<KingsRoad_ChestItem>();			// DB 的数据


	//回调
	public Action				OnKingsRoadQuestDBUpdate;
	/// <summary>
	/// Fired after the chest list is rebuilt; OnKingsRoadQuestDBUpdate fires after the quest lists
	/// are rebuilt.
	/// </summary>
	public Action				OnKingsRoadDBUpdate;

	public void Init()
	{

		// Each call adds these handlers again, so calling Init twice makes every update fire
		// twice.
		DB.DBManager.inst.DB_KingsRoad.onDataUpdate += KingsRoad_UpdateData;
		DB.DBManager.inst.DB_KingsRoadQuest.onDataUpdate += KingsRoadQuest_UpdateData;

		MessageHub.inst.GetPortByAction("kings_road_activity").AddEvent(OnActivityState);

		// 登录时的数据在Init之前已经写入DB
		KingsRoad_UpdateData(DBManager.inst.DB_KingsRoad.Data);
		UpdateData();
	}

	/// <summary>
	/// Resets only the cached data; ClearAllData also empties the two DB tables.
	/// </summary>
	public void Clear()
	{
		MaxConfigMaxDayCnt = 0;
		if(KingsRoadActivityInfo != null)
			KingsRoadActivityInfo.Clear();

		_QuestList.Clear();
		_ChestList.Clear();
	}

	public void ClearAllData()
	{
		Clear();

		DBManager.inst.DB_KingsRoad.Clear();
		DBManager.inst.DB_KingsRoadQuest.Clear();
	}

	#region 公共属性
	public int		MaxDayCnt_DispatchQuest{ 
		get { 
			// Zero means not yet computed. The stored value is at least 1, so the config scan runs
			// once until Clear resets it. Example: a highest open_day of 9 stores 10 and returns
			// 7.
			if (MaxConfigMaxDayCnt == 0)
			{
				MaxConfigMaxDayCnt = GetConfigMaxDayIdx() + 1;
			}
			return Math.Min(MaxConfigMaxDayCnt, KingsRoadMgr.MaxDayCnt_Const);
		} }

	public long		MaxDayCnt_DoQuest{ get{
			ActivitySevenDayGroup main = GetCurrentActivityGroup();
			return main.mission_end_time;
	} }
	public long		DayCnt_CanRecvAward{ get{ 
			ActivitySevenDayGroup main = GetCurrentActivityGroup();
			return main.mission_end_time + 1; 
		}  }
	public long		DayCnt_Open{ get{ 
			ActivitySevenDayGroup main = GetCurrentActivityGroup();
			return main.reward_end_time; 
		}  }
	#endregion

	/// <summary>
	/// pause and close wipe both cached and DB data; init and resume change nothing.
	/// </summary>
	protected void OnActivityState(object data)
	{
		Hashtable ht = data as Hashtable;
		if (ht.ContainsKey("action"))
		{
			switch(ht["action"] as string)
			{
			case "init":
				break;
			case "resume":
				break;

			case "pause":
			case "close":
				Instance.ClearAllData();
				break;
			}
		}
	}

	public void UpdateData()
	{
		int todayIdx = GetCurrentDayIdx();
		_QuestList.Clear();
		// Always builds MaxDayCnt_Const lists for days 0 to 6, whatever the configured maximum.
		// Days without matching tabs get empty lists.
		for (int i = 0; i <= KingsRoadMgr.MaxDayCnt_Const - 1; ++i)
		{
			KingRoad_SomeDayQuestList item = new KingRoad_SomeDayQuestList();
			item.LoadData(KingsRoadActivityInfo.activity_group_id, i);
			_QuestList.Add(item);
		}
	}
	

	//dbData更新响应回调
	public void KingsRoad_UpdateData(KingsRoadData data)
	{
		//更新系统数据
		_ChestList.Clear();

		//读取宝箱配置
		ConfigActivitySevenDayQuestChest chestConfig = ConfigManager.inst.DB_ActivitySevenDayQuestChest;
		// Only chests of the group in the incoming record are kept, each paired with its exchange
		// count from the stash.
		Dictionary<long, ActivitySevenDayQuestChest> allChestMainData = chestConfig.GetAllData_ByInterId();
		var itor = allChestMainData.GetEnumerator();
		while(itor.MoveNext())
		{
			if (itor.Current.Value.groupInterId == data.GroupId)
			{
				KingsRoad_ChestItem item = new KingsRoad_ChestItem();
				item.mainData = itor.Current.Value;
				item.exchangeCnt = GetChessExchangeData(itor.Current.Key, data);
				_ChestList.Add(item);
			}
		}
		//然后进行排序
		_ChestList.Sort((n1, n2)=>{return n1.mainData.chest_sequence.CompareTo( n2.mainData.chest_sequence);});

		//通知数据更新
		if (OnKingsRoadDBUpdate != null)
			OnKingsRoadDBUpdate();
	}
	
	//dbData更新响应回调
	public void KingsRoadQuest_UpdateData(KingsRoadQuestData data)
	{
		//更新系统数据
		UpdateData();
		
		//通知数据更新
		if (OnKingsRoadQuestDBUpdate != null)
			OnKingsRoadQuestDBUpdate();
	}

	//其他公共访问接口-------------------------------------------------------------
    public List<KingsRoad_ChestItem> GetChestList()
	{
		return _ChestList;
	}

	/// <summary>
	/// Merges every day's DONE-state reward totals by item id. For example, day 0 {101:5} and day 1
	/// {101:3} give {101:8}.
	/// </summary>
	public Dictionary<long, int> GetUnRewardItemList()
	{
		Dictionary<long, int> retDict = new Dictionary<long, int>();

		var itorLoop = _QuestList.GetEnumerator();
		while(itorLoop.MoveNext())
		{
			Dictionary<long, int> subDict = itorLoop.Current.GetUnRewardItemList();
			var itorSubDict = subDict.GetEnumerator();
			while(itorSubDict.MoveNext())
			{
				long itemId = itorSubDict.Current.Key;
				int itemCnt = itorSubDict.Current.Value;
				if (retDict.ContainsKey(itemId))
				{
					retDict[itemId] = retDict[itemId] + itemCnt;
				}
				else
				{
					retDict[itemId] = itemCnt;
				}
			}
		}
		return retDict;
	}

	protected int GetChessExchangeData(long chessInterId, KingsRoadData data)
	{
		Dictionary<string, int> stasheList_new = data.stashes_chests.rewards;
		var itor_Loop = stasheList_new.GetEnumerator();
		while(itor_Loop.MoveNext())
		{
			// Stash keys are strings, so the chest id is compared by its decimal text; for
			// example, 42 matches key "42". A chest with no stash entry counts 0.
			if (itor_Loop.Current.Key.CompareTo(chessInterId.ToString()) == 0)
			{
				return itor_Loop.Current.Value;
			}
		}

		return 0;
	}
	
	public void Dispose()
	{
		
	}
	
	#region 外部调用的接口
	public KingRoad_SomeDayQuestList GetQuestList(int nDayIndex)
	{
		for (int i = 0; i < _QuestList.Count; ++i)
		{
			var item = _QuestList[i];
			if (item.DayIndex == nDayIndex)
			{
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns null when the day is unknown and a new empty list when the tab index is out of
	/// range. Otherwise it returns the day list's own stored list, so changes to it reach the
	/// manager's data.
	/// </summary>
	public List<KingsRoad_SomDayQuestItem> GetQuestList_DayIdx_MissonTabIdx(int nDayIndex, int nMissionTabIdx)
	{
		KingRoad_SomeDayQuestList dayList = GetQuestList(nDayIndex);
		if (dayList == null)
		{
			return null;
		}
		
		if (nMissionTabIdx >= 0 && nMissionTabIdx < dayList.TabShowList.Count)
		{
			return dayList.GetQuestListByMissionTabIdx(nMissionTabIdx);
		}

		return new List<KingsRoad_SomDayQuestItem>();
	}

	public int GetTotalQuestCnt()
	{
		int nRet = 0;
		var enumerator = _QuestList.GetEnumerator();
		while(enumerator.MoveNext())
		{
			nRet += enumerator.Current.GetTotalQuestCnt();
		}
		return nRet;
	}
	
	public int GetRewardQuestCnt()
	{
		int nRet = 0;
		var enumerator = _QuestList.GetEnumerator();
		while(enumerator.MoveNext())
		{
			nRet += enumerator.Current.GetRewardQuestCnt();
		}
		return nRet;
	}
	
	public List<long> GetQuestList_ByState(KingsRoadQuestData.EQuestState state)
	{
		List<long> retList = new List<long>();
		var itor_Loop = _QuestList.GetEnumerator();
		while(itor_Loop.MoveNext())
		{
			List<long> subList = itor_Loop.Current.GetQuestList(state);
			// Each day's ids are inserted at the front, so later days come first: day 0 [a] and
			// day 1 [b] give [b, a].
			retList.InsertRange(0, subList);
		}
		return retList;
	}

	#endregion

	public ActivitySevenDayGroup GetCurrentActivityGroup()
	{
		ActivitySevenDayGroup tmpData = ConfigManager.inst.DB_ActivitySevenDayGroup.GetData(KingsRoadMgr.Instance.KingsRoadActivityInfo.activity_group_id);
		return tmpData;
	}

	//当前是相对于屋脊的第几天
	public int GetCurrentDayIdx() 
	{
		// Seconds since the start offset. Integer division truncates toward zero, so up to one day
		// before the start still yields day 0. Example: 200000 seconds gives 2, which is then
		// clamped to the highest configured open_day.
		int diffTime = (NetServerTime.inst.ServerTimestamp - GetStartTime()); 
		int dayIdx = diffTime / 86400;
		int maxDayIdx = GetConfigMaxDayIdx();
		dayIdx = Math.Min(dayIdx, maxDayIdx);
		return dayIdx;
	}

	public int GetConfigMaxDayIdx()
	{
		// Highest open_day among tabs of the current group, or 0 when none match.
		int maxDayIdx = 0;
		Dictionary<long, ActivitySevenDayQuestTab> allData = ConfigManager.inst.DB_ActivitySevenDayQuestTab.GetAllDay_InterId();
		var enumerator = allData.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if (enumerator.Current.Value.groupInterId == this.KingsRoadActivityInfo.activity_group_id)
				maxDayIdx = Math.Max(maxDayIdx, (int)enumerator.Current.Value.open_day);
		}
		return maxDayIdx;
	}

	public int GetStartTime()
	{
		return (int)DBManager.inst.DB_KingsRoad.Data.OffsetRegisterTime;
	}

	public int GetMissionEndTime()
	{
		ActivitySevenDayGroup data = ConfigManager.inst.DB_ActivitySevenDayGroup.GetData(this.KingsRoadActivityInfo.activity_group_id);
		if (data == null)
			return 0;
		int gDermanyStart = GetStartTime();
		// The day count from the group config is scaled to seconds; for example, start 1000 and
		// mission_end_time 5 give 433000. Returns 0 when the group is not configured.
		int timestamp = gDermanyStart + (int)data.mission_end_time * 86400;
		return timestamp;
	}
	
	public int GetAwardEndTime()
	{
		ActivitySevenDayGroup data = ConfigManager.inst.DB_ActivitySevenDayGroup.GetData(this.KingsRoadActivityInfo.activity_group_id);
		if (data == null)
			return 0;
		int gDermanyStart = GetStartTime();
		// Same scheme with reward_end_time; IsEmpty treats 0 as not set.
		int timestamp = gDermanyStart + (int)data.reward_end_time * 86400;
		return timestamp;
	}
	
	
	//检查Tab的红点
	public bool IsShowRedPoint_Tab(int nDayIndex, int nMissionTabIdx)
	{
		KingRoad_SomeDayQuestList dayList = GetQuestList(nDayIndex);
		if (dayList == null)
		{
			return false;
		}
		
		// Out-of-range tabs and unknown days give no red point.
		if (nMissionTabIdx >= 0 && nMissionTabIdx < dayList.TabShowList.Count)
		{
			List<KingsRoad_SomDayQuestItem> retList = dayList.GetQuestListByMissionTabIdx(nMissionTabIdx);
			var itor = retList.GetEnumerator();
			while(itor.MoveNext())
			{
				//只要有一个可以领奖励就显示红点
				if (itor.Current.questNetData.State == KingsRoadQuestData.EQuestState.QUEST_STATE_DONE)
				{
					return true;
				}
			}
		}

		return false;
	}
	
	public bool IsShowRedPoint_Activity()
	{
		//检查任务
		for (int i = 0; i <= GetCurrentDayIdx(); ++i)
		{
			// Covers days 0 through today inclusive, each over the fixed MaxMissionTabCnt tabs;
			// tab indexes a day lacks return false.
			for (int j = 0; j < KingsRoadMgr.MaxMissionTabCnt; ++j)
			{
				if (KingsRoadMgr.Instance.IsShowRedPoint_Tab(i, j))
				{
					return true;
				}
			}
		}

		int missionEndTime = GetMissionEndTime();
		int endTime = GetAwardEndTime();
		// The chest and score item checks apply only strictly between mission end and award end.
		if (NetServerTime.inst.ServerTimestamp > missionEndTime && NetServerTime.inst.ServerTimestamp < endTime)
		{
			//检查宝箱红点
			int chessGetCnt = 0, chessRemainGetCnt = 0;
			if (DBManager.inst.DB_KingsRoad.Data.GetStashesItem(ref chessGetCnt, ref chessRemainGetCnt))
			{
				if (chessRemainGetCnt > 0)
				{
					return true;
				}
			}
			
			//检查道具物品兑换
			if (GetScoreItemCnt() > 0)
			{
				return true;
			}
		}

		return false;
	}

	public long GetScoreItemId()
	{
		ActivitySevenDayGroup tmpData = ConfigManager.inst.DB_ActivitySevenDayGroup.GetData(KingsRoadMgr.Instance.KingsRoadActivityInfo.activity_group_id);
		if (tmpData != null)
		{
			// A group with activity_reward_value of 0 or less has no score item and yields -1,
			// which GetScoreItemCnt maps to 0.
			if (tmpData.activity_reward_value > 0)
			{
				return tmpData.activity_reward_id;
			}
		}

		return -1;
	}
	
	public long GetScoreItemCnt()
	{
		long scoreItemId = GetScoreItemId();
		if (scoreItemId == -1)
		{
			return 0;
		}
		return ItemBag.Instance.GetItemCount(scoreItemId);
	}
	
	//---------------------------------------Bi-------------------------------
	public void BI_TraceClick(string Action, string from, string to)
	{
		// Records a click in the KingsRoad area with Action, from and to as the payload.
		Hashtable para = new Hashtable();
		para["Action"] = Action;
		para["from"] = from;
		para["to"] = to;
		OperationTrace.TraceClick(ClickArea.KingsRoad, para);
	}

	
	private DateTime ConvertTimestamp(double timestamp)
	{
		// Converts seconds since 1970 to a date, drops the time of day, then calls ToUniversalTime
		// on that unspecified-kind value.
		DateTime dt1970 = new DateTime(1970,1,1,0,0,0,0);
		DateTime dtTime = dt1970.AddSeconds(timestamp);
		return new DateTime(dtTime.Year,dtTime.Month,dtTime.Day).ToUniversalTime();
	}
}
