using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One side's leader in a battle report: who (uid, names, portrait, place), the dragon and
/// legends, the boosts (property id -> value), the tactics, and for a monster its hit points and
/// score.
/// </summary>
public class TroopLeader
{
    public string uid;
    public string name;
    public string fullname;
    public string acronym;
    public string portrait;
    public string icon;
    public int lord_title;
    public long world_id;
    public long k;
    public long x;
    public long y;
    public Hashtable dragon;
    public List<Hashtable> legends;
    public long dragon_skill_aoe_killed;
    public long incr_peace_shield_cd_time;
    public Dictionary<string, double> boost;
    public TacticsDetail tactics_detail;
    public long hurt;
    public long hp_max;
    public long hp_per;
    public long score;

    /// <summary>
    /// Keeps the report's legends whose "uid" is this leader's.
    /// </summary>
    public void SetLegend(List<Hashtable> legend)
    {
        legends = new List<Hashtable>();
        if (legend == null)
            return;
        foreach (var item in legend)
        {
            if (item["uid"] != null && item["uid"].ToString() == uid)
                legends.Add(item);
        }
    }

    /// <summary>
    /// One row per boost: the property's name and priority and the value.
    /// </summary>
    public void SummarizeBoostDetail(ref List<BoostInfo.Data> detail)
    {
        if (boost == null)
            return;
        foreach (var pair in boost)
        {
            PropertyDefinition property = ConfigManager.inst.DB_Properties[pair.Key];
            var data = new BoostInfo.Data();
            data.id = pair.Key;
            data.name = property != null ? property.Name : pair.Key;
            data.pri = property != null ? property.Priority : 0;
            data.enhance = pair.Value;
            detail.Add(data);
        }
        detail.Sort((a, b) => a.pri.CompareTo(b.pri));
    }
}
