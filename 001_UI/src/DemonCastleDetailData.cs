/*
 * Holds one fortress defender decoded from a server row and totals the troop counts in its troops
 * table.
 */
using System.Collections;
using DB;

/// <summary>
/// One defender of a demon invasion fortress (Invasion:getCastleDetail): the player's name and
/// troops.
/// </summary>
public class DemonCastleDetailData
{
    public long uid;
    public string name = string.Empty;
    public Hashtable troops;

    public long TroopCount
    {
        get
        {
            long count = 0;
            if (troops != null)
            {
                foreach (DictionaryEntry troop in troops)
                {
                    long value;
                    // Values that are null or do not parse as long are skipped, so {a: 100, b:
                    // "50", c: "x"} totals 150; a null table gives 0.
                    if (troop.Value != null && long.TryParse(troop.Value.ToString(), out value))
                        count += value;
                }
            }
            return count;
        }
    }

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "uid", ref uid);
        DatabaseTools.UpdateData(data, "name", ref name);
        // A missing or non-Hashtable "troops" value sets troops to null.
        troops = data["troops"] as Hashtable;
    }
}
