/*
 * Fills two recycle scroll views with 200 entries each and labels every refreshed item with its
 * data index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class RecycleScrollViewTest : MonoBehaviour
{
    public RecycleScrollView tableRecycleScrollView = null;
    public RecycleScrollView gridRecycleScrollView = null;
    public int topIndex = 0;

    private void Start()
    {
        if (null != tableRecycleScrollView)
        {
            List<int> data = new List<int>();

            for (int i = 0; i < 200; ++i)
            {
                // Random.Range's int overload excludes the upper bound, so each entry is 0, 1 or
                // 2.
                int random = UnityEngine.Random.Range(0,3);
                data.Add(random);
            }
            tableRecycleScrollView.OnRefreshItem = OnRefreshItem;
            tableRecycleScrollView.SetItemData(data);
            tableRecycleScrollView.SetTopIndex(0);
        }

        if (null != gridRecycleScrollView)
        {
            List<int> data = new List<int>();

            for (int i = 0; i < 200; ++i)
            {
                const int randomGroup = 0;
                // Every grid entry gets the same value, 0.
                data.Add(randomGroup);
            }
            gridRecycleScrollView.OnRefreshItem = OnRefreshItem;
            gridRecycleScrollView.SetItemData(data);
            // Starts the grid at the inspector-set topIndex, whereas the table always starts at 0.
            gridRecycleScrollView.SetTopIndex(topIndex);
        }
    }

    private void OnRefreshItem(int index, int usetemplateindex, int templateindex, GameObject gameobject)
    {
        // Each item passed in must carry a UILabel, because GetComponent's result is used without
        // a null check.
        UILabel label = gameobject.GetComponent<UILabel>();
        label.text = index.ToString();
    }
}
