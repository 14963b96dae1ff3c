using System.Collections;
using DB;

/// <summary>
/// One job of the demon invasion as the server sends it in "jobs": its id, its event type (79-85,
/// see DemonInvasionManager), its start and end time and the trace that says who and where.
/// </summary>
public class AlliancePVEJob
{
    public long jobID;
    public long eventType;
    public long startTime;
    public long endTime;
    public Hashtable trace;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "job_id", ref jobID);
        DatabaseTools.UpdateData(data, "event_type", ref eventType);
        DatabaseTools.UpdateData(data, "start_time", ref startTime);
        DatabaseTools.UpdateData(data, "end_time", ref endTime);
        trace = data["trace"] as Hashtable;
    }
}
