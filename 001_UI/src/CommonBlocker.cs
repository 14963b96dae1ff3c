using System;
using UI;

/// <summary>
/// A system blocker that stops the game with a message: its title, its description and one button
/// that runs buttonEvent and takes the blocker away.
/// </summary>
public class CommonBlocker : UIControler
{
    public enum CommonBlockerType
    {
        confirmation,
    }

    public class Parameter : UIParameter
    {
        public CommonBlockerType type;
        public int displayType;
        public string title;
        public string descriptionText;
        public string buttonEventText;
        public Action buttonEvent;
    }

    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel buttonLabel;
    public UIButton button;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(button.onClick, OnButtonClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter ?? new Parameter();
        titleLabel.text = _param.title;
        descriptionLabel.text = _param.descriptionText;
        buttonLabel.text = _param.buttonEventText;
    }

    public void OnButtonClick()
    {
        Action callback = _param != null ? _param.buttonEvent : null;
        UIManager.inst.HideSystemBlocker("CommonBlocker");
        if (callback != null)
            callback();
    }
}
