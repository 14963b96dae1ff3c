using System.Collections;

/// <summary>
/// The DIY lottery event (the activity data's "diy"): whether it is on, and opening its first
/// scene.
/// </summary>
public class LotteryDiyPayload
{
    private static LotteryDiyPayload _instance;

    public static LotteryDiyPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new LotteryDiyPayload();
            return _instance;
        }
    }

    private ActivityBaseData _activity = new ActivityBaseData();

    public void Decode(Hashtable source)
    {
        _activity.Decode(source);
    }

    /// <summary>The event has started and is not over.</summary>
    public bool CanLotteryShow()
    {
        return !_activity.IsEmpty() && _activity.IsStart();
    }

    public void ShowFirstLotteryScene()
    {
        UI.UIManager.inst.OpenDlg("LotteryDiy/LotteryDiyMainDlg", (UI.UIControler.UIParameter)null);
    }
}
