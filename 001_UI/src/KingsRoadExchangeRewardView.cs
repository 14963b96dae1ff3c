/*
 * Fills a grid with one item component per reward of a chest, giving each the reward's item id and
 * amount in the order GetRewards returns them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KingsRoadExchangeRewardView : MonoBehaviour
{
    public UIGrid _QuestGrid;
    public PrefabPool _QuestPrefabPool;
    private List<ItemStaticInfoComponent> _RewardList;

    public void SetData(KingsRoad_ChestItem questItem)
    {
        List<Reward.RewardsValuePair> rewards = questItem.mainData.Rewards.GetRewards();
        // Asks the pool for rewards.Count components in _RewardList; the loop below indexes that
        // list by position, so it must hold at least that many.
        _QuestPrefabPool.GetSpawnCount<ItemStaticInfoComponent>(rewards.Count, ref _RewardList, true);
        var enumber = rewards.GetEnumerator();
        int index = 0;

        while (enumber.MoveNext())
        {
            _RewardList[index].SetData(enumber.Current.internalID, enumber.Current.value);
            index++;
        }
        _QuestGrid.Reposition();
    }
}
