/*
 * Confirmation popup for resetting the lucky card board. It shows either the paid or the free
 * reset button, with the currency icon and the cost. Callbacks are copied from the parameter on
 * show and cleared on hide. Cancel and reset each run their callback and then close; the popup
 * sends no request itself.
 */
using UI;
using UnityEngine;

public class LuckyCardResetPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public System.Action OnCancelCallback;
        public System.Action OnResetCallback;
    }

    [SerializeField] UIButton _buttonReset;
    [SerializeField] UIButton _buttonResetFree;
    [SerializeField] UILabel _labelButtonReset;
    [SerializeField] UILabel _labelButtonResetFree;
    [SerializeField] UITexture _textureReset;
    [SerializeField] UILabel _labelResetPropNeed;

    System.Action _onCancelCallback;
    System.Action _onResetCallback;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter data = orgParam as Parameter;
        if (null != data)
        {
            this._onCancelCallback = data.OnCancelCallback;
            this._onResetCallback = data.OnResetCallback;
        }

        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        // Cleared so that callbacks from an earlier showing cannot fire after the popup is hidden.
        this._onCancelCallback = null;
        this._onResetCallback = null;
    }

    public void OnCloseClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    public void OnCancelClick()
    {
        if (null != this._onCancelCallback)
        {
            this._onCancelCallback();
        }

        this.OnCloseClick();
    }

    public void OnResetClick()
    {
        if (null != this._onResetCallback)
        {
            this._onResetCallback();
        }

        this.OnCloseClick();
    }

    void UpdateUI()
    {
        // Exactly one of the two buttons is visible, chosen by IsResetFree.
        NGUITools.SetActive(this._buttonReset.gameObject, !LuckyCardManager.Instance.IsResetFree);
        NGUITools.SetActive(this._buttonResetFree.gameObject, LuckyCardManager.Instance.IsResetFree);

        this._labelButtonReset.text = this._labelButtonResetFree.text = Utils.XLAT("id_uppercase_reset");

        ItemStaticInfo itemInfo = LuckyCardManager.Instance.PropItemInfo;
        // Without currency item info, the icon and cost label are left unchanged.
        if (null != itemInfo)
        {
            BuilderFactory.Instance.HandyBuild(this._textureReset, itemInfo.ImagePath, null);
            this._labelResetPropNeed.text = LuckyCardManager.Instance.ResetPropCountNeed.ToString();
        }
    }
}
