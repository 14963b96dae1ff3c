/*
 * Shows the closing screen of the kingdom mobilization activity: a title, a countdown to the
 * activity's end time, and four child views that are refilled through SetData. Opening subscribes
 * to the once-per-second tick and to the quest manager's show-data-updated and close-activity
 * events, paints everything, and then asks the manager to sync its show data. Closing unsubscribes
 * and clears the views. The dialog closes itself, together with every open popup, when server time
 * reaches the end time or when a close-activity push arrives.
 */
using UI;
using UnityEngine;

public class KMActivityFinalDlg : Dialog
{
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelState;
    [SerializeField]
    private KMRankView _rankView;
    [SerializeField]
    private KMKingdomRewardsView _kmKingdomRewardsView;
    [SerializeField]
    private KMPersonalRewardsView _personalRewardsView;
    [SerializeField]
    private KMBenefitChangingView _benefitChangingView;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        AddEventHandler();
        // Runs the tick handler once by hand. This fills the countdown label at once and closes an
        // already-ended activity without waiting up to a second for the first tick.
        OnSecond(0);
        UpdateUI();
        // The sync is requested only after the handlers are attached, so an OnShowDataUpdated
        // raised by it reaches this dialog and triggers a repaint.
        KMQuestManager.Instance.SyncShowData();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // The oscillator and quest manager are singletons that outlive the dialog, so a handler
        // left attached would keep calling into a closed dialog.
        RemoveEventHandler();
        ClearData();
    }

    public void OnRankClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomPersonRankPopup", null);
    }

    public void OnPlotClick()
    {
        GeneralPlotInstructionPopup.Parameter parameter = new GeneralPlotInstructionPopup.Parameter();
        parameter.tile = Utils.XLAT("event_alliance_tourney_title");
        parameter.description = Utils.XLAT("event_alliance_tourney_description");
        parameter.bgPath = "Texture/GUI_Textures/kd_plot_banner";
        UIManager.inst.OpenPopup("General/GeneralPlotInstructionPopup", parameter);
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
        KMQuestManager.Instance.OnShowDataUpdated += OnShowDataUpdated;
        KMQuestManager.Instance.OnPushCloseActivity += OnPushCloseActivity;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
        KMQuestManager.Instance.OnShowDataUpdated -= OnShowDataUpdated;
        KMQuestManager.Instance.OnPushCloseActivity -= OnPushCloseActivity;
    }

    private void OnPushCloseActivity()
    {
        UIManager.inst.CloseAllPopup(null);
        UIManager.inst.CloseDlg();
    }

    private void OnSecond(int time)
    {
        UpdateMainUI();

        // An end time equal to or earlier than the server timestamp counts as over. For example,
        // end 1000 and server time 1000 give zero remaining, so popups and the dialog are closed.
        if (ActivityManager.Instance.kingdomQuestData.EndTime <= NetServerTime.inst.ServerTimestamp)
        {
            UIManager.inst.CloseAllPopup(null);
            UIManager.inst.CloseDlg();
        }
    }

    private void OnShowDataUpdated()
    {
        // Each view is cleared and then refilled from the manager's new show data.
        ClearData();
        UpdateUI();
    }

    private void ClearData()
    {
        _rankView.ClearData();
        _kmKingdomRewardsView.ClearData();
        _personalRewardsView.ClearData();
        _benefitChangingView.ClearData();
    }

    private void UpdateMainUI()
    {
        _labelTitle.text = Utils.XLAT("event_alliance_tourney_title");
        // Remaining time is the end time minus the current server timestamp, passed to
        // Utils.FormatTime and inserted into the localized remaining-time string.
        _labelState.text = Utils.XLAT("event_easter_remaining_time", "0", Utils.FormatTime(ActivityManager.Instance.kingdomQuestData.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true));
    }

    private void UpdateUI()
    {
        _rankView.SetData();
        _kmKingdomRewardsView.SetData();
        _personalRewardsView.SetData();
        _benefitChangingView.SetData();
    }
}
