/*
 * Reads a Hashtable into a power value and a map of troop ids to counts. Each entry is optional,
 * and a missing key leaves the existing field untouched.
 */
using DB;
using System.Collections;
using System.Collections.Generic;

public class TroopCapacity
{
    public const string PARAM_TROOP = "troop";
    public const string PARAM_POWER = "power";

    public long Power;
    public Dictionary<long, long> TroopDic = new Dictionary<long, long>();

    public void Decode(Hashtable ht)
    {
        if (ht == null)
        {
            return;
        }

        if (ht.ContainsKey(PARAM_TROOP))
        {
            Hashtable tht = ht[PARAM_TROOP] as Hashtable;
            // The map is cleared only when a troop entry is present. Keys and values are converted
            // through their string form, and two keys converting to the same id make Add throw.
            TroopDic.Clear();
            foreach (object k in tht.Keys)
            {
                long key = 0;
                DatabaseTools.UpdateData(k.ToString(), ref key);
                long value = 0;
                DatabaseTools.UpdateData(tht[k].ToString(), ref value);
                TroopDic.Add(key, value);
            }
        }
        if (ht.ContainsKey(PARAM_POWER))
        {
            DatabaseTools.UpdateData(ht, PARAM_POWER, ref Power);
        }
    }
}
