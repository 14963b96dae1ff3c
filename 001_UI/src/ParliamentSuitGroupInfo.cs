/// <summary>
/// A squad of parliament heroes (table "parliament_suit_group"): its name and, per level, the
/// number of appointed squad heroes it takes, the stars each of them needs and the benefits it gives.
/// </summary>
public class ParliamentSuitGroupInfo : BaseInfo
{
    [Config(Name = "name")]
    public string name;
    [Config(Name = "suit_requirement_1")] public int suitRequirement1;
    [Config(Name = "suit_requirement_2")] public int suitRequirement2;
    [Config(Name = "suit_requirement_3")] public int suitRequirement3;
    [Config(Name = "suit_star_requirement_1")] public int suitStarRequirement1;
    [Config(Name = "suit_star_requirement_2")] public int suitStarRequirement2;
    [Config(Name = "suit_star_requirement_3")] public int suitStarRequirement3;
    [Config(Name = "suit_benefit_1", CustomParse = true, CustomType = typeof(Benefits))] public Benefits suitBenefit1;
    [Config(Name = "suit_benefit_2", CustomParse = true, CustomType = typeof(Benefits))] public Benefits suitBenefit2;
    [Config(Name = "suit_benefit_3", CustomParse = true, CustomType = typeof(Benefits))] public Benefits suitBenefit3;

    public string Name { get { return Utils.XLAT(name); } }

    public int[] AllSuitRequirement { get { return new int[] { suitRequirement1, suitRequirement2, suitRequirement3 }; } }
    public int[] AllSuitStarRequirement { get { return new int[] { suitStarRequirement1, suitStarRequirement2, suitStarRequirement3 }; } }
    public Benefits[] AllSuitBenefit
    {
        get { return new Benefits[] { suitBenefit1 ?? new Benefits(), suitBenefit2 ?? new Benefits(), suitBenefit3 ?? new Benefits() }; }
    }
}
