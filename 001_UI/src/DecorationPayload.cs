using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's stronghold appearances: each one owned runs as a city decoration job whose data
/// names it ("style") and, for one kept for good, says "permanent"; the city's "decoration" is
/// the one shown.
/// </summary>
public class DecorationPayload
{
    private static DecorationPayload _instance;

    public static DecorationPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DecorationPayload();
            }
            return _instance;
        }
    }

    /// <summary>The decoration job of the appearance, null when the player does not own it.</summary>
    public JobHandle GetDecorationJob(string decoration)
    {
        Dictionary<long, JobHandle> jobs = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_CITY_DECORATION);
        if (jobs == null)
            return null;
        foreach (KeyValuePair<long, JobHandle> kvp in jobs)
        {
            Hashtable data = kvp.Value.Data as Hashtable;
            if (data != null && data["style"] != null && data["style"].ToString() == decoration)
                return kvp.Value;
        }
        return null;
    }

    public bool IsDecorationUsed(string decoration)
    {
        return GetDecorationJob(decoration) != null;
    }

    /// <summary>When the appearance runs out; 0 when not owned.</summary>
    public long GetDecorationFinishTime(string decoration)
    {
        JobHandle job = GetDecorationJob(decoration);
        return job == null ? 0 : job.EndTime();
    }

    public bool IsPermanentDecoration(string decoration)
    {
        JobHandle job = GetDecorationJob(decoration);
        Hashtable data = job == null ? null : job.Data as Hashtable;
        return data != null && Utils.TryParseLong(data, "permanent", 0) != 0;
    }

    /// <summary>Whether the city shows the appearance now.</summary>
    public bool IsDecorationActive(string decoration)
    {
        CityData city = PlayerData.inst.playerCityData;
        return city != null && !string.IsNullOrEmpty(decoration) && city.decoration == decoration;
    }

    /// <summary>Whether the player holds an item that gives the appearance.</summary>
    public bool HasDecorationItem2Use(string decoration)
    {
        CastleDisplayGroupInfo group = ConfigManager.inst.DB_CastleDisplayGroup.Get(decoration);
        if (group == null)
            return false;
        foreach (CastleDisplayMainInfo main in ConfigManager.inst.DB_CastleDisplayMain.GetInfoListByGroupId(group.internalId))
        {
            if (ItemBag.Instance.GetItemCount(main.itemId) > 0)
                return true;
        }
        return false;
    }

    /// <summary>The quality of the appearance's item.</summary>
    public int GetQualityByGroupId(long itemInternalId)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemInternalId);
        return info == null ? 0 : info.Quality;
    }

    /// <summary>Shows the owned appearance on the city ("city:activeDecoration").</summary>
    public void ActiveCityDecoration(string decoration, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData["style"] = decoration;
        MessageHub.inst.GetPortByAction("city:activeDecoration").SendRequest(postData, callback, true);
    }
}
