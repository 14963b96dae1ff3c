/*
 * Popup shown when the three-year super login finishes. It plays a sound on open and, on close,
 * attaches a hint to the three-year HUD if that HUD exists.
 */
using UnityEngine;

public class ThreeYearSuperLoginFinishPopup : UI.Popup
{
    public void OnButtonCloseClicked()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        AudioManager.Instance.PlaySound("sfx_celebration_3_year_open_wings");
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        // The hint is skipped while the UI manager is disposing, and when no HUD is currently
        // initialized.
        if (!UI.UIManager.inst.Disposing && ThreeYearHud.CurrentInstance)
        {
            LinkerHub.Instance.MountHint(ThreeYearHud.CurrentInstance.transform, 0, "{'hideScale':0.3}");
        }
    }
}
