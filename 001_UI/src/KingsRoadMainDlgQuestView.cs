/*
 * Shows a day's quests as grid items. The pool is asked for exactly one item per quest, each item
 * is fed its quest wrapped as component data, and the grid is repositioned; without a pool nothing
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class KingsRoadMainDlgQuestView : MonoBehaviour
{
    public UIGrid _QuestGrid;

    public PrefabPool _QuestPrefabPool;

    private List<KingsRoadMainDlgQuestViewItem> _QuestList;

    public void SetData(List<KingsRoad_SomDayQuestItem> questItem)
    {
        if (_QuestPrefabPool == null)
        {
            return;
        }

        _QuestPrefabPool.GetSpawnCount(questItem.Count, ref _QuestList, true);
        for (int i = 0; i < questItem.Count; ++i)
        {
            _QuestList[i].FeedData(new KingsRoadMainDlgQuestViewItemData(questItem[i]));
        }
        _QuestGrid.Reposition();
    }

}
