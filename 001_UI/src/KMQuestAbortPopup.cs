/*
 * Confirmation popup for abandoning the current kingdom mobilization quest. On show it loads the
 * player's quest record and that quest's task config. Every second it then recomputes how long
 * remains before abandoning is allowed, shows that time and keeps the confirm button disabled
 * until the wait reaches zero. Confirm closes the popup and sends the abort request.
 */
using DB;
using I2.Loc;

/// <summary>
/// 王国动员 - 放弃任务.
/// </summary>
public class KMQuestAbortPopup : UI.Popup
{
    [UnityEngine.SerializeField] UILabel _labelRemainTime;  // 剩余时间.
    [UnityEngine.SerializeField] UIButton _buttonConfirm;   // 确定按钮.

    private UserKingdomQuestData _userQuestData;
    private KDActivityTaskInfo _taskInfo;

    /// <summary>
    /// 开始.
    /// </summary>
    /// <param name="orgParam">Org parameter.</param>
    public override void OnShow(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        _userQuestData = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
        _taskInfo = ConfigManager.inst.DB_KDActivityTask.GetData(_userQuestData.QuestID);
        // The tick is subscribed only when the oscillator is available; the direct OnSecond call
        // below still sets the label and button once.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }
        OnSecond(0);
    }

    /// <summary>
    /// 结束.
    /// </summary>
    /// <param name="orgParam">Org parameter.</param>
    public override void OnHide(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    /// <summary>
    /// 每秒刷新.
    /// </summary>
    /// <param name="second">Second.</param>
    private void OnSecond(int second)
    {
        string time = string.Empty;
        // The remaining wait is the accept time plus the minimum give-up delay, minus the server
        // time now. For example, accepted at 1000 with a 600 delay and now at 1300 gives 300 left.
        long times = (_userQuestData.AcceptTimeStamp + _taskInfo.GiveUpMinTime) - NetServerTime.inst.ServerTimestamp;
        if (times > 0)
        {
            time = Utils.XLAT("toast_abort_quest_time", "0", Utils.FormatTime(times, false, false, true));
        }
        // The empty text hides the countdown once abandoning is allowed.
        _labelRemainTime.text = time;
        _buttonConfirm.isEnabled = times <= 0;
    }

    /// <summary>
    /// 关闭按钮点击事件.
    /// </summary>
    public void OnButtonCloseClicked()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    /// <summary>
    /// 确定按钮点击事件.
    /// </summary>
    public void OnConfirmClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
        KMQuestManager.Instance.RequestAbort();
    }

    /// <summary>
    /// 取消按钮点击事件.
    /// </summary>
    public void OnCancelClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }
}
