/*
 * Loads 1v1 alliance reward rows keyed by id and answers lookups by id, by internal id or by rank.
 * GetDatas builds a new list sorted by rank_min. Clear both empties and nulls the dictionaries, so
 * BuildDB must run again before any lookup.
 */
using System;
using System.Collections.Generic;

public class ConfigAlliance1v1Rewards{
    Dictionary<string, Alliance1v1RewardsInfo> m_DataByID;
    Dictionary<long, Alliance1v1RewardsInfo> m_DataByInternalID;

    public void BuildDB(object result){
        ConfigParse parse = new ConfigParse();
        parse.Parse<Alliance1v1RewardsInfo, string>(result as System.Collections.Hashtable, "id", out m_DataByID, out m_DataByInternalID);
    }

    public Alliance1v1RewardsInfo Get(string id) {
        Alliance1v1RewardsInfo info;
        m_DataByID.TryGetValue(id, out info);

        return info;
    }

    public Alliance1v1RewardsInfo Get(long internalId){
        Alliance1v1RewardsInfo info;
        m_DataByInternalID.TryGetValue(internalId, out info);

        return info;
    }

    /// <summary>
    /// Scans rows in dictionary enumeration order and returns the first one whose inclusive range
    /// holds rank. For example, rank 10 matches a row with rank_min 4 and rank_max 10. Returns null
    /// when no range fits.
    /// </summary>
    public Alliance1v1RewardsInfo GetWithRank(int rank) {
        Alliance1v1RewardsInfo info = null;
        var itor = m_DataByID.GetEnumerator();
        while (itor.MoveNext()) {
            int min = itor.Current.Value.rank_min;
            int max = itor.Current.Value.rank_max;

            if (rank >= min && rank <= max) {
                info = itor.Current.Value;
                break;
            }
        }

        return info;
    }

    public List<Alliance1v1RewardsInfo> GetDatas() {
        List<Alliance1v1RewardsInfo> list = new List<Alliance1v1RewardsInfo>();
        var itor = m_DataByID.GetEnumerator();

        while (itor.MoveNext()) {
            list.Add(itor.Current.Value);
        }

        list.Sort(Compare);

        return list;
    }

    /// <summary>
    /// Orders rows by rank_min in ascending order, so 11, 1 and 4 become 1, 4, 11.
    /// </summary>
    private int Compare(Alliance1v1RewardsInfo dataL, Alliance1v1RewardsInfo dataR) {
        return Math.Sign(dataL.rank_min - dataR.rank_min);
    }
        
    public void Clear(){
        if (null != m_DataByID){
            m_DataByID.Clear();
            m_DataByID = null;
        }

        if (null != m_DataByInternalID){
            m_DataByInternalID.Clear();
            m_DataByInternalID = null;
        }
    }

}
