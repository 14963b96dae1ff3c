/*
 * Countdown dialog shown before the kingdom activity starts. OnShow subscribes to user data
 * changes, the activity-close push and the per-second tick, and OnHide removes the same three
 * handlers. Each tick writes the time left until the activity starts into the label. Once that
 * time runs out, the dialog replaces itself with the main quest dialog. Losing the alliance or
 * receiving a close-activity push closes all popups and the dialog.
 */
using DB;
using UI;
using UnityEngine;

public class KMForecastDialog : Dialog
{
    [SerializeField] private UILabel _labelRemainTime;
    
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        KMQuestManager.Instance.OnPushCloseActivity += OnActivityClose;
        // The tick subscription is guarded by IsAvailable both here and in OnHide. Without the
        // oscillator the dialog still opens but never counts down.
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent += OnSecond;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        KMQuestManager.Instance.OnPushCloseActivity -= OnActivityClose;
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int second)
    {
        // Both values are server timestamps. For example, a start of 1000 and a current time of
        // 940 give 60 left, which is formatted by FormatTime.
        long remainTime = ActivityManager.Instance.kingdomQuestData.StartTime - NetServerTime.inst.ServerTimestamp;
        if (remainTime > 0)
        {
            string remainTimeStr = Utils.FormatTime(remainTime);
            _labelRemainTime.text = Utils.XLAT("event_alliance_tourney_start", new[] { "0", remainTimeStr});
        }
        else
        {
            // At zero or below, the current dialog is closed before the main dialog opens.
            UIManager.inst.CloseDlg();
            UIManager.inst.OpenDlg("KingdomMobilization/KMQuestMainDialog");
        }
    }

    public void OnKingdomRewardsClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomRewardsPopup");
    }

    public void OnPersonalRewardsClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMPersonalRewardsPopup");
    }

    private void OnUserDataChanged(long uid)
    {
        // The uid argument is ignored, so any user data change re-checks whether the player still
        // has an alliance.
        if (PlayerData.inst.allianceId <= 0)
        {
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
        }
    }

    private void OnActivityClose()
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
    }
}
