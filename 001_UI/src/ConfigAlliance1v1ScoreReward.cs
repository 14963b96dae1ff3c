/*
 * Builds an in-memory table of score reward rows from a parsed config Hashtable, reachable by
 * string ID, by long key, and as a list ordered by ScoreReq for walking thresholds in ascending
 * order. BuildDB must run before any lookup. Clear drops all three collections, after which the
 * getters throw and RewardInfoList returns null.
 */
using System.Collections.Generic;
using System.Collections;

public class ConfigAlliance1v1ScoreReward {
    private Dictionary<string, AllianceWarScoreRewardInfo> datas;
    private Dictionary<long, AllianceWarScoreRewardInfo> dicByUniqueId;
    private List<AllianceWarScoreRewardInfo> rewardInfoList;

    public List<AllianceWarScoreRewardInfo> RewardInfoList {
        get {
            return rewardInfoList;
        }
    }

    public void BuildDB(object res) {
        ConfigParse parse = new ConfigParse();
        // The out parameters replace both dictionaries, so nothing from an earlier build survives
        // in them; this table uses "ID" in capitals as its key column.
        parse.Parse<AllianceWarScoreRewardInfo, string>(res as Hashtable, "ID", out datas, out dicByUniqueId);
        rewardInfoList = new List<AllianceWarScoreRewardInfo>();
        foreach (KeyValuePair<long, AllianceWarScoreRewardInfo> pair in dicByUniqueId)
        {
            rewardInfoList.Add(pair.Value);
        }
        // Ascending by ScoreReq: rows requiring 100 and 50 end up as 50 then 100. List.Sort is not
        // stable, so rows with equal ScoreReq may come in either order.
        rewardInfoList.Sort
            (
                (x,y) =>
                {
                    return x.ScoreReq.CompareTo(y.ScoreReq);
                }
            );
    }

    public AllianceWarScoreRewardInfo GetData(long id) {
        if (dicByUniqueId.ContainsKey(id)) {
            return dicByUniqueId[id];
        } else {
            return null;
        }
    }

    public AllianceWarScoreRewardInfo GetData(string id) {
        if (datas.ContainsKey(id)) {
            return datas[id];
        } else {
            return null;
        }
    }

    public void Clear() {
        if (datas != null) {
            datas.Clear();
            datas = null;
        }
        if (dicByUniqueId != null) {
            dicByUniqueId.Clear();
            dicByUniqueId = null;
        }
        if (rewardInfoList != null) {
            rewardInfoList.Clear();
            rewardInfoList = null;
        }
    }
}
