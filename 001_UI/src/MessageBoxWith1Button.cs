/*
 * Shows a caller's title, text and button label, then runs one of two callbacks. The Parameter
 * given to OnShow is kept for both handlers; OnCreate hooks the buttons once. Each handler takes
 * its callback first, closes the box, and only then runs the callback.
 */
using System;
using UI;

/// <summary>
/// A message with one button; the button runs OkayCallback and closes the box, the close button
/// runs OnCloseCallback.
/// </summary>
public class MessageBoxWith1Button : Popup
{
    public class Parameter : PopupParameter
    {
        public string Title;
        public string Content;
        public string Okay;
        public Action OkayCallback;
        public Action OnCloseCallback;
    }

    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel okayLabel;
    public UIButton okayButton;
    public UIButton closeButton;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(okayButton.onClick, OnOkayClick);
        EventDelegate.Add(closeButton.onClick, OnClickCloseBtn);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A missing or wrong parameter becomes an empty one, so the labels are blanked and both
        // callbacks are null.
        _param = orgParam as Parameter ?? new Parameter();
        titleLabel.text = _param.Title;
        contentLabel.text = _param.Content;
        okayLabel.text = _param.Okay;
    }

    public void OnOkayClick()
    {
        // The callback is read before ClosePopup, so it runs after the box is closed.
        var callback = _param != null ? _param.OkayCallback : null;
        UIManager.inst.ClosePopup(ID);
        if (callback != null)
            callback();
    }

    public override void OnClickCloseBtn()
    {
        var callback = _param != null ? _param.OnCloseCallback : null;
        // The base handler does the closing; the close callback runs after it.
        base.OnClickCloseBtn();
        if (callback != null)
            callback();
    }
}
