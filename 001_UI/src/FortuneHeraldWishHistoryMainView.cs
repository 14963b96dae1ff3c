/*
 * Lists wish records in the order given by taking one pooled history item per record and filling
 * it. It then repositions the grid and resets the scroll. An empty list still calls the pool with
 * count 0 and shows the no-record object.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class FortuneHeraldWishHistoryMainView : MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;
    public GameObject noRecordObj;

    public void SetData(List<FortuneHeraldWishHistoryDataVO> historyDataVOList)
    {
        int count = historyDataVOList.Count;

        List<FortuneHeraldWishHistoryItem> itemList = null;
        prefabPool.GetSpawnCount(count, ref itemList, true);
        for (int i = 0; i < count; i++)
        {
            FortuneHeraldWishHistoryDataVO vo = historyDataVOList[i];
            itemList[i].SetData(vo.internalId , vo.timeStamp, vo.value, vo.bigReward);
        }

        grid.Reposition();
        scrollView.ResetPosition();

        NGUITools.SetActive(noRecordObj, count <= 0);
    }
}
