using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's mail (PlayerData.inst.mail): one MailList per box, the box shown now, and the
/// requests on a set of mails (collect, delete, read, favourite) keeping the boxes in step.
/// </summary>
public class MailController
{
    public MailAPI API = new MailAPI();

    private Dictionary<MailCategory, MailList> _lists = new Dictionary<MailCategory, MailList>();
    private MailList _currentList;

    /// <summary>A mail record as its entry: a system mail in the system box.</summary>
    public static AbstractMailEntry CreateEntry(Hashtable record)
    {
        MailCategory category = MailCategory.Message;
        DB.DatabaseTools.UpdateData(record, "category", ref category);
        AbstractMailEntry mail = category == MailCategory.System ? new SystemMessage.SystemMessage() : new AbstractMailEntry();
        mail.ApplyData(record);
        return mail;
    }

    public IEnumerable<MailList> AllLists
    {
        get { return _lists.Values; }
    }

    public MailList GetMailListOfType(MailCategory category)
    {
        MailList list;
        if (!_lists.TryGetValue(category, out list))
        {
            list = new MailList(category);
            _lists.Add(category, list);
        }
        return list;
    }

    public void SetGenericCurrentList(MailCategory category, Action<MailList> callback)
    {
        _currentList = GetMailListOfType(category);
        if (callback != null)
            callback(_currentList);
    }

    /// <summary>The Alliance 1v1 HUD's mail badge: the unread battle field reports.</summary>
    public void UpdateAvaUnReadCount()
    {
        long count = GetMailListOfType(MailCategory.AVA).GetUnreadedCount() + GetMailListOfType(MailCategory.AVA_MATCH).GetUnreadedCount();
        Alliance1v1HUD hud = UnityEngine.Object.FindObjectOfType<Alliance1v1HUD>();
        if (hud != null)
            hud.SetMailBadgeCount(count);
    }

    private static ArrayList GetMailIds(List<AbstractMailEntry> mails)
    {
        ArrayList ids = new ArrayList();
        mails.ForEach(x => ids.Add(x.mailID));
        return ids;
    }

    private void SendMailsRequest(string action, int category, List<AbstractMailEntry> mails, Hashtable postData, Action<bool, object> callback)
    {
        postData["category"] = category;
        postData["mail_ids"] = GetMailIds(mails);
        RequestManager.inst.SendRequest(action, postData, callback);
    }

    /// <summary>Collects the attachments of the mails that have one to collect.</summary>
    public void BatchGainAttachments(int category, List<AbstractMailEntry> mails)
    {
        var toCollect = mails.FindAll(x => x.CanReceiveAttachment());
        if (toCollect.Count == 0)
            return;
        SendMailsRequest("Mail:batchGainAttachment", category, toCollect, new Hashtable(), (ret, data) =>
        {
            if (!ret)
                return;
            foreach (var mail in toCollect)
            {
                mail.attachment_status = 2;
                GetMailListOfType((MailCategory)category).Update(mail);
            }
        });
    }

    public void MarkFavToMails(List<AbstractMailEntry> mails, bool favorite, int category, Action callback)
    {
        Hashtable postData = new Hashtable();
        postData["favorite"] = favorite;
        SendMailsRequest("Mail:markFavorite", category, mails, postData, (ret, data) =>
        {
            if (!ret)
                return;
            MailList favorites = GetMailListOfType(MailCategory.Favorite);
            foreach (var mail in mails)
            {
                mail.isFavorite = favorite;
                if (favorite)
                    favorites.Add(mail, false);
                else
                    favorites.Remove(mail);
            }
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Deletes the mails; a mail whose attachment is still to collect is kept, and callback is
    /// told whether any was.
    /// </summary>
    public void DeleteMailList(int category, List<AbstractMailEntry> mails, Action<bool> callback)
    {
        var toDelete = mails.FindAll(x => !x.CanReceiveAttachment());
        bool notDeleteFully = toDelete.Count != mails.Count;
        SendMailsRequest("Mail:deleteMail", category, toDelete, new Hashtable(), (ret, data) =>
        {
            if (!ret)
                return;
            MailList list = GetMailListOfType((MailCategory)category);
            toDelete.ForEach(x => list.Remove(x));
            if (callback != null)
                callback(notDeleteFully);
        });
    }

    /// <summary>Marks the unread mails among mails as read (locally at once when updateLocal).</summary>
    public void MarkMailAsRead(int category, List<AbstractMailEntry> mails, bool updateLocal, bool notify)
    {
        var unread = mails.FindAll(x => !x.isRead);
        if (unread.Count == 0)
            return;
        SendMailsRequest("Mail:markAsRead", category, unread, new Hashtable(), null);
        if (!updateLocal)
            return;
        MailList list = GetMailListOfType((MailCategory)category);
        foreach (var mail in unread)
        {
            mail.isRead = true;
            if (notify)
                list.Update(mail);
        }
        UpdateAvaUnReadCount();
    }
}
