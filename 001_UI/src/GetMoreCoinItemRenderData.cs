/*
 * Plain data for one entry: the shown name, the path its icon is built from, and a drop category.
 */
using UnityEngine;

public class GetMoreCoinItemRenderData
{
    public enum DropType
    {
        Monster_Drop,
        GVE_BOSS_DROP,
        RESOURCE_DROP,
        RESOURCE_COLLECT_DROP,
        IAP_STORE,
    }

    public string name;
    public string iconPath;
    public DropType dropType;
}
