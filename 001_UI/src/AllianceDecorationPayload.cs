/*
 * Lazily created singleton that answers questions about alliance decoration state, using the local
 * decoration records and the job manager, and that sends the request to activate a decoration. A
 * record counts as active when its Active field is 1; the default decoration counts as active when
 * no record is.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

public class AllianceDecorationPayload
{
    private static AllianceDecorationPayload _instance;
    private Dictionary<long, JobHandle> _decorationJobDict;


    public static AllianceDecorationPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AllianceDecorationPayload();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Scans the current city decoration jobs and returns the first one whose Hashtable data has a
    /// "style" entry whose text equals decoration; returns null when no job matches or no job table
    /// exists.
    /// </summary>
    public JobHandle GetDecorationJob(string decoration)
    {
        // The job table is fetched again on every call, so the field only holds the latest lookup.
        _decorationJobDict = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_CITY_DECORATION);
        if (_decorationJobDict != null)
        {
            foreach (KeyValuePair<long, JobHandle> kvp in _decorationJobDict)
            {
                if (kvp.Value.Data != null)
                {
                    Hashtable data = kvp.Value.Data as Hashtable;
                    if (data != null && data.ContainsKey("style") && data["style"] != null)
                    {
                        if (data["style"].ToString() == decoration)
                        {
                            return kvp.Value;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the record's End_time, or 0 when there is no record; callers subtract server time,
    /// so 0 reads as already expired.
    /// </summary>
    public long GetDecorationFinishTime(long internalId)
    {
		var info = DBManager.inst.DB_AllianceDecoration.Get (internalId);
		if (info != null) {
			return info.End_time;
		}

        return 0;
    }

    public bool IsDecorationActive(AllianceDecorationData data)
    {
        if (data.Active == 1)
        {
            return true;
        }
        return false;
    }

    public bool IsDecorationActive(long internalId)
    {
		var info = DB.DBManager.inst.DB_AllianceDecoration.Get (internalId);
		if (info != null) {
			if (info.Active == 1) {
				return true;
			}
		}
        return false;
    }

    /// <summary>
    /// True when no record has Active equal to 1, which includes an empty list.
    /// </summary>
    public bool IsDefaultDecorationActive()
    {
        List<AllianceDecorationData> dataList = DBManager.inst.DB_AllianceDecoration.GetAllDataList();
        bool isActive = true;
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].Active == 1)
            {
                isActive = false;
                break;
            }
        }
        return isActive;
    }

    /// <summary>
    /// DisplayId of the first active record in list order, or 0 when none is active.
    /// </summary>
    public long GetCurActiveDecorationId()
    {
        List<AllianceDecorationData> dataList = DBManager.inst.DB_AllianceDecoration.GetAllDataList();
        long curDecorationId = 0;
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].Active == 1)
            {
                curDecorationId = dataList[i].DisplayId;
                break;
            }
        }
        return curDecorationId;
    }

    /// <summary>
    /// A decoration counts as used while any city decoration job carries its style.
    /// </summary>
    public bool IsDecorationUsed(string decoration)
    {
        JobHandle job = GetDecorationJob(decoration);
        if (job == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Posts uid and display_id to alliance:activeAllianceDisplay; the callback acts only on
    /// success, sending an alliance chat message with display_id.
    /// </summary>
    public void ActiveDecoration(long display_id)
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        postData.Add("display_id", display_id);
        System.Action<bool, object> callBack = (ret, data) =>
        {
            if (ret)
            {
                ChatMessageManager.SendAllianceDecorationMessage(display_id);
            }
        };
        MessageHub.inst.GetPortByAction("alliance:activeAllianceDisplay").SendRequest(postData, callBack, true);
    }
}
