using System.Collections;
using DB;

/// <summary>
/// One mail as the server sends it (a Hashtable record): its id, type, box, subject, body, time,
/// read/favourite/attachment states, and the whole record in data (the report content under
/// "data", the attachment under "attachment").
/// </summary>
public class AbstractMailEntry
{
    public long mailID;
    public MailType type = MailType.NONE;
    public MailCategory category = MailCategory.Message;
    public string subject = string.Empty;
    public Hashtable body = new Hashtable();
    public long time;
    public bool isRead;
    public bool isFavorite;
    /// <summary>0 = no attachment, 1 = to collect, 2 = collected.</summary>
    public int attachment_status;
    public Hashtable data = new Hashtable();

    private string _bodyText = string.Empty;

    /// <summary>
    /// Reads a mail record; the body is either a text (a localization term or plain text) or a
    /// table of values.
    /// </summary>
    public virtual void ApplyData(Hashtable record)
    {
        if (record == null)
            return;
        data = record;
        DatabaseTools.UpdateData(record, "mail_id", ref mailID);
        DatabaseTools.UpdateData(record, "type", ref type);
        DatabaseTools.UpdateData(record, "category", ref category);
        DatabaseTools.UpdateData(record, "subject", ref subject);
        DatabaseTools.UpdateData(record, "time", ref time);
        DatabaseTools.UpdateData(record, "is_read", ref isRead);
        DatabaseTools.UpdateData(record, "favorite", ref isFavorite);
        DatabaseTools.UpdateData(record, "attachment_status", ref attachment_status);
        object orgBody = record["body"];
        if (orgBody is Hashtable)
        {
            body = orgBody as Hashtable;
        }
        else if (orgBody != null)
        {
            _bodyText = orgBody.ToString();
        }
    }

    public string GetBodyString()
    {
        return Utils.XLAT(_bodyText);
    }

    public bool CanReceiveAttachment()
    {
        return data["attachment"] != null && attachment_status != 2;
    }

    /// <summary>The report content: the record's "data" table.</summary>
    public Hashtable ReportData
    {
        get { return data["data"] as Hashtable; }
    }

    /// <summary>The place of the battle, as the report names it ("scene").</summary>
    private bool IsInScene(string scene)
    {
        string value = string.Empty;
        DatabaseTools.UpdateData(ReportData, "scene", ref value);
        return value == scene;
    }

    public bool IsInAllianceWar()
    {
        return IsInScene("alliance_war");
    }

    public bool IsInAbyss()
    {
        return IsInScene("abyss");
    }

    public bool IsInMerlinTowerAttack()
    {
        return IsInScene("merlin_tower_attack");
    }

    public bool IsInMerlinTowerRevenge()
    {
        return IsInScene("merlin_tower_revenge");
    }

    public bool IsInMerlinTowerGather()
    {
        return IsInScene("merlin_tower_gather");
    }

    public bool IsInMerlinTowerDefense()
    {
        return IsInScene("merlin_tower_defense");
    }

    /// <summary>The ore the alliance war gave, as a line of text; empty when the report has none.</summary>
    public string GetAnn2AllianceWarOreDescription()
    {
        long ore = 0;
        DatabaseTools.UpdateData(ReportData, "alliance_war_ore", ref ore);
        return ore > 0 ? Utils.XLAT("mail_subject_alliance_war_ore", "0", ore) : string.Empty;
    }

    /// <summary>The wonder's benefit in the battle, as a line of text; empty when the report has none.</summary>
    public string GetWonderBenefitDescription()
    {
        long benefit = 0;
        DatabaseTools.UpdateData(ReportData, "wonder_benefit", ref benefit);
        return benefit > 0 ? Utils.XLAT("mail_subject_wonder_benefit", "0", benefit) : string.Empty;
    }
}
