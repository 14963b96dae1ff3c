/*
 * Per-side tactic data: skill IDs as string keys mapped to levels, with one dictionary per troop
 * type. Each total sums its dictionary's values on every read, and total_level adds the three
 * totals.
 */
using System.Collections.Generic;


public class TacticsDetail
{
    /// <summary>
    /// The dictionaries start empty rather than null, so the totals give 0 for a side without
    /// skills.
    /// </summary>
    public Dictionary<string, long> infantry = new Dictionary<string, long>();
    public Dictionary<string, long> cavalry = new Dictionary<string, long>();
    public Dictionary<string, long> ranged = new Dictionary<string, long>();

    public long total_level
    {
        get
        {
            return infantryTotal + cavalryTotal + rangedTotal;
        }
    }

    public long infantryTotal
    {
        get
        {
            long total = 0;
            foreach (var item in infantry)
            {
                total += item.Value;
            }

            return total;
        }
    }

    public long cavalryTotal
    {
        get
        {
            long total = 0;
            foreach (var item in cavalry)
            {
                total += item.Value;
            }
            return total;
        }
    }

    public long rangedTotal
    {
        get
        {
            long total = 0;
            foreach (var item in ranged)
            {
                total += item.Value;
            }
            return total;
        }
    }

    public List<string> GetLevelSummary()
    {
        // The summary order is infantry, cavalry, ranged.
        return new List<string>() { infantryTotal.ToString(), cavalryTotal.ToString(), rangedTotal.ToString() };
    }
}
