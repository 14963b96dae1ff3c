using System.Collections;
using DB;

/// <summary>
/// A player's march to a fortress of the demon invasion (job 82): who, from where to which
/// fortress, with which troops.
/// </summary>
public class UserFortressData
{
    public long uid;
    public long fromFortressID;
    public long toFortressID;
    public Hashtable troops;
    public long startTime;
    public long endTime;
    public long jobID;
    public AlliancePVEJobEvent jobEvent;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "uid", ref uid);
        DatabaseTools.UpdateData(data, "fromCastle", ref fromFortressID);
        DatabaseTools.UpdateData(data, "toCastle", ref toFortressID);
        troops = data["troops"] as Hashtable;
    }
}
