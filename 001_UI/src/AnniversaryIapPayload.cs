using System.Collections;
using DB;

/// <summary>
/// The anniversary store's window, set from the login data's annv_conf (start_time, end_time).
/// </summary>
public class AnniversaryIapPayload
{
    private static AnniversaryIapPayload _instance;

    public static AnniversaryIapPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AnniversaryIapPayload();
            return _instance;
        }
    }

    public long StartTime;
    public long EndTime;

    public void SetTimeFromServer(Hashtable conf)
    {
        if (conf == null)
            return;
        DatabaseTools.UpdateData(conf, "start_time", ref StartTime);
        DatabaseTools.UpdateData(conf, "end_time", ref EndTime);
    }
}
