/*
 * Lays out one pooled slot view per slot of the current tab and marks the selected one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingStatueSlotListView : MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;
    private List<BuildingStatueSlotView> slotViewList;

    public void SetData(List<BuildingStatueDataVO> dataVOList, BuildingStatueDataVO selectDataVO, Action<BuildingStatueDataVO> onClickSlotView, Action<BuildingInfo> onClickBuildBtn)
    {
        int spawnCount = dataVOList.Count;
        // slotViewList is obtained from the pool through the ref before it is indexed below.
        prefabPool.GetSpawnCount<BuildingStatueSlotView>(spawnCount, ref slotViewList, true);
        for (int i = 0; i < spawnCount; i++)
        {
            slotViewList[i].SetData(dataVOList[i], onClickSlotView, onClickBuildBtn);
            slotViewList[i].SetSelected(selectDataVO);
        }
        grid.Reposition();
    }

    /// <summary>
    /// Only updates the highlight on views that already exist. SetData must have run first, because
    /// slotViewList starts out null.
    /// </summary>
    public void SetSelected(BuildingStatueDataVO selectDataVO)
    {
        int spawnCount = slotViewList.Count;
        prefabPool.GetSpawnCount<BuildingStatueSlotView>(spawnCount, ref slotViewList, true);
        for (int i = 0; i < spawnCount; i++)
        {
            slotViewList[i].SetSelected(selectDataVO);
        }
    }
}
