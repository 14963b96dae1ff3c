/// <summary>
/// The artifact table (artifact), by internalId; null for an unknown artifact.
/// </summary>
public class ConfigArtifact : ConfigBase<ArtifactInfo>
{
    public ArtifactInfo Get(long internalId)
    {
        return GetData(internalId);
    }
}
