/// <summary>
/// A star step of the parliament heroes (table "parliament_hero_star", id = the stars a hero
/// has): the fragments the next star takes and the hero level it needs.
/// </summary>
public class ParliamentHeroStarInfo : BaseInfo
{
    [Config(Name = "next_need_fragments")]
    public int nextNeedFragments;
    [Config(Name = "next_need_level")]
    public int nextNeedLevel;
}
