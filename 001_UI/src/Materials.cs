/*
 * Reads a config table of item ids and amounts into a list sorted by id. Each Parse replaces the
 * whole list; input that is not a Hashtable leaves it empty. GetMaterials hands out a new list
 * holding the same elements.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A config column of materials: item internalId -> amount.
/// </summary>
public class Materials
{
    public class MaterialElement
    {
        public long internalID;
        public long amount;

        public MaterialElement(long internalID, long amount)
        {
            this.internalID = internalID;
            this.amount = amount;
        }
    }

    private List<MaterialElement> _materials = new List<MaterialElement>();

    public void Parse(object data)
    {
        _materials.Clear();
        Hashtable table = data as Hashtable;
        if (table == null)
            return;
        foreach (DictionaryEntry entry in table)
        {
            long internalID = 0;
            long amount = 0;
            // Keys that are not whole numbers are skipped, so a bad key drops only its own entry.
            if (!long.TryParse(entry.Key.ToString(), out internalID))
                continue;
            DB.DatabaseTools.UpdateData(entry.Value, ref amount);
            _materials.Add(new MaterialElement(internalID, amount));
        }
        // Hashtable order is not fixed, so entries are sorted, e.g. keys "20" and "5" come out as
        // 5 then 20.
        _materials.Sort((a, b) => a.internalID.CompareTo(b.internalID));
    }

    /// <summary>The materials in ascending item internalId order.</summary>
    public List<MaterialElement> GetMaterials()
    {
        return new List<MaterialElement>(_materials);
    }
}
