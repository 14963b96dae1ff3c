/*
 * Builds one exchange row per King's Road chest from a pooled prefab, wrapping each chest in the
 * data type below, then repositions the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KingsRoadExchangeView : MonoBehaviour
{
    public UIGrid _ChestGrid;
    public PrefabPool _QuestPrefabPool;
    private List<KingsRoadExchangeViewItem> _QuestList;

    public void SetData(List<KingsRoad_ChestItem> chestItem)
    {
        _QuestPrefabPool.GetSpawnCount<KingsRoadExchangeViewItem>(chestItem.Count, ref _QuestList, true);
        for (int i = 0; i < chestItem.Count; i++)
        {
            // Rows match chests by index, so row i always shows chestItem[i].
            _QuestList[i].FeedData(new KingsRoadExchangeViewItemData(chestItem[i]));
        }
        _ChestGrid.Reposition();
    }
}

public class KingsRoadExchangeViewItemData : IComponentData
{
    public KingsRoad_ChestItem element;
    public KingsRoadExchangeViewItemData(KingsRoad_ChestItem element)
    {
        this.element = element;
    }
}
