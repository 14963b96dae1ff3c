/*
 * Fills a grid with one item component per entry of an item-id-to-amount dictionary, in the
 * dictionary's enumeration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KingsRoadQuestItemPopView : MonoBehaviour
{
    public UIGrid _Grid;
    public PrefabPool _PrefabPool;
    private List<ItemStaticInfoComponent> _RewardList;

    public void SetData(Dictionary<long, int> itemList)
    {
        // The pooled list must hold at least itemList.Count components, since the loop indexes it
        // by position.
        _PrefabPool.GetSpawnCount<ItemStaticInfoComponent>(itemList.Count, ref _RewardList, true);
        var enumber = itemList.GetEnumerator();
        int index = 0;

        while (enumber.MoveNext())
        {
            _RewardList[index].SetData(enumber.Current.Key, enumber.Current.Value);
            index++;
        }
        _Grid.Reposition();
    }
}
