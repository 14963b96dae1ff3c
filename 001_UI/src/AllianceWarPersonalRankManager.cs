using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The players' personal score ranking of a contest, as the server gives it: the ranked players in
/// order and the player's own rank (0: unranked).
/// </summary>
public class AllianceWarPersonalRankManager
{
    public class RankData
    {
        public long uid;
        public string name = string.Empty;
        public long score;
        public long rank;

        public void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "uid", ref uid);
            DatabaseTools.UpdateData(data, "name", ref name);
            DatabaseTools.UpdateData(data, "score", ref score);
            DatabaseTools.UpdateData(data, "rank", ref rank);
        }
    }

    private static AllianceWarPersonalRankManager _instance;

    public static AllianceWarPersonalRankManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AllianceWarPersonalRankManager();
            }
            return _instance;
        }
    }

    public List<RankData> RankDataList = new List<RankData>();
    public long MyRank;

    /// <summary>
    /// Loads the Alliance 1v1 personal ranking ({"rank": [{uid, name, score, rank}], "my_rank"}), then calls back.
    /// </summary>
    public void RequestAlliance1v1Rank(Action onLoaded)
    {
        MessageHub.inst.GetPortByAction("Ava:getPersonalRank").SendRequest(null, (bool ret, object data) =>
        {
            Hashtable payload = data as Hashtable;
            if (ret && payload != null)
            {
                Decode(payload);
            }
            if (onLoaded != null)
            {
                onLoaded();
            }
        }, true);
    }

    public void Decode(Hashtable payload)
    {
        RankDataList.Clear();
        ArrayList rows = payload["rank"] as ArrayList;
        if (rows != null)
        {
            foreach (object row in rows)
            {
                RankData rankData = new RankData();
                rankData.Decode(row as Hashtable);
                RankDataList.Add(rankData);
            }
        }
        MyRank = 0;
        DatabaseTools.UpdateData(payload, "my_rank", ref MyRank);
    }
}
