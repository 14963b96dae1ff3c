/// <summary>
/// The gold recruit: the kind of recruit a lucky draw came from.
/// </summary>
public class HeroRecruitDataGold
{
    public string RecruitType
    {
        get { return "gold"; }
    }
}
