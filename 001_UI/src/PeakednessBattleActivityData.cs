/*
 * Decodes the peak battle's list of rounds from a server hashtable, after ActivityBaseData decodes
 * its own part. It can also find the round whose window holds a given time.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The server's data of the peak battle, the alliance war's anniversary form, fought in named
/// rounds.
/// </summary>
public class PeakednessBattleActivityData : ActivityBaseData
{
    private List<PeakednessBattleRoundData> rounds = new List<PeakednessBattleRoundData>();

    public List<PeakednessBattleRoundData> Rounds { get { return rounds; } }

    public bool IsOpend
    {
        // True only when the base data is not empty and has started.
        get { return !IsEmpty() && IsStart(); }
    }

    /// <summary>The round whose window holds the time, or null.</summary>
    public PeakednessBattleRoundData GetRoundDataByTime(long time)
    {
        // Windows are half-open, so a time equal to EndTime belongs to the next round: with rounds
        // [100,200) and [200,300), time 200 finds the second. If windows overlap, the first match
        // in list order wins.
        return rounds.Find(x => time >= x.StartTime && time < x.EndTime);
    }

    public override void Decode(Hashtable source)
    {
        base.Decode(source);
        if (source == null)
            return;
        ArrayList list = source["rounds"] as ArrayList;
        // The old rounds are cleared and replaced only when a "rounds" list is present. A missing
        // or non-list value keeps the rounds already held.
        if (list != null)
        {
            rounds.Clear();
            foreach (object item in list)
            {
                Hashtable round = item as Hashtable;
                // Entries that are not hashtables are skipped, so Rounds can be shorter than the
                // server list.
                if (round == null)
                    continue;
                PeakednessBattleRoundData data = new PeakednessBattleRoundData();
                data.RoundName = Utils.XLAT(round["name"] != null ? round["name"].ToString() : string.Empty);
                data.StartTime = Utils.TryParseLong(round, "start_time");
                data.EndTime = Utils.TryParseLong(round, "end_time");
                rounds.Add(data);
            }
        }
    }

    public override void Clear()
    {
        base.Clear();
        rounds.Clear();
    }
}
