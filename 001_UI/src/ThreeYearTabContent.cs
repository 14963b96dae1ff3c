/*
 * Content for the three-year celebration tab. Each time it is shown, it reloads the gift code from
 * game config, and a button copies that code to the clipboard with a confirmation toast.
 */
using UnityEngine;

public class ThreeYearTabContent : TabContentPopup.TabContent
{
    [SerializeField] private UILabel _labelGiftCode = null;
    [SerializeField] private UIScrollView _scrollView = null;
    [SerializeField] private UITable _table = null;

    public override void OnShow()
    {
        UpdateUI();
    }

    public override void OnHide()
    {
    }
    private void UpdateUI()
    {
        // If the config key is missing, the default is an empty string, and the label is set to
        // that.
        string giftCode = ConfigManager.inst.DB_GameConfig.GetStringValue("anniversary_3_gift_code", string.Empty);
        _labelGiftCode.text = giftCode;
    }

    public void OnButtonCopyGiftCodeClicked()
    {
        // Copies the label's text, which is the code loaded at the last show.
        Utils.SetClipboardText(_labelGiftCode.text);
        string toast = I2.Loc.ScriptLocalization.Get("toast_3_year_celebration_redeem_code_copied", true);
        UI.UIManager.inst.toast.Show(toast, null, 1f, false);
    }
}
