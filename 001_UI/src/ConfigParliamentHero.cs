/*
 * Looks up parliament heroes by internalId or string ID, giving null when the dictionary is absent
 * or the key is missing, and filters every hero by squad.
 */
using System.Collections.Generic;

/// <summary>
/// The parliament heroes (table "parliament_hero").
/// </summary>
public class ConfigParliamentHero : ConfigBase<ParliamentHeroInfo>
{
    public ParliamentHeroInfo Get(long internalId)
    {
        ParliamentHeroInfo info = null;
        if (m_infoDicByInternalId != null)
        {
            m_infoDicByInternalId.TryGetValue(internalId, out info);
        }
        return info;
    }

    public ParliamentHeroInfo Get(string id)
    {
        ParliamentHeroInfo info = null;
        if (m_infoDicByID != null && id != null)
        {
            m_infoDicByID.TryGetValue(id, out info);
        }
        return info;
    }

    /// <summary>
    /// Scans the heroes in config order and returns a new list, empty when no hero has that squad.
    /// </summary>
    public List<ParliamentHeroInfo> GetParliamentHerosBySuit(long suitGroup)
    {
        return m_infoList.FindAll(x => x.heroSuitGroup == suitGroup);
    }
}
