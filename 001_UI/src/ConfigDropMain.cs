/*
 * Collects the rows of one drop group by scanning InfoList in order into a new list, which comes
 * back empty, not null, when no row matches.
 */
using System.Collections.Generic;

/// <summary>
/// The drop groups' entries (table "drop_main").
/// </summary>
public class ConfigDropMain : ConfigBase<DropMainData>
{
    public List<DropMainData> GetDropMainDataListByDropGroupId(long dropGroupId)
    {
        List<DropMainData> list = new List<DropMainData>();
        foreach (DropMainData data in InfoList)
        {
            if (data.DropGroupId == dropGroupId)
                list.Add(data);
        }
        return list;
    }
}
