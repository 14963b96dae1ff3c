using System.Collections;

/// <summary>
/// The announcement shown once after logging on: loaded after login from
/// "Announcement:getLoggedonAnnouncement" ({"id", "title", "content"}, localization keys).
/// </summary>
public class GameLoggedonAnnouncementPayload
{
    private const string SHOWN_ID = "logged_on_announcement_id";

    private static GameLoggedonAnnouncementPayload _instance;
    public static GameLoggedonAnnouncementPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameLoggedonAnnouncementPayload();
            }
            return _instance;
        }
    }

    private int _id;
    private string _title;
    private string _content;

    public void Initialize()
    {
        RequestManager.inst.SendLoader("Announcement:getLoggedonAnnouncement", Utils.Hash(), (ret, payload) =>
        {
            if (ret)
            {
                Decode(payload as Hashtable);
            }
        }, false, false);
    }

    public void Decode(Hashtable ht)
    {
        if (ht == null)
        {
            return;
        }
        DB.DatabaseTools.UpdateData(ht, "id", ref _id);
        DB.DatabaseTools.UpdateData(ht, "title", ref _title);
        DB.DatabaseTools.UpdateData(ht, "content", ref _content);
    }

    /// <summary>
    /// Shows the announcement if this player has not seen it yet.
    /// </summary>
    public bool CheckToShow()
    {
        if (_id <= 0 || PlayerPrefsEx.GetIntByUid(SHOWN_ID) == _id)
        {
            return false;
        }
        PlayerPrefsEx.SetIntByUid(SHOWN_ID, _id);
        PlayerPrefsEx.Save();
        Utils.MessageBoxWith1Buttons(_title, _content, null, null);
        return true;
    }
}
