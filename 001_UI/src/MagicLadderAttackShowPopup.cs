/*
 * Hosts an attack show in a popup: opening starts it through MagicLadderAttackManager with the
 * passed parameters and reveals the texture when the show begins. When the show terminates on its
 * own, the popup closes itself; closing stops the timer, terminates the show and opens the war
 * report.
 */
using UnityEngine;
using UI;

public class MagicLadderAttackShowPopup : Popup
{
    public class Parameter : UI.Popup.PopupParameter
    {
        public AttackShowPara para;
    }

    public UITexture tex;

    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter p = (orgParam as Parameter);
        tex.gameObject.SetActive(false);
        MagicLadderAttackManager.Instance.Startup(p.para);
        MagicLadderAttackManager.Instance.onAttackShowBegin += ShowRenderTexture;
        MagicLadderAttackManager.Instance.onAttackShowTerminate += OnCloseButtonClicked;
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Handlers are removed before Terminate so its terminate event does not call back into
        // closing this popup again.
        MagicLadderAttackManager.Instance.onAttackShowBegin -= ShowRenderTexture;
        MagicLadderAttackManager.Instance.onAttackShowTerminate -= OnCloseButtonClicked;
        MagicLadderAttackManager.Instance.StopAttackShowCoroutine();
        MagicLadderAttackManager.Instance.Terminate();
        ShowReport();
    }

    public void OnCloseButtonClicked()
    {
        UIManager.inst.CloseTopPopup();
    }

    void ShowRenderTexture() { tex.gameObject.SetActive(true); }

    private void ShowReport()
    {
        MagicLadderManager.Instance.OpenWarReport(false);
    }

}
