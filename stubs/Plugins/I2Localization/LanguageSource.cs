// Stand-in for I2 Localization's LanguageSource: a table of terms with one text per language,
// read from CSV text (first row: "Key", then one column per language).
using System.Collections.Generic;
using System.Text;

namespace I2.Loc
{
	public class LanguageSource
	{
		public List<string> languages = new List<string>();
		public Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

		/// <summary>
		/// The term's text in the language, or null when the source lacks either or the text is empty.
		/// </summary>
		public string GetTranslation (string term, string language)
		{
			int index = languages.IndexOf(language);
			string[] texts;
			if (index < 0 || term == null || !terms.TryGetValue(term, out texts) || index >= texts.Length) return null;
			return string.IsNullOrEmpty(texts[index]) ? null : texts[index];
		}

		static public LanguageSource FromCsv (string text)
		{
			LanguageSource source = new LanguageSource();
			List<List<string>> rows = ReadCsv(text);
			if (rows.Count == 0) return source;
			for (int i = 1; i < rows[0].Count; ++i) source.languages.Add(rows[0][i].Trim());
			for (int r = 1; r < rows.Count; ++r)
			{
				List<string> row = rows[r];
				if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
				string[] texts = new string[source.languages.Count];
				for (int i = 0; i < texts.Length && i + 1 < row.Count; ++i) texts[i] = row[i + 1];
				source.terms[row[0]] = texts;
			}
			return source;
		}

		/// <summary>
		/// Rows of comma-separated fields; a field in double quotes may hold commas, line breaks and "" for a quote.
		/// </summary>
		static List<List<string>> ReadCsv (string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; ++i)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
					else if (c == '"') quoted = false;
					else field.Append(c);
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
					row.Add(field.ToString());
					field.Length = 0;
					rows.Add(row);
					row = new List<string>();
				}
				else field.Append(c);
			}
			if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
			return rows;
		}
	}
}
