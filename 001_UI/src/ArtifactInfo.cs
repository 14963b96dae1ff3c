/// <summary>
/// One row of the artifact table (artifact): the artifact's name and icon.
/// </summary>
public class ArtifactInfo : BaseInfo
{
    [Config(Name = "loc_name_id")]
    public string LocNameId;
    [Config(Name = "image")]
    public string Image;

    public string Name
    {
        get { return Utils.XLAT(LocNameId); }
    }

    public string ImagePath
    {
        get { return "Texture/Artifact/" + Image; }
    }
}
