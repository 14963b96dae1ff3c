/*
 * Popup that, on open, looks up the config for the current season ticket activity's season and
 * passes it to its main view.
 */
using UI;
using UnityEngine;

public class SeasonTicketActivatePopup : Popup
{
    public SeasonTicketActivateMainView mainView;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        SeasonTicketActivityInfo actInfo = SeasonTicketManager.Instance.SeasonTicketActivityInfo;
        HonorPassSeasonInfo seasonInfo = ConfigManager.inst.DB_HonorPassSeason.GetData(actInfo.seasonId);
        mainView.SetData(seasonInfo);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }

    public void OnClickGotoBtn()
    {
        // Closes this popup before navigating; the target is found by the name Unity gives an
        // instantiated prefab clone.
        OnClickCloseBtn();
        GoToManager.Instance.GoToGeneric("SeasonTicketHUD(Clone)");
    }
}
