/*
 * Caches the latest scout state: the scout time and mail id decoded from a hashtable, and
 * separately the mail payload. Decode always clears the mail data, so SetMailData must follow it.
 * HasAvailableScoutReport compares the scout time with server time.
 */
using System.Collections;
using UnityEngine;

public class ScoutCacheData
{
    public struct Params
    {
        public const string SCOUT_TIME = "time";
        public const string MAIL_ID = "mail_id";
        public const string MAIL = "mail";
    }

    private long _scoutTime;
    private long _mailId;
    private Hashtable _mailData = new Hashtable();

    public long ScoutTime
    {
        get { return _scoutTime; }
    }

    public long MailId
    {
        get { return _mailId; }
    }

    public Hashtable MailData
    {
        get { return _mailData; }
    }

    public bool IsMailRead
    {
        get;

        set;
    }

    public bool HasAvailableScoutReport
    {
        // True while fewer than 600 units of server time have passed since the scout; e.g. scout
        // at 1000 gives true at 1500 and false at 1600.
        get { return NetServerTime.inst.ServerTimestamp - _scoutTime < 600; }
    }

    public void Decode(Hashtable data)
    {
        if (null == data)
        {
            _scoutTime = 0;
            _mailId = 0;
        }
        else
        {
            DB.DatabaseTools.UpdateData(data, Params.SCOUT_TIME, ref _scoutTime);
            DB.DatabaseTools.UpdateData(data, Params.MAIL_ID, ref _mailId);
        }
        _mailData.Clear();
    }

    public void SetMailData(Hashtable data)
    {
        if (null != data && data.ContainsKey(Params.MAIL))
        {
            DB.DatabaseTools.CheckAndParseOrgData(data[Params.MAIL], out _mailData);
        }
    }
}
