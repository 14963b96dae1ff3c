using UnityEngine;
using UI;

/// <summary>
/// Link to a button of the public HUD: points the hint at it. buttonName is one of the HUD's
/// entrances ("Quest", "Alliance", "search", "Kingdom", "hero") or the name of an object in it.
/// </summary>
public class LPFocusButton : LPBase
{
    public string buttonName;

    public override void Execute(LinkerHub hub)
    {
        PublicHUD hud = UIManager.inst.publicHUD;
        if (hud == null || string.IsNullOrEmpty(buttonName))
            return;
        GameObject target = null;
        switch (buttonName)
        {
            case "Quest":
                target = hud.mQuestBtn == null ? null : hud.mQuestBtn.gameObject;
                break;
            case "Alliance":
                target = hud.mAllianceBtn == null ? null : hud.mAllianceBtn.gameObject;
                break;
            case "search":
                target = hud.mQuickSearchButton == null ? null : hud.mQuickSearchButton.gameObject;
                break;
            case "Kingdom":
                target = hud.mKingdomBtn == null ? null : hud.mKingdomBtn.gameObject;
                break;
            case "hero":
                target = hud.heroMiniDlg == null ? null : hud.heroMiniDlg.gameObject;
                break;
            default:
                target = Utils.FindChild(hud.gameObject, buttonName);
                break;
        }
        if (target != null)
            hub.MountHint(target.transform);
    }
}
