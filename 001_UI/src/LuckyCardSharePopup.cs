/*
 * Offers sharing to the alliance or the kingdom through ShareLucky, closing at once whatever the
 * share's outcome.
 */
using UI;
using UnityEngine;

public class LuckyCardSharePopup : Popup
{
    [SerializeField] UIButton _buttonAlliance;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Enabled only when the player has an alliance id above 0.
        this._buttonAlliance.isEnabled = PlayerData.inst.allianceId > 0;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnCloseClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    public void OnShareAllianceClick()
    {
        LuckyCardManager.Instance.ShareLucky(false);
        UI.UIManager.inst.ClosePopup(ID);
    }

    public void OnShareKingdomClick()
    {
        LuckyCardManager.Instance.ShareLucky(true);
        UI.UIManager.inst.ClosePopup(ID);
    }
}
