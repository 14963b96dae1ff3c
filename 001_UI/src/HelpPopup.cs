/*
 * Shows a help title and text. They come either from customContent, whose first string is the
 * title and the rest the lines of the text, or from the localized key id under a fixed help title.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;

/// <summary>
/// A help text: the localized text of id, its placeholders filled from descParam, or the given
/// lines (customContent: the title, then the text).
/// </summary>
public class HelpPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string id;
        public Dictionary<string, string> descParam;
        public List<string> customContent;
    }

    public UILabel titleLabel;
    public UILabel contentLabel;
    public UIButton closeButton;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(closeButton.onClick, OnClickCloseBtn);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        var param = orgParam as Parameter ?? new Parameter();
        if (param.customContent != null && param.customContent.Count > 0)
        {
            titleLabel.text = param.customContent[0];
            // A one-item list gives an empty text; ["Tips", "a", "b"] shows "Tips" over "a" and
            // "b" on two lines.
            contentLabel.text = string.Join("\n", param.customContent.GetRange(1, param.customContent.Count - 1));
        }
        else
        {
            titleLabel.text = Utils.XLAT("id_uppercase_help");
            // With descParam the placeholders of id's text are filled; without it id is translated
            // as it is.
            contentLabel.text = param.descParam != null
                ? ScriptLocalization.GetWithPara(param.id, param.descParam, true)
                : Utils.XLAT(param.id);
        }
    }
}
