// Stand-in for NGUI's Localization: this game localizes through I2 Localization, so the language and
// the known languages here are I2's LocalizationManager's (setting one sets the other).
using I2.Loc;

static public class Localization
{
	static public string[] knownLanguages
	{
		get
		{
			string[] languages = LocalizationManager.GetAllLanguages().ToArray();
			return languages.Length > 0 ? languages : null;
		}
	}

	static public string language
	{
		get { return LocalizationManager.CurrentLanguage; }
		set { LocalizationManager.CurrentLanguage = value; }
	}
}
