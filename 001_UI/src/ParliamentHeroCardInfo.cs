/// <summary>
/// A hero card item: the item that gives the hero, and the hero it gives.
/// </summary>
public class ParliamentHeroCardInfo : BaseInfo
{
    [Config(Name = "item_id")]
    public long itemId;

    [Config(Name = "hero_id")]
    public long heroId;
}
