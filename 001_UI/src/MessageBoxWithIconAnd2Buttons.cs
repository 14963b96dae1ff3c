using System;
using UI;

/// <summary>
/// A question with its icon: title, text, a warning line, and Yes / No buttons; Yes runs the
/// answer handler, both close the box.
/// </summary>
public class MessageBoxWithIconAnd2Buttons : Popup
{
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UILabel warningLabel;
    public UILabel yesLabel;
    public UILabel noLabel;

    private Action _onYes;

    public void Initialize(string title, string content, string warning, string yes, string no, Action onYes)
    {
        titleLabel.text = title;
        contentLabel.text = content;
        warningLabel.text = warning;
        yesLabel.text = yes;
        noLabel.text = no;
        _onYes = onYes;
    }

    public void OnYesBtnPressed()
    {
        Action onYes = _onYes;
        UIManager.inst.ClosePopup(ID);
        if (onYes != null)
            onYes();
    }

    public void OnNoBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
