/// <summary>
/// The lord title table (lord_title_main), by internalId; null for an unknown title.
/// </summary>
public class ConfigLordTitleMain : ConfigBase<LordTitleMainInfo>
{
    public LordTitleMainInfo Get(long internalId)
    {
        return GetData(internalId);
    }
}
