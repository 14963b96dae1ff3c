/*
 * Popup that starts the season ticket challenge. It shows the intro texts, asks the manager to set
 * ticket status 1 when the open button is clicked, and closes itself once the manager reports
 * status 1. The status listener is live only between OnOpen and OnClose.
 */
using UnityEngine;
using UI;

public class SeasonTicketStartPopup : Popup
{
    public SeasonTicketStartMainView mainView;
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel descLabel;
    [SerializeField]
    private UILabel btnLabel;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        SeasonTicketManager.Instance.OnResponseSetSeasonTicketStatus += OnResponseSetSeasonTicketStatus;
        base.OnOpen(orgParam);
        titleLabel.text = Utils.XLAT("event_season_pass_challenge_begintitle");
        descLabel.text = Utils.XLAT("event_season_pass_challenge_description");
        btnLabel.text = Utils.XLAT("event_season_pass_honor_open_button");
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        SeasonTicketManager.Instance.OnResponseSetSeasonTicketStatus -= OnResponseSetSeasonTicketStatus;
        base.OnClose(orgParam);
    }

    public void OnClickOpen()
    {
        SeasonTicketManager.Instance.SendRequestSetSeasonTicketStatus(1);
    }

    private void OnResponseSetSeasonTicketStatus(int status)
    {
        // Any other status reply leaves the popup open.
        if (status == 1)
        {
            OnClickCloseBtn();
        }
    }
}
