// Stand-in for I2 Localization's LocalizationManager: the loaded language sources and the current
// language; a term's text comes from the newest source that has it.
using System.Collections.Generic;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static public List<LanguageSource> Sources = new List<LanguageSource>();

		static string mCurrentLanguage = "";

		static public string CurrentLanguage
		{
			get { return mCurrentLanguage; }
			set { if (value != null) mCurrentLanguage = value; }
		}

		static public void AddSource (LanguageSource source)
		{
			if (source != null && !Sources.Contains(source)) Sources.Add(source);
		}

		/// <summary>
		/// Every language that a loaded source holds, in the order first seen.
		/// </summary>
		static public List<string> GetAllLanguages ()
		{
			List<string> languages = new List<string>();
			foreach (LanguageSource source in Sources)
				foreach (string lang in source.languages)
					if (!languages.Contains(lang)) languages.Add(lang);
			return languages;
		}

		/// <summary>
		/// The term's text in the current language, or null when no source has it.
		/// </summary>
		static public string GetTermTranslation (string term)
		{
			for (int i = Sources.Count - 1; i >= 0; --i)
			{
				string text = Sources[i].GetTranslation(term, mCurrentLanguage);
				if (text != null) return text;
			}
			return null;
		}
	}
}
