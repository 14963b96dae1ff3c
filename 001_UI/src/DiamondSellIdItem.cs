/*
 * Shows a sell id and copies the label's text, not a stored field, to the clipboard, then toasts a
 * localized success message.
 */
using I2.Loc;
using UnityEngine;

public class DiamondSellIdItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelSellId;

    private string _sellId;

    public void SetData(string sellId)
    {
        _labelSellId.text = sellId;
    }

    public void OnButtonCopyClicked()
    {
        Utils.SetClipboardText(_labelSellId.text);

        UI.UIManager.inst.toast.Show(ScriptLocalization.Get("toast_player_profile_copy_name_success", true));
    }
}
