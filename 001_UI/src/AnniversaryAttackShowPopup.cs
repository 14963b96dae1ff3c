using UI;

/// <summary>
/// Plays the attack show of an event battle (expedition...); the show closes the popup when it ends or
/// times out, and closing tears the show down (its onAttackShowTerminate then reaches the screen that
/// waits for the result).
/// </summary>
public class AnniversaryAttackShowPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public AttackShowPara para;
    }

    public UITexture tex;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter p = orgParam as Parameter;
        tex.gameObject.SetActive(false);
        MagicLadderAttackManager.Instance.Startup(p == null ? null : p.para);
        MagicLadderAttackManager.Instance.onAttackShowBegin += ShowRenderTexture;
        MagicLadderAttackManager.Instance.onAttackShowTerminate += OnCloseButtonClicked;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        MagicLadderAttackManager.Instance.onAttackShowBegin -= ShowRenderTexture;
        MagicLadderAttackManager.Instance.onAttackShowTerminate -= OnCloseButtonClicked;
        MagicLadderAttackManager.Instance.StopAttackShowCoroutine();
        MagicLadderAttackManager.Instance.Terminate();
    }

    public void OnCloseButtonClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    void ShowRenderTexture()
    {
        tex.gameObject.SetActive(true);
    }
}
