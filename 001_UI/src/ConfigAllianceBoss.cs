/// <summary>
/// The alliance boss table (alliance_boss), by internalId; null for an unknown boss.
/// </summary>
public class ConfigAllianceBoss : ConfigBase<AllianceBossInfo>
{
    public AllianceBossInfo Get(long internalId)
    {
        return GetData(internalId);
    }
}
