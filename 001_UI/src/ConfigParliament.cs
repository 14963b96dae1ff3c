using System.Collections.Generic;

/// <summary>
/// The parliament positions (table "parliament"), by position number.
/// </summary>
public class ConfigParliament : ConfigBase<ParliamentInfo>
{
    public ParliamentInfo Get(string id)
    {
        ParliamentInfo info = null;
        if (m_infoDicByID != null && id != null)
        {
            m_infoDicByID.TryGetValue(id, out info);
        }
        return info;
    }

    public ParliamentInfo Get(long position)
    {
        return Get(position.ToString());
    }

    /// <summary>A new list of every position, in config order.</summary>
    public List<ParliamentInfo> GetParliamentInfoList()
    {
        return new List<ParliamentInfo>(m_infoList);
    }
}
