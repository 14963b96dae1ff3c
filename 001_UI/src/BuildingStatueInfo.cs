/// <summary>
/// A statue of a city building (table "building_statue"): the glory levels of its building that
/// open each of its benefits.
/// </summary>
public class BuildingStatueInfo : BaseInfo
{
    [Config(Name = "benefit_req_level_1")]
    public long benefitReqLevel_1;
    [Config(Name = "benefit_req_level_2")]
    public long benefitReqLevel_2;
    [Config(Name = "benefit_req_level_3")]
    public long benefitReqLevel_3;

    /// <summary>The glory level that opens the benefit (0 the first; any other index the third).</summary>
    public long GetBenefitReqLevel(int index)
    {
        return index == 0 ? benefitReqLevel_1 : index == 1 ? benefitReqLevel_2 : benefitReqLevel_3;
    }
}
