using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One mail box, loaded page by page from the server ("Mail:getMailList" {category, start, count,
/// types}: payload "mails" = the mail records, newest first); tells its listeners of mails added,
/// removed and changed.
/// </summary>
public class MailList
{
    public const int PAGE_SIZE = 20;

    public event Action<AbstractMailEntry, bool> mailAdded;
    public event Action<AbstractMailEntry> mailRemoved;
    public event Action<AbstractMailEntry> mailUpdate;

    /// <summary>Loads again on the next Init even when loaded already.</summary>
    public bool ForceInitialize;

    private MailCategory _category;
    private List<AbstractMailEntry> _mails = new List<AbstractMailEntry>();
    private List<int> _filterTypes = new List<int>();
    private bool _initialized;

    public MailList(MailCategory category)
    {
        _category = category;
    }

    public MailCategory MailCategory
    {
        get { return _category; }
    }

    public int LoadedCount
    {
        get { return _mails.Count; }
    }

    public List<AbstractMailEntry> GetMail()
    {
        return new List<AbstractMailEntry>(_mails);
    }

    public long GetUnreadedCount()
    {
        return _mails.FindAll(x => !x.isRead).Count;
    }

    public void ClearFilter()
    {
        _filterTypes.Clear();
    }

    /// <summary>Loads the first page (of the filter's types, all with none), then calls callback.</summary>
    public void Init(Action callback, List<int> filterTypes)
    {
        _filterTypes = filterTypes != null ? filterTypes : new List<int>();
        if (_initialized && !ForceInitialize)
        {
            if (callback != null)
                callback();
            return;
        }
        ForceInitialize = false;
        Load(0, PAGE_SIZE, true, callback);
    }

    /// <summary>
    /// Loads the page after the mails loaded (keepLoaded), or the whole box again from its start;
    /// filter: only the filter's types.
    /// </summary>
    public void GetMoreMail(Action callback, bool filter, bool keepLoaded)
    {
        if (!filter)
            _filterTypes.Clear();
        if (keepLoaded)
            Load(_mails.Count, PAGE_SIZE, false, callback);
        else
            Load(0, Math.Max(_mails.Count, PAGE_SIZE), true, callback);
    }

    public void GetMoreFavMail(Action callback, bool filter)
    {
        GetMoreMail(callback, filter, true);
    }

    private void Load(int start, int count, bool clear, Action callback)
    {
        Hashtable postData = new Hashtable();
        postData["category"] = (int)_category;
        postData["start"] = start;
        postData["count"] = count;
        postData["types"] = new ArrayList(_filterTypes);
        RequestManager.inst.SendRequest("Mail:getMailList", postData, (ret, orgData) =>
        {
            if (ret)
            {
                _initialized = true;
                if (clear)
                    _mails.Clear();
                Hashtable payload = orgData as Hashtable;
                ArrayList records = payload != null ? payload["mails"] as ArrayList : null;
                if (records != null)
                {
                    foreach (object record in records)
                        Add(MailController.CreateEntry(record as Hashtable), true);
                }
            }
            if (callback != null)
                callback();
        });
    }

    /// <summary>Adds a mail (a new copy of a loaded one replaces it), newest first.</summary>
    public void Add(AbstractMailEntry mail, bool fromLoad)
    {
        _mails.RemoveAll(x => x.mailID == mail.mailID);
        int index = _mails.FindIndex(x => x.mailID < mail.mailID);
        _mails.Insert(index < 0 ? _mails.Count : index, mail);
        if (mailAdded != null)
            mailAdded(mail, fromLoad);
    }

    public void Remove(AbstractMailEntry mail)
    {
        if (_mails.Remove(mail) && mailRemoved != null)
            mailRemoved(mail);
    }

    public void Update(AbstractMailEntry mail)
    {
        if (mailUpdate != null)
            mailUpdate(mail);
    }
}
