using System.Collections;
using DB;

/// <summary>
/// The super defence: until its end time (from the server's data, end_time) the marches marked
/// super defend (MarchData.IsSuperDefend) are protected.
/// </summary>
public class SuperDefendPayload
{
    private static SuperDefendPayload _instance;

    public static SuperDefendPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new SuperDefendPayload();
            return _instance;
        }
    }

    public long EndTime;

    /// <summary>Seconds of super defence left, 0 when none runs.</summary>
    public long LeftTime
    {
        get
        {
            long left = EndTime - NetServerTime.inst.ServerTimestamp;
            return left > 0 ? left : 0;
        }
    }

    public void Decode(Hashtable data)
    {
        if (data != null)
            DatabaseTools.UpdateData(data, "end_time", ref EndTime);
    }

    public bool IsSuperDefendMarch(long marchId)
    {
        MarchData march = DBManager.inst.DB_March.Get(marchId);
        return march != null && march.IsSuperDefend();
    }

    public void ShowSuperDefendToast()
    {
        if (LeftTime > 0)
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_super_defend_time_left", "0", Utils.FormatTime(LeftTime, true, false, true)), null, 3f, false);
    }
}
