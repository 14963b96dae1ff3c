/// <summary>
/// A kingdom buff (table kingdom_buff): the property it raises, by how much (a fraction) and for
/// how many hours.
/// </summary>
public class KingdomBuffInfo : BaseInfo
{
    [Config(Name = "benefit_id")]
    public long benefitId;

    [Config(Name = "benefit_value")]
    public double benefitValue;

    [Config(Name = "effect_time")]
    public long effectTime;

    [Config(Name = "image")]
    public string image;

    public string ImagePath
    {
        get { return "Texture/KingdomBuff/" + image; }
    }
}

public class ConfigKingdomBuff : ConfigBase<KingdomBuffInfo>
{
    public KingdomBuffInfo Get(long internalId)
    {
        return GetData(internalId);
    }
}
