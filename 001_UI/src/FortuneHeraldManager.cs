/*
 * Wraps the fortune herald event's server calls in one lazily created shared instance. Each Send
 * method posts a hashtable to a named action through MessageHub. On a successful reply it parses
 * the data and raises the matching public callback; a failed reply raises nothing. Dialogs
 * subscribe to these callbacks and have to remove their handlers themselves, because the callbacks
 * live on the shared instance. Init and Dispose only attach and detach OnGameModeReady, whose body
 * is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DB;

public class FortuneHeraldManager
{

    /// <summary>
    /// Strings compared against the quality field of reward configs and passed to the reward cells;
    /// each constant's value is what is matched, not its name.
    /// </summary>
    public class QualityType
    {
        public const string all = "all";
        public const string bigReward = "bigreward";
        public const string bronze = "bronze";
        public const string sliver = "silver";
    }


    /// <summary>
    /// Upper bound for a multi-wish; callers cap it at the layer's remaining amount, so a layer
    /// with 4 draws left sends times = 4.
    /// </summary>
    public const int WISH_TIMES = 10;

    public Callback<long, long, long,string, long> OnResponseGetActivityInfo;
    public Callback<long> OnResponseGetLayerInfo;
    public Callback<long, long, List<long>, bool> OnResponseWish;
    public Callback<long, long> OnResponseReset;

    private static FortuneHeraldManager _instance = null;

    public static FortuneHeraldManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FortuneHeraldManager();
            }
            return _instance;
        }

    }

    public void Init()
    {
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
    }

    private void OnGameModeReady()
    {
    }

    public void SendRequestGetActivityInfo()
    {
        Hashtable postData = new Hashtable();
        MessageHub.inst.GetPortByAction("FortuneHerald:getActivityInfo").SendRequest(postData, (bool ret, object orgData) =>
        {
            if (ret)
            {
                Hashtable data = orgData as Hashtable;

                // Fields start at -1, and the group id starts at null, before UpdateData reads the
                // reply into them.
                long id = -1;
                DatabaseTools.UpdateData(data, "id", ref id);               
                long startTime = -1;
                DatabaseTools.UpdateData(data, "start_time", ref startTime);
                long endTime = -1;
                DatabaseTools.UpdateData(data, "end_time", ref endTime);
                string groupId = null;
                DatabaseTools.UpdateData(data, "group_id", ref groupId);
                // The group id is written to the fortune herald DB before the callback fires, so
                // listeners can already read it there.
                DBManager.inst.DB_FortuneHerald.GroupId = groupId;
                long paused = -1;
                DatabaseTools.UpdateData(data, "paused", ref paused);

                if (OnResponseGetActivityInfo != null)
                {
                    OnResponseGetActivityInfo(id, startTime, endTime,groupId,paused);
                }
            }
        });

    }

    public void SendRequestGetLayerInfo(long layerInternalId)
    {
        Hashtable postData = new Hashtable();
        postData["layer_id"] = layerInternalId;

        MessageHub.inst.GetPortByAction("FortuneHerald:getLayerInfo").SendRequest(postData, (bool ret, object orgData) =>
        {
            if (ret)
            {
                // The reply body is not read; listeners receive only the layer id that was
                // requested.
                if (OnResponseGetLayerInfo!=null)
                {
                    OnResponseGetLayerInfo(layerInternalId);
                }
            }
        });
    }

    public void SendRequestWish(long layerInternalId,long times)
    {
        Hashtable postData = new Hashtable();
        postData["layer_id"] = layerInternalId;
        // The reply's reward array is read back for exactly this many entries.
        postData["times"] = times;

        MessageHub.inst.GetPortByAction("FortuneHerald:wish").SendRequest(postData, (bool ret, object orgData) =>
        {
            if (ret)
            {
                Hashtable data = orgData as Hashtable;
                ArrayList rewardArrayList = data["reward"] as ArrayList;

                List<long> rewardList = new List<long>();
                // Takes the first times entries of the reward array as reward ids in server order;
                // times 10 gives a list of 10 ids.
                for (int i = 0; i < times; i++)
                {
                    rewardList.Add(long.Parse(rewardArrayList[i].ToString()));
                }

                long reset = 0;
                // The reset flag is true only when the reply's reset value parses to 1; any other
                // value gives false.
                long.TryParse(data["reset"].ToString(), out reset);
                bool isAutoRest = reset == 1;

                if (OnResponseWish != null)
                {
                    OnResponseWish(layerInternalId, times, rewardList, isAutoRest);
                }
            }
        });

    }

    public void SendRequestRest(long layerInternalId)
    {
        Hashtable postData = new Hashtable();
        postData["layer_id"] = layerInternalId;

        MessageHub.inst.GetPortByAction("FortuneHerald:reset").SendRequest(postData, (bool ret, object orgData) =>
        {
            if (ret)
            {
                Hashtable data = orgData as Hashtable;
                long reset = 0;
                // The reply's "ret" value, starting at 0, is forwarded to listeners as the reset
                // result.
                DatabaseTools.UpdateData(data, "ret", ref reset);

                if (OnResponseReset != null)
                {
                    OnResponseReset(layerInternalId, reset);
                }
            }
        });
    }

}
