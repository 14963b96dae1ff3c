/*
 * Holds a battle report's content and works out the figures the report shows from it. The side
 * checks compare the attacker's uid and the winner string with the current player's uid in text
 * form. The troop totals go through every TroopDetail's soldier list with one shared helper, and
 * each total picks a different count from each soldier entry. The Summarize methods fill
 * collections the caller passes in. The dictionary versions clear their target first and key each
 * entry by player name, falling back to uid.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The content of a battle report (the mail's "data"): the two sides (leaders and each player's
/// troops), the winner's uid, the place, the resources taken, dragon gains and the flags of the
/// battle's kind; with the sums the report shows.
/// </summary>
public class WarReportContent
{
    public class DragonAttr
    {
        public long dragon_exp;
        public long dark;
        public long light;
    }

    public TroopLeader attacker;
    public TroopLeader defender;
    public List<TroopDetail> attacker_troop_detail = new List<TroopDetail>();
    public List<TroopDetail> defender_troop_detail = new List<TroopDetail>();
    public string winner;
    public long k;
    public long x;
    public long y;
    public Dictionary<string, long> resource;
    public DragonAttr dragon_attr;
    public bool disastrous;
    public bool super_rally;
    public bool super_defend;
    public Dictionary<string, long> wonder_user_scores;
    public long artifact;
    public List<Hashtable> legend;

    /// <summary>
    /// Sets the fixed order of the resource icons; any other keys in resource are ignored.
    /// </summary>
    private static readonly string[] RESOURCES = { "food", "wood", "ore", "silver" };

    public bool IsAttacker()
    {
        // This is a text comparison, so attacker.uid must be stored in the same string form that
        // PlayerData's uid produces.
        return attacker != null && attacker.uid == PlayerData.inst.uid.ToString();
    }

    public bool IsWinner()
    {
        // A null winner never matches, so the player then counts as not having won.
        return winner == PlayerData.inst.uid.ToString();
    }

    /// <summary>
    /// One icon per resource the battle moved: gained by the attacker, lost by the defender.
    /// </summary>
    public void SummarizeResourceReward(ref List<IconData> data)
    {
        if (resource == null)
            return;
        // Every icon gets the same sign, and anyone not on the attacking side sees "-".
        string sign = IsAttacker() ? "+" : "-";
        foreach (var name in RESOURCES)
        {
            long amount;
            // A missing key, or an amount of zero or less, adds no icon.
            if (resource.TryGetValue(name, out amount) && amount > 0)
            {
                data.Add(new IconData("Texture/BuildingConstruction/" + name + "_icon", new string[] { Utils.XLAT("id_" + name), sign + Utils.FormatShortThousandsLong(amount) }));
            }
        }
    }

    /// <summary>
    /// Returns 0 for a null list and skips details with no troops. value chooses which count is
    /// taken from each soldier entry.
    /// </summary>
    private static long SumTroops(List<TroopDetail> list, System.Func<SoldierInfo.Data, long> value)
    {
        long sum = 0;
        if (list == null)
            return sum;
        foreach (var detail in list)
        {
            if (detail.troops == null)
                continue;
            foreach (var troop in detail.troops)
                sum += value(troop);
        }
        return sum;
    }

    public long CalculateAllPowerLost(List<TroopDetail> list)
    {
        long sum = 0;
        // power_lost is summed per detail rather than per soldier, so this total does not use
        // SumTroops.
        if (list != null)
            list.ForEach(x => sum += x.power_lost);
        return sum;
    }

    public long CalculateAllTroopKill(List<TroopDetail> list)
    {
        return SumTroops(list, x => x.kill);
    }

    /// <summary>The troops put out of the fight: dead and wounded.</summary>
    public long CalculateAllTroopNotGood(List<TroopDetail> list)
    {
        // For example, 30 dead and 20 wounded in one entry add 50.
        return SumTroops(list, x => x.dead + x.wounded);
    }

    public long CalculateAllTroopLost(List<TroopDetail> list)
    {
        return SumTroops(list, x => x.dead);
    }

    public long CalculateAllTroopWound(List<TroopDetail> list)
    {
        return SumTroops(list, x => x.wounded);
    }

    public long CalculateAllTroopSurvive(List<TroopDetail> list)
    {
        return SumTroops(list, x => x.survived);
    }

    /// <summary>
    /// Per player name, the troops by troop type.
    /// </summary>
    public void SummarizeAllTroopDetail(List<TroopDetail> list, ref Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> all)
    {
        // Clearing first keeps a reused dictionary from holding players from an earlier report.
        all.Clear();
        if (list == null)
            return;
        foreach (var detail in list)
        {
            var byType = new Dictionary<string, List<SoldierInfo.Data>>();
            if (detail.troops != null)
            {
                foreach (var troop in detail.troops)
                {
                    // Soldiers with a null type are grouped under the empty-string key.
                    string type = troop.type ?? string.Empty;
                    if (!byType.ContainsKey(type))
                        byType.Add(type, new List<SoldierInfo.Data>());
                    byType[type].Add(troop);
                }
            }
            // When two details share a key, the later one overwrites the earlier one.
            all[detail.name ?? detail.uid] = byType;
        }
    }

    public void SummarizeAllDragonDetail(List<TroopDetail> list, ref Dictionary<string, Hashtable> all)
    {
        all.Clear();
        if (list == null)
            return;
        foreach (var detail in list)
        {
            // Players without dragon data get no entry.
            if (detail.dragon != null)
                all[detail.name ?? detail.uid] = detail.dragon;
        }
    }

    public void SummarizeAllLegendDetail(List<TroopDetail> list, ref Dictionary<string, List<Hashtable>> all)
    {
        all.Clear();
        if (list == null)
            return;
        foreach (var detail in list)
        {
            // Missing or empty legend lists are left out.
            if (detail.legends != null && detail.legends.Count > 0)
                all[detail.name ?? detail.uid] = detail.legends;
        }
    }
}
