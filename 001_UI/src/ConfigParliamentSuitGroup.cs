using System.Collections.Generic;

/// <summary>
/// The parliament hero squads (table "parliament_suit_group").
/// </summary>
public class ConfigParliamentSuitGroup : ConfigBase<ParliamentSuitGroupInfo>
{
    public ParliamentSuitGroupInfo Get(long internalId)
    {
        ParliamentSuitGroupInfo info = null;
        if (m_infoDicByInternalId != null)
        {
            m_infoDicByInternalId.TryGetValue(internalId, out info);
        }
        return info;
    }

    /// <summary>A new list of every squad, in config order.</summary>
    public List<ParliamentSuitGroupInfo> GetParliamentSuitGroupInfoList()
    {
        return new List<ParliamentSuitGroupInfo>(m_infoList);
    }
}
