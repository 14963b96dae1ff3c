// Stand-in for I2 Localization's ScriptLocalization (with the game's parameter helpers): a term's
// text in the current language, else the term itself; GetWithPara fills {name} placeholders,
// GetWithMultyContents fills {0}, {1}... in order.
using System.Collections.Generic;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		/// <summary>
		/// FixForRTL asks for right-to-left text to be reordered for display; texts here are kept as written.
		/// </summary>
		static public string Get (string Term, bool FixForRTL = false)
		{
			string text = LocalizationManager.GetTermTranslation(Term);
			return text ?? Term;
		}

		static public string GetWithPara (string Term, Dictionary<string, string> para, bool FixForRTL = false)
		{
			string text = Get(Term, FixForRTL);
			if (para == null || text == null) return text;
			foreach (KeyValuePair<string, string> kv in para)
				text = text.Replace("{" + kv.Key + "}", kv.Value);
			return text;
		}

		static public string GetWithMultyContents (string Term, bool FixForRTL, params string[] contents)
		{
			string text = Get(Term, FixForRTL);
			if (contents == null || text == null) return text;
			for (int i = 0; i < contents.Length; ++i)
				text = text.Replace("{" + i + "}", contents[i]);
			return text;
		}
	}
}
