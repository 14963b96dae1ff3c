using System.Collections;
using DB;
using UnityEngine;

/// <summary>
/// A player's march back from a special (golden) demon (job 85) to a fortress, or to the portal
/// when toCastleID is 0.
/// </summary>
public class AttckingSpecialMonsterBackData
{
    public long uid;
    public long fromSlotID;
    public long toCastleID;
    public Hashtable troops;
    public long startTime;
    public long endTime;
    public long jobID;
    public AlliancePVEJobEvent jobEvent;
    public Vector3 curPos;
    public Vector3 targetPos;
    public float leftTime;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "uid", ref uid);
        DatabaseTools.UpdateData(data, "fromSlot", ref fromSlotID);
        DatabaseTools.UpdateData(data, "toCastle", ref toCastleID);
        troops = data["troops"] as Hashtable;
    }
}
