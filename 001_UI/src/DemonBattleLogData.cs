/*
 * Holds one battle-log entry of the demon invasion, filled from a server row.
 */
using System.Collections;
using DB;

/// <summary>
/// One entry of the demon invasion's battle log (Invasion:getLogList).
/// </summary>
public class DemonBattleLogData
{
    public long time;
    public long uid;
    public long castleID;
    public long stage;
    public long score;

    public void Decode(Hashtable data)
    {
        // A null row leaves every field as it was; the per-field read results are discarded.
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "time", ref time);
        DatabaseTools.UpdateData(data, "uid", ref uid);
        DatabaseTools.UpdateData(data, "castle_id", ref castleID);
        DatabaseTools.UpdateData(data, "stage", ref stage);
        DatabaseTools.UpdateData(data, "score", ref score);
    }
}
