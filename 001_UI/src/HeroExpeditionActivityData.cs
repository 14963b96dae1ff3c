/*
 * Decodes the base activity fields, then writes the payload's group value straight into
 * ExpeditionManager's GroupID field instead of into this object.
 */
using System.Collections;
using DB;
using UnityEngine;

public class HeroExpeditionActivityData : ActivityBaseData
{
    public override void Decode(Hashtable source)
    {
        if (source == null)
        {
            return;
        }

        base.Decode(source);
        DatabaseTools.UpdateData(source, "group", ref ExpeditionManager.Instance.GroupID);
    }
}
