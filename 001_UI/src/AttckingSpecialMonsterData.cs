using System.Collections;
using DB;
using UnityEngine;

/// <summary>
/// A player's march from a fortress to a special (golden) demon (job 84). curPos and leftTime are
/// kept by the demon's controller while it draws the march.
/// </summary>
public class AttckingSpecialMonsterData
{
    public long uid;
    public long fromCastaleID;
    public long toSlotID;
    public Hashtable troops;
    public long startTime;
    public long endTime;
    public long jobID;
    public AlliancePVEJobEvent jobEvent;
    public Vector3 curPos;
    public float leftTime;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "uid", ref uid);
        DatabaseTools.UpdateData(data, "fromCastle", ref fromCastaleID);
        DatabaseTools.UpdateData(data, "toSlot", ref toSlotID);
        troops = data["troops"] as Hashtable;
    }
}
