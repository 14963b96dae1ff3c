using UI;
using UnityEngine;

/// <summary>
/// Tells the player the vault (gold) is short for what was asked, and leads to where more is had: for TO_EARN,
/// the store.
/// </summary>
public class VaultConfirmationPopup : Popup
{
    public enum ConfirmType
    {
        TO_EARN,
    }

    public class Parameter : PopupParameter
    {
        public ConfirmType confirmType;
    }

    [SerializeField] UILabel _labelContent;

    ConfirmType _confirmType;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        _confirmType = param != null ? param.confirmType : ConfirmType.TO_EARN;
        _labelContent.text = Utils.XLAT("vault_not_enough_gold_description");
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnConfirmClick()
    {
        OnCloseClick();
        if (_confirmType == ConfirmType.TO_EARN)
        {
            Utils.ShowIAPStore();
        }
    }
}
