/*
 * OnCreate wires the three buttons once. Each OnShow stores the parameter and fills the labels and
 * sprites from it. Every click goes through Answer, which closes the popup first and then runs
 * that button's callback, if one was set.
 */
using System;
using UI;

/// <summary>
/// A question with a left and a right button (and a close button); each closes the popup and runs its
/// event. setType picks the buttons' colours.
/// </summary>
public class DoubleButtonPopup : Popup
{
    public enum SetType
    {
        BlueYellw,
        TYPE63,
    }

    public class Parameter : PopupParameter
    {
        public string title;
        public string description;
        public string leftButtonText;
        public string rightButtonText;
        public Action leftButtonClickEvent;
        public Action rightButtonClickEvent;
        public Action closeButtonCallbackEvent;
        public SetType setType = SetType.BlueYellw;
    }

    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel leftButtonLabel;
    public UILabel rightButtonLabel;
    public UIButton leftButton;
    public UIButton rightButton;
    public UIButton closeButton;
    public UISprite leftButtonBackground;
    public UISprite rightButtonBackground;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(leftButton.onClick, OnLeftButtonClick);
        EventDelegate.Add(rightButton.onClick, OnRightButtonClick);
        EventDelegate.Add(closeButton.onClick, OnCloseButtonClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // When no Parameter is passed, a default one is used, so the title and description are
        // null, the texts fall back and the colours are blue and yellow.
        _param = orgParam as Parameter ?? new Parameter();
        titleLabel.text = _param.title;
        descriptionLabel.text = _param.description;
        // Null or empty button texts fall back to the localized cancel and confirm strings.
        leftButtonLabel.text = string.IsNullOrEmpty(_param.leftButtonText) ? Utils.XLAT("id_uppercase_cancel") : _param.leftButtonText;
        rightButtonLabel.text = string.IsNullOrEmpty(_param.rightButtonText) ? Utils.XLAT("id_uppercase_confirm") : _param.rightButtonText;
        // Any other setType, which here means TYPE63, gives a red left button and a blue right
        // one.
        bool blueYellow = _param.setType == SetType.BlueYellw;
        leftButtonBackground.spriteName = blueYellow ? "btn_blue" : "btn_red";
        rightButtonBackground.spriteName = blueYellow ? "btn_yellow" : "btn_blue";
    }

    public void OnLeftButtonClick()
    {
        // _param is null only if a click comes before any OnShow; then the popup just closes.
        Answer(_param != null ? _param.leftButtonClickEvent : null);
    }

    public void OnRightButtonClick()
    {
        Answer(_param != null ? _param.rightButtonClickEvent : null);
    }

    public void OnCloseButtonClick()
    {
        Answer(_param != null ? _param.closeButtonCallbackEvent : null);
    }

    /// <summary>
    /// ClosePopup for this ID is called before the callback runs. A null callback only closes the
    /// popup.
    /// </summary>
    void Answer(Action callback)
    {
        UIManager.inst.ClosePopup(ID);
        if (callback != null)
            callback();
    }
}
