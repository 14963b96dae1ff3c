using I2.Loc;

/// <summary>
/// The world flag table: the countries a player can pick, by country code.
/// </summary>
public class ConfigWorldFlag : ConfigBase<WorldFlagInfo>
{
	public string GetCountryNameByCountryCode(string countryCode)
	{
		foreach (WorldFlagInfo info in m_infoList)
		{
			if (info.countryCode == countryCode)
				return ScriptLocalization.Get(info.name, true);
		}
		return string.Empty;
	}
}
