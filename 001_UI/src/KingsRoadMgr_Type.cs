/*
 * Data shapes for the KingsRoad quest and chest views. KingRoad_SomeDayQuestList builds one day's
 * view: LoadData sets the day and creates a tab entry per config tab of that day and group. It
 * then fills each tab with config quests that have a server record, and sorts quests by state and
 * tabs by sequence. The counting and query methods walk the tab dictionary, while
 * GetQuestListByMissionTabIdx goes through the sorted tab list.
 */
using System.Collections.Generic;
using DB;
using System.Linq;

/// <summary>
/// A chest config row paired with the count read from the stash for its id.
/// </summary>
public class KingsRoad_ChestItem
{
	public ActivitySevenDayQuestChest mainData;
	public int exchangeCnt;
}

/// <summary>
/// Pairs a server quest record with its config row and the tab it was filed under.
/// </summary>
public class KingsRoad_SomDayQuestItem
{
	public long tabInterId;
	public KingsRoadQuestData questNetData;
	public ActivitySevenDayQuestMain questMainData;		//规格化数据
}

public class KingRoad_SomeDayQuestList
{
	/// <summary>
	/// Maps tab internalId to quests. Dictionary order is not the display order; _TabShowList holds
	/// that after sorting.
	/// </summary>
	protected Dictionary<long, List<KingsRoad_SomDayQuestItem>> _TabQuestGroup = new Dictionary<long, List<KingsRoad_SomDayQuestItem>>();
	protected List<ActivitySevenDayQuestTab>					_TabShowList = new List<ActivitySevenDayQuestTab>();
	protected int 												_DayIndex = -1;

	public void LoadData(long activity_group_id, int nDayIndex) 
	{
		_DayIndex = nDayIndex;
		// Tabs must exist first, because the quest pass only fills the lists already in
		// _TabQuestGroup.
		CreateTodayTab(activity_group_id, nDayIndex);
		CreateTodayQuestList(activity_group_id);
		SortQuestList();
	}
	
	public int DayIndex{ get{ return _DayIndex; } }
	public List<ActivitySevenDayQuestTab> TabShowList { get { return _TabShowList; } } 
	
	public Dictionary<long, List<KingsRoad_SomDayQuestItem>> TabQuestGroup { get { return _TabQuestGroup; } }

	public List<KingsRoad_SomDayQuestItem> GetQuestListByMissionTabIdx(int nIdx)
	{
		// Maps a display index through the sorted tab list to its quest list; out-of-range indexes
		// return null.
		if (nIdx >= 0 && nIdx < _TabShowList.Count)
		{
			List<KingsRoad_SomDayQuestItem> retList = null;
			if (_TabQuestGroup.TryGetValue(_TabShowList[nIdx].internalId, out retList))
			{
				return retList;
			}
			D.Error("程序bug啊 ");
		}

		return null;
	}

	
	public int GetTotalQuestCnt()
	{
		int nRet = 0;
		var enumerator = _TabQuestGroup.GetEnumerator();
		while(enumerator.MoveNext())
		{
			nRet += enumerator.Current.Value.Count;
		}
		return nRet;
	}
	
	public int GetRewardQuestCnt()
	{
		int nRet = 0;
		var enumerator = _TabQuestGroup.GetEnumerator();
		while(enumerator.MoveNext())
		{
			var itor_SubList = enumerator.Current.Value.GetEnumerator();
			while(itor_SubList.MoveNext())
			{
				// Counts quests already in the COMMIT state.
				if (itor_SubList.Current.questNetData.State == KingsRoadQuestData.EQuestState.QUEST_STATE_COMMIT)
				{
					nRet++;
				}
			}
		}
		return nRet;
	}
	
	/// <summary>
	/// Collects the Questid of every quest in the given state, tab by tab.
	/// </summary>
	public List<long> GetQuestList(KingsRoadQuestData.EQuestState state)
	{
		List<long> retList = new List<long>();
		var enumerator = _TabQuestGroup.GetEnumerator();
		while(enumerator.MoveNext())
		{
			var itor_SubList = enumerator.Current.Value.GetEnumerator();
			while(itor_SubList.MoveNext())
			{
				if (itor_SubList.Current.questNetData.State == state)
				{
					retList.Add(itor_SubList.Current.questNetData.Questid);
				}
			}
		}
		return retList;
	}

