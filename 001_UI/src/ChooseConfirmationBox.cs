/*
 * Shows a title, text and two labelled buttons; pressing either button closes the popup and then
 * runs the matching callback. OnCreate wires both buttons once. OnShow takes the texts and
 * callbacks from the Parameter on each opening, and the click handlers use what it stored.
 */
using System;
using UI;

/// <summary>
/// A confirmation with a confirm and a cancel button, laid out as ButtonState says.
/// </summary>
public class ChooseConfirmationBox : Popup
{
    public enum ButtonState
    {
        /// <summary>Confirm and cancel side by side.</summary>
        DoubleButton,
        /// <summary>The confirm button alone.</summary>
        ConfirmOnly,
        /// <summary>The confirm button alone, centred.</summary>
        OK_CENTER,
        /// <summary>Both buttons, the confirm button on the right.</summary>
        Right,
    }

    public class Parameter : PopupParameter
    {
        public string title;
        public string content;
        public string confirmText;
        public string cancelText;
        public ButtonState buttonState;
        public Action onConfirm;
        public Action onCancel;
    }

    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel confirmLabel;
    public UILabel cancelLabel;
    public UIButton confirmButton;
    public UIButton cancelButton;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(confirmButton.onClick, OnConfirmClick);
        EventDelegate.Add(cancelButton.onClick, OnCancelClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A missing or wrong-typed parameter becomes an empty one, giving empty labels and no
        // callbacks.
        _param = orgParam as Parameter ?? new Parameter();
        titleLabel.text = _param.title;
        contentLabel.text = _param.content;
        confirmLabel.text = _param.confirmText;
        cancelLabel.text = _param.cancelText;
        // Only ConfirmOnly and OK_CENTER hide the cancel button; DoubleButton and Right keep both,
        // and no button is moved here.
        bool single = _param.buttonState == ButtonState.ConfirmOnly || _param.buttonState == ButtonState.OK_CENTER;
        cancelButton.gameObject.SetActive(!single);
    }

    public void OnConfirmClick()
    {
        Answer(_param != null ? _param.onConfirm : null);
    }

    public void OnCancelClick()
    {
        Answer(_param != null ? _param.onCancel : null);
    }

    /// <summary>
    /// Closes first and calls back after, so a callback that opens another popup does so with this
    /// one closed; a null callback only closes.
    /// </summary>
    void Answer(Action callback)
    {
        UIManager.inst.ClosePopup(ID);
        if (callback != null)
            callback();
    }
}
