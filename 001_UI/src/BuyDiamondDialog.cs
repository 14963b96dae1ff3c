/*
 * Dialog that runs the base show logic before refreshing itself through UpdateUI, and leaves
 * hiding to the base Dialog.
 */
using UI;
public class BuyDiamondDialog : Dialog
{
    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        this.UpdateUI();
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
    }

    private void UpdateUI()
    {
    }
}