	public Dictionary<long, int> GetUnRewardItemList()
	{
		Dictionary<long, int> retDict = new Dictionary<long, int>();

		var enumerator = _TabQuestGroup.GetEnumerator();
		while(enumerator.MoveNext())
		{
			var itor_SubQuest = enumerator.Current.Value.GetEnumerator();
			while(itor_SubQuest.MoveNext())
			{
				// Only DONE-state quests count. Each one's rewards are read from config by Questid
				// and summed per parsed item id.
				if (itor_SubQuest.Current.questNetData.State == KingsRoadQuestData.EQuestState.QUEST_STATE_DONE)
				{
					long questId = itor_SubQuest.Current.questNetData.Questid;
					ActivitySevenDayQuestMain questMainData = ConfigManager.inst.DB_ActivitySevenDayQuestMain.GetData(questId);
					var itorReward = questMainData.Rewards.rewards.GetEnumerator();
					while(itorReward.MoveNext())
					{
						long itemId = long.Parse(itorReward.Current.Key);
						int itemCnt = itorReward.Current.Value;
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
			}
		}
		return retDict;
	}
	
	protected void CreateTodayTab(long nActivityGroup, int nDayIdx)
	{
		_TabQuestGroup.Clear();
		_TabShowList.Clear();

		//创建今天所有的QuestTab
		Dictionary<long, ActivitySevenDayQuestTab> allData = ConfigManager.inst.DB_ActivitySevenDayQuestTab.GetAllDay_InterId();
		var enumerator = allData.GetEnumerator();
		while(enumerator.MoveNext())
		{
			ActivitySevenDayQuestTab tabData = enumerator.Current.Value;
			List<KingsRoad_SomDayQuestItem> questList;
			// The TryGetValue check skips a tab id seen before, since Dictionary.Add would throw
			// on a duplicate key.
			if (tabData.open_day == nDayIdx && nActivityGroup == tabData.groupInterId
			    && !_TabQuestGroup.TryGetValue(tabData.internalId, out questList))
			{
				//新建一个Tag的任务列表
				questList = new List<KingsRoad_SomDayQuestItem>();			
				_TabQuestGroup.Add(tabData.internalId, questList);	

				//新建一个Tag
				_TabShowList.Add(tabData);
			}
		}
	}
	
	protected void CreateTodayQuestList(long nTodayGroupId)
	{
		var itor_TabLoop = _TabQuestGroup.GetEnumerator();	//遍历当前Day的所有Tab
		while (itor_TabLoop.MoveNext())
		{
			long tabInterId = itor_TabLoop.Current.Key;
			List<KingsRoad_SomDayQuestItem> questList = itor_TabLoop.Current.Value;

			//从所有Quest中进行筛选
			Dictionary<long, ActivitySevenDayQuestMain> allMainData = ConfigManager.inst.DB_ActivitySevenDayQuestMain.GetAllDay_InterId();
			var itorSubQuest = allMainData.GetEnumerator();
			while(itorSubQuest.MoveNext())
			{
				ActivitySevenDayQuestMain subQuestMainData = itorSubQuest.Current.Value;
				// Config quests of this group and tab are kept only when the quest DB has a record
				// for them; the others are logged.
				if (subQuestMainData.groupInterId == nTodayGroupId
				    && subQuestMainData.tabInterId == tabInterId)
				{
					//尝试从数据库中获取对应的任务进度
					KingsRoadQuestData dbQuestData = DBManager.inst.DB_KingsRoadQuest.Get(subQuestMainData.internalId);
					if (dbQuestData != null)
					{
						//组成任务链表
						KingsRoad_SomDayQuestItem questItem = new KingsRoad_SomDayQuestItem();
						questItem.tabInterId = tabInterId;
						questItem.questNetData = dbQuestData;
						questItem.questMainData = subQuestMainData;
						questList.Add(questItem);
					}
					else
					{
						D.Error("服务器发来QuestId:{0}, 但是QuestMain里没有");
					}
				}
			}
		}
	}

	protected long GetQuestSortFlag(KingsRoad_SomDayQuestItem n)
	{
		// A lower flag sorts first: DONE quests by sequence, then DOING from 10000, then COMMIT
		// from 100000000; other states get 0. For example, DONE seq 3 is 3 and DOING seq 1 is
		// 10001, so claimable quests lead. The bands stay apart while sequence is below 10000.
		long nFlag = 0;
		switch(n.questNetData.State)
		{
		case KingsRoadQuestData.EQuestState.QUEST_STATE_DONE:
			nFlag = n.questMainData.sequence;
			break;
		case KingsRoadQuestData.EQuestState.QUEST_STATE_DOING:
			nFlag = 10000 + n.questMainData.sequence;
			break;
		case KingsRoadQuestData.EQuestState.QUEST_STATE_COMMIT:
			nFlag = 100000000 + n.questMainData.sequence;
			break;
		}
		return nFlag;
		
	}
	protected void SortQuestList()
	{
		var itor_TabLoop = _TabQuestGroup.GetEnumerator();	//遍历当前Day的所有Tab
		while (itor_TabLoop.MoveNext())
		{
			List<KingsRoad_SomDayQuestItem> questList = itor_TabLoop.Current.Value;
			
			//排序
			questList.Sort((n1, n2)=>
			               {
				long flag1 = GetQuestSortFlag(n1);
				long flag2 = GetQuestSortFlag(n2);
				return flag1.CompareTo(flag2);
			});
		}
		
		// Tabs are shown in ascending config sequence.
		_TabShowList.Sort((n1, n2)=>{
			return n1.sequence.CompareTo(n2.sequence);
		});
	}
}
