/// <summary>
/// Hero card items and the heroes they give.
/// </summary>
public class ConfigParliamentHeroCard : ConfigBase<ParliamentHeroCardInfo>
{
    /// <summary>
    /// Null when the item is no hero card.
    /// </summary>
    public ParliamentHeroCardInfo GetParliamentHeroCardInfoByItemId(long itemId)
    {
        return m_infoList.Find(x => x.itemId == itemId);
    }
}
