/*
 * Shows a popup filled from its Parameter. The confirm button closes the popup and then runs
 * onConfirm when it is set.
 */
using System;
using UI;

/// <summary>
/// A message with a title and one confirm button that closes it (and runs onConfirm when given).
/// </summary>
public class CommonConfirmPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string title;
        public string content;
        public string confirmButtonText;
        public Action onConfirm;
    }

    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel confirmLabel;
    public UIButton confirmButton;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(confirmButton.onClick, OnConfirmClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A missing or other-typed parameter falls back to an empty one, so the labels get null
        // text instead of throwing.
        _param = orgParam as Parameter ?? new Parameter();
        titleLabel.text = _param.title;
        contentLabel.text = _param.content;
        confirmLabel.text = _param.confirmButtonText;
    }

    public void OnConfirmClick()
    {
        // Read before closing, so the callback runs only after the popup is gone.
        Action callback = _param != null ? _param.onConfirm : null;
        UIManager.inst.ClosePopup(ID);
        if (callback != null)
            callback();
    }
}
