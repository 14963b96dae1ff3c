/// <summary>
/// The timed buffs (table "buff").
/// </summary>
public class ConfigBuff : ConfigBase<BuffInfo>
{
    public BuffInfo Get(long internalId)
    {
        return GetData(internalId);
    }
}
