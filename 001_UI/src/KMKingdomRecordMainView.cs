/*
 * Shows either an empty-state object or a recycling scroll view of log rows. The parameterless
 * SetData hides both while the request is pending. The list overload keeps the list and gives the
 * scroll view one placeholder per entry, and OnRefreshItem maps each row index back into that
 * list. Dispose unhooks the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

public class KMKingdomRecordMainView : MonoBehaviour
{
    public GameObject noRecordObj;
    public RecycleScrollView recyleScrollView;
    List<KingdomQuestLogData> _logDataList;

    public void SetData()
    {
        NGUITools.SetActive(noRecordObj, false);
        NGUITools.SetActive(recyleScrollView.gameObject, false);
    }

    public void SetData(List<KingdomQuestLogData> logDataList)
    {
        int num = logDataList.Count;
        NGUITools.SetActive(noRecordObj, num <= 0);
        NGUITools.SetActive(recyleScrollView.gameObject, num > 0);
        if (num > 0)
        {
            _logDataList = logDataList;
            // Only the count of placeholders matters; row content is read from _logDataList by
            // index in OnRefreshItem.
            List<int> list = new List<int>();
            for (int i = 0; i < num; i++)
            {
                list.Add(0);
            }
            recyleScrollView.OnRefreshItem = OnRefreshItem;
            recyleScrollView.SetItemData(list, true);
        }
    }

    private void OnRefreshItem(int index, int useTemplateIndex, int templateIndex, GameObject gameObject)
    {
        KMKingdomRecordItem item = gameObject.GetComponent<KMKingdomRecordItem>();
        item.SetData(_logDataList[index]);
    }

    public void Dispose()
    {
        recyleScrollView.OnRefreshItem = null;
        recyleScrollView.Dispose();
    }
}
