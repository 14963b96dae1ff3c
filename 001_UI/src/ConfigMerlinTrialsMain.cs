/// <summary>
/// The Merlin trials table (merlin_trials_main), by internalId; null for an unknown trial.
/// </summary>
public class ConfigMerlinTrialsMain : ConfigBase<MerlinTrialsMainInfo>
{
    public MerlinTrialsMainInfo Get(long internalId)
    {
        return GetData(internalId);
    }
}
