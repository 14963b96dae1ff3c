/// <summary>
/// The star steps of the parliament heroes (table "parliament_hero_star"), by star count.
/// </summary>
public class ConfigParliamentHeroStar : ConfigBase<ParliamentHeroStarInfo>
{
    public ParliamentHeroStarInfo Get(string id)
    {
        ParliamentHeroStarInfo info = null;
        if (m_infoDicByID != null && id != null)
        {
            m_infoDicByID.TryGetValue(id, out info);
        }
        return info;
    }
}
