/// <summary>
/// One row of the world flag table: a country's code and the localization key of its name.
/// </summary>
public class WorldFlagInfo : BaseInfo
{
	[Config(Name = "country_code")] public string countryCode;
	[Config(Name = "name")] public string name;
}
