using System.Collections;
using DB;

/// <summary>
/// The anniversary event's data from the login reply.
/// </summary>
public class AnniversaryManager
{
    private static AnniversaryManager _instance;

    public static AnniversaryManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnniversaryManager();
            }
            return _instance;
        }
    }

    public long EndTime;

    public void SetUp(object data)
    {
        Hashtable ht = data as Hashtable;
        if (ht != null)
        {
            DatabaseTools.UpdateData(ht, "end_time", ref EndTime);
        }
    }
}
