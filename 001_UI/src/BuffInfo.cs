/// <summary>
/// A timed buff (table "buff"): its name, description term and the benefit it gives.
/// </summary>
public class BuffInfo : BaseInfo
{
    [Config(Name = "loc_id")]
    public string locId;
    [Config(Name = "description")]
    public string des;
    [Config(Name = "benefit_id_1")]
    public long benefitId1;
    [Config(Name = "benefit_value_1")]
    public double benefitValue1;

    public string LocName
    {
        get { return Utils.XLAT(locId); }
    }
}
