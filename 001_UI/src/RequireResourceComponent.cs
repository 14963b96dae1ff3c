/*
 * Lays out pooled rows for a list of resource requirements. The first entry is treated specially:
 * a Queue type turns on the queue-full marker and is still shown as a row, while a Resource type
 * is left out of the rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequireResourceComponent : MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool preabPool;
    public GameObject queueFullObj;

    public void SetData(List<ResourceVO> resourceVOList)
    {
        int resourceVOListLength = resourceVOList.Count;
        // An empty list hides the marker and spawns no rows.
        NGUITools.SetActive(queueFullObj, resourceVOListLength > 0 && ResourceType.Queue == resourceVOList[0].resourceType);
        int startIndex = 0;
        int length = resourceVOListLength;
        // Example: [Resource, Food, Wood] gives startIndex 1 and length 2, so the rows show Food
        // and Wood.
        if (resourceVOListLength > 0 && ResourceType.Resource == resourceVOList[0].resourceType)
        {
            startIndex = 1;
            length = resourceVOListLength - 1;
        }
        List<RequireResourceItem> requireResourceItemList = null;
        preabPool.GetSpawnCount(length, ref requireResourceItemList, true);
        for (int i = 0; i < length; i++)
        {
            requireResourceItemList[i].SetData(resourceVOList[i + startIndex]);
        }
        grid.Reposition();
    }
}
