/// <summary>
/// What one parliament title row shows: the position's config.
/// </summary>
public class HeroParliamentTitleItemData
{
    public ParliamentInfo parliamentInfo;

    public HeroParliamentTitleItemData(ParliamentInfo info)
    {
        parliamentInfo = info;
    }
}
