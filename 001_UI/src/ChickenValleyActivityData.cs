/*
 * Marks the chicken valley activity type; apart from its null check, Decode reads nothing from the
 * payload and keeps no state.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 营救小鸡活动数据
/// </summary>
public class ChickenValleyActivityData : ActivityBaseData
{

    public override ActivityType Type { get { return ActivityType.ChickenValley; } }

    public override void Decode(Hashtable source)
    {
        if (source == null)
        {
            return;
        }
    }
}
