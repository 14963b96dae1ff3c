/*
 * Shows a message with two buttons whose texts and callbacks the caller gives in its Parameter.
 * OnCreate hooks both buttons once; OnShow keeps the Parameter and fills the four labels. Either
 * click goes through Answer, which closes the box and then runs that side's callback.
 */
using System;
using UI;

/// <summary>
/// A message with a left and a right button, each labelled by the caller; either closes the box
/// and runs its callback.
/// </summary>
public class MessageBoxWith2ButtonsPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string titleString;
        public string contentString;
        public string leftLabelString;
        public string rightLabelString;
        public Action onLeftBtnClick;
        public Action onRightBtnClick;
    }

    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel leftLabel;
    public UILabel rightLabel;
    public UIButton leftButton;
    public UIButton rightButton;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(leftButton.onClick, OnLeftClick);
        EventDelegate.Add(rightButton.onClick, OnRightClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A missing or wrong parameter becomes an empty one, leaving blank labels and buttons that
        // only close.
        _param = orgParam as Parameter ?? new Parameter();
        titleLabel.text = _param.titleString;
        contentLabel.text = _param.contentString;
        leftLabel.text = _param.leftLabelString;
        rightLabel.text = _param.rightLabelString;
    }

    public void OnLeftClick()
    {
        Answer(_param != null ? _param.onLeftBtnClick : null);
    }

    public void OnRightClick()
    {
        Answer(_param != null ? _param.onRightBtnClick : null);
    }

    /// <summary>
    /// The callback runs after the box is closed and is skipped when null.
    /// </summary>
    void Answer(Action callback)
    {
        UIManager.inst.ClosePopup(ID);
        if (callback != null)
            callback();
    }
}
