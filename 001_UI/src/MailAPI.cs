using System;
using System.Collections;

/// <summary>
/// The mail requests to the server.
/// </summary>
public class MailAPI
{
    /// <summary>Collects one mail's attachment ("Mail:gainAttachment" {category, mail_id}).</summary>
    public void GainAttachment(int category, long mailID, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData["category"] = category;
        postData["mail_id"] = mailID;
        RequestManager.inst.SendRequest("Mail:gainAttachment", postData, callback);
    }
}
