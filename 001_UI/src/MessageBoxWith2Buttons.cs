/*
 * Asks a yes or no question with the caller's texts and callbacks. OnShow keeps the Parameter,
 * fills the labels and colours the buttons by Style; either button goes through Answer, which
 * closes the box before running that button's callback. OnCreate hooks both buttons once.
 */
using System;
using UI;

/// <summary>
/// A question with a yes and a no button; each closes the box and runs its callback.
/// </summary>
public class MessageBoxWith2Buttons : Popup
{
    /// <summary>
    /// The colours of the yes and the no button, in that order.
    /// </summary>
    public enum Style
    {
        /// <summary>
        /// Yes is blue and no is red.
        /// </summary>
        BlueRed,
        /// <summary>
        /// Yes is red and no is blue.
        /// </summary>
        RedBlue,
    }

    public class Parameter : PopupParameter
    {
        public string title;
        public string content;
        public string yes;
        public string no;
        public Action yesCallback;
        public Action noCallback;
        /// <summary>
        /// Without a chosen style yes is red and no is blue.
        /// </summary>
        public Style style = Style.RedBlue;
    }

    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel yesLabel;
    public UILabel noLabel;
    public UIButton yesButton;
    public UIButton noButton;
    public UISprite yesBackground;
    public UISprite noBackground;

    const string BLUE_BUTTON = "btn_blue";
    const string RED_BUTTON = "btn_red";

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(yesButton.onClick, OnYesClick);
        EventDelegate.Add(noButton.onClick, OnNoClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A missing or wrong parameter becomes an empty one, so the labels are blank, the style is
        // RedBlue and both answers do nothing but close.
        _param = orgParam as Parameter ?? new Parameter();
        titleLabel.text = _param.title;
        contentLabel.text = _param.content;
        yesLabel.text = _param.yes;
        noLabel.text = _param.no;
        // The two buttons always get opposite sprites.
        bool blueFirst = _param.style == Style.BlueRed;
        yesBackground.spriteName = blueFirst ? BLUE_BUTTON : RED_BUTTON;
        noBackground.spriteName = blueFirst ? RED_BUTTON : BLUE_BUTTON;
    }

    public void OnYesClick()
    {
        Answer(_param != null ? _param.yesCallback : null);
    }

    public void OnNoClick()
    {
        Answer(_param != null ? _param.noCallback : null);
    }

    /// <summary>
    /// Closes first, then runs the callback, which may be null.
    /// </summary>
    void Answer(Action callback)
    {
        UIManager.inst.ClosePopup(ID);
        if (callback != null)
            callback();
    }
}
