/// <summary>The sprites of things by id (lookup); an unknown id gives an empty name.</summary>
public class ConfigLookup : ConfigBase<LookupInfo>
{
	public string GetImage(string id)
	{
		LookupInfo info = id == null ? null : GetData(id);
		return info == null ? string.Empty : info.image;
	}
}
