using System;
using System.Collections;

/// <summary>
/// The alliance's wars (its rallies): LoadDatas asks the server for them ("Rally:loadAllianceRallies";
/// the reply's data fills DB_Rally) and raises loadDatasCallback when they are in.
/// </summary>
public class AllianceWarManager
{
    public Action loadDatasCallback;

    /// <summary>False when nothing is asked (no alliance): then no callback comes.</summary>
    public bool LoadDatas()
    {
        if (PlayerData.inst.allianceId <= 0)
        {
            return false;
        }
        Hashtable postData = new Hashtable();
        postData["alliance_id"] = PlayerData.inst.allianceId;
        MessageHub.inst.GetPortByAction("Rally:loadAllianceRallies").SendRequest(postData, OnLoaded, true);
        return true;
    }

    private void OnLoaded(bool ret, object data)
    {
        if (ret && loadDatasCallback != null)
        {
            loadDatasCallback();
        }
    }
}
