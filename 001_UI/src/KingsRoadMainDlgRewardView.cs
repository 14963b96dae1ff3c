/*
 * Fills a grid with one pooled item component per quest reward, in the order the rewards are
 * returned, then lays the grid out again.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class KingsRoadMainDlgRewardView : MonoBehaviour 
{
	public UIGrid _QuestGrid;
	public PrefabPool _QuestPrefabPool;
	
	List<ItemStaticInfoComponent>		_RewardList;

	public void SetData(KingsRoad_SomDayQuestItem questItem)
	{
		List<Reward.RewardsValuePair> rewardList = questItem.questMainData.Rewards.GetRewards();

		// Leaves _RewardList holding rewardList.Count components, which are indexed in step below.
		_QuestPrefabPool.GetSpawnCount<ItemStaticInfoComponent>(rewardList.Count, ref _RewardList);
		int nFakeIdx_1 = 0;
		var itorItem = rewardList.GetEnumerator();
		while (itorItem.MoveNext())
		{
			_RewardList[nFakeIdx_1].SetData(itorItem.Current.internalID, itorItem.Current.value, null);
			nFakeIdx_1++;
		}
		_QuestGrid.Reposition();
	}


}
