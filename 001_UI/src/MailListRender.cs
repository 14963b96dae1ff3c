/*
 * Binds a row to a mail with SetMailEntry, after which Show activates it and Refresh copies the
 * mail's subject, time and marks into the widgets. Selection is kept on the MailRenderData the
 * list assigns. OnSelectClick flips that selection and passes the data to EditorClick. OnClick
 * chooses a popup from the mail's class and type, opens it with the mail, and asks the controller
 * to mark that mail read.
 */
using System;
using UnityEngine;

/// <summary>
/// One row of a mail list: the mail's subject, time, read and attachment marks and its select
/// box (EditorClick tells the list); a click opens the mail's popup and marks it read.
/// </summary>
public class MailListRender : MonoBehaviour
{
    public UILabel subjectLabel;
    public UILabel timeLabel;
    public GameObject unreadMark;
    public GameObject attachmentMark;
    public GameObject favoriteMark;
    public GameObject selectedMark;

    public MailController controller;
    public MailRenderData data;
    public Action<MailRenderData> EditorClick;

    private AbstractMailEntry _mail;
    private bool _showFavorite;

    public AbstractMailEntry mail
    {
        get { return _mail; }
    }

    public bool Selected
    {
        // Reads false when no data is set. The setter still moves the mark when data is null; it
        // only skips storing the value.
        get { return data != null && data.isSelected; }
        set
        {
            if (data != null)
                data.isSelected = value;
            selectedMark.SetActive(value);
        }
    }

    public void SetMailEntry(AbstractMailEntry mail, MailType filterMailType, bool isFavoriteList)
    {
        _mail = mail;
        // In the favourite list the favourite mark stays hidden, whatever isFavorite says.
        _showFavorite = !isFavoriteList;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Refresh();
    }

    public void Refresh()
    {
        // Before any SetMailEntry there is nothing to show, so the widgets keep what they had.
        if (_mail == null)
            return;
        subjectLabel.text = Utils.XLAT(_mail.subject);
        timeLabel.text = Utils.FormatTimeForMail(_mail.time);
        unreadMark.SetActive(!_mail.isRead);
        attachmentMark.SetActive(_mail.CanReceiveAttachment());
        favoriteMark.SetActive(_showFavorite && _mail.isFavorite);
        selectedMark.SetActive(Selected);
    }

    public void OnSelectClick()
    {
        Selected = !Selected;
        if (EditorClick != null)
            EditorClick(data);
    }

    /// <summary>The popup that shows a mail of the type.</summary>
    public static string GetPopupPath(AbstractMailEntry mail)
    {
        // System mails are matched by their class first, so their type never reaches the switch.
        if (mail is SystemMessage.SystemMessage)
            return "Report/SystemMailPopup";
        switch (mail.type)
        {
            case MailType.MAIL_TYPE_ALLIANCE_FIGHT_LOW_MONSTER:
                return "Alliance1v1/Alliance1v1LowMonsterReportPopup";
            case MailType.MAIL_TYPE_ALLIANCE_FIGHT_MID_MONSTER:
                return "Alliance1v1/Alliance1v1MidMonsterReportPopup";
            case MailType.MAIL_TYPE_ALLIANCE_FIGHT_HIGH_MONSTER:
                return "Alliance1v1/Alliance1v1HighMonsterReportPopup";
            case MailType.MAIL_TYPE_WONDER_WAR_ASSIGN_RESOURCE:
                return "Report/KingdomWarAssignPopup";
            default:
                return "Report/WarReportPopup";
        }
    }

    void OnClick()
    {
        if (_mail == null)
            return;
        UI.UIManager.inst.OpenPopup(GetPopupPath(_mail), new BaseReportPopup.Parameter { mail = _mail, hashtable = _mail.data });
        // With updateLocal and notify both true, the mail turns read at once and its list fires
        // mailUpdate, then the AVA badge count is recounted.
        controller.MarkMailAsRead((int)_mail.category, new System.Collections.Generic.List<AbstractMailEntry> { _mail }, true, true);
    }
}
