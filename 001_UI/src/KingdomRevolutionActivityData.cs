/*
 * Copies the payload's id and tab id into KRActivityManager as GroupID and TabID, then decodes the
 * base activity fields.
 */
using System.Collections;
using DB;
using UnityEngine;

public class KingdomRevolutionActivityData : ActivityBaseData
{
    public override void Decode(Hashtable source)
    {
        if (source == null)
        {
            return;
        }

        long id = 0;
        DatabaseTools.UpdateData(source, "id", ref id);
        KRActivityManager.Instance.GroupID = id;

        long table_id = 0;
        DatabaseTools.UpdateData(source, "tab_id", ref table_id);
        KRActivityManager.Instance.TabID = table_id;

        base.Decode(source);
    }
}
