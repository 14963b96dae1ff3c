using System.Collections;
using DB;

/// <summary>
/// The recharge rebate event (the activity data's "pay_rebate_14_stage"): whether its HUD shows
/// (the event is on) and how many of its stages wait to be collected ("can_collect_count").
/// </summary>
public class RebateByRechargePayload
{
    private static RebateByRechargePayload _instance;

    public static RebateByRechargePayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new RebateByRechargePayload();
            return _instance;
        }
    }

    private ActivityBaseData _activity = new ActivityBaseData();
    private int _canCollectTotalCount;

    public void Decode(Hashtable source)
    {
        if (source == null)
            return;
        _activity.Decode(source);
        DatabaseTools.UpdateData(source, "can_collect_count", ref _canCollectTotalCount);
    }

    public bool CanShowRebateHUD
    {
        get { return !_activity.IsEmpty() && _activity.IsStart(); }
    }

    public int CanCollectTotalCount
    {
        get { return _canCollectTotalCount; }
    }
}
