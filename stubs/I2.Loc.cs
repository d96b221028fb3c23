// Stands in for I2 Localization (I2.Loc): sources of terms by language, read from tab-separated text
// (a Key column, then one column a language), and the current language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode { Replace }

	public class LanguageData
	{
		public string Name;
		public string Code;
	}

	public class TermData
	{
		public string Term;
		public string[] Languages;
	}

	public class LanguageSourceData
	{
		public List<LanguageData> mLanguages = new List<LanguageData>();
		public List<TermData> mTerms = new List<TermData>();

		// Header: Key, then languages as "Name" or "Name [code]" (Type and Desc columns are skipped).
		public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode, char Separator = ',')
		{
			var rows = LocalizationReader.ReadCSV(CSVstring, Separator);
			mLanguages.Clear();
			mTerms.Clear();
			if (rows.Count == 0)
				return string.Empty;
			var columns = new List<int>();
			for (int c = 1; c < rows[0].Length; c++)
			{
				string h = rows[0][c].Trim();
				if (h == "" || h == "Type" || h == "Desc")
					continue;
				int b = h.IndexOf('[');
				mLanguages.Add(b > 0 && h.EndsWith("]")
					? new LanguageData { Name = h.Substring(0, b).Trim(), Code = h.Substring(b + 1, h.Length - b - 2) }
					: new LanguageData { Name = h, Code = "" });
				columns.Add(c);
			}
			for (int r = 1; r < rows.Count; r++)
			{
				if (rows[r][0].Trim() == "")
					continue;
				var term = new TermData { Term = rows[r][0].Trim(), Languages = new string[columns.Count] };
				for (int l = 0; l < columns.Count; l++)
					term.Languages[l] = columns[l] < rows[r].Length ? rows[r][columns[l]] : "";
				mTerms.RemoveAll(t => t.Term == term.Term);
				mTerms.Add(term);
			}
			return string.Empty;
		}

		internal TermData GetTermData(string term) => mTerms.Find(t => t.Term == term);
		internal int GetLanguageIndex(string name) => mLanguages.FindIndex(l => l.Name == name);
	}

	public static class LocalizationManager
	{
		public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();
		static bool initialized;
		static string currentLanguage = "";

		public static void InitializeIfNeeded()
		{
			if (initialized)
				return;
			initialized = true;
			var source = new LanguageSourceData();
			Sources.Add(source);
			var asset = Resources.Load<TextAsset>("I2Languages");
			if (asset != null)
				source.Import_CSV(string.Empty, asset.text, eSpreadsheetUpdateMode.Replace, '\t');
			if (source.mLanguages.Count > 0)
				currentLanguage = source.mLanguages[0].Name;
		}

		// Setting a language that no source has keeps the current one, as I2 does; a name matches exactly,
		// by its code, or without its region ("English" for "English (United States)" and back).
		public static string CurrentLanguage
		{
			get
			{
				InitializeIfNeeded();
				return currentLanguage;
			}
			set
			{
				InitializeIfNeeded();
				string found = Supported(value, l => string.Equals(l.Name, value, StringComparison.OrdinalIgnoreCase))
					?? Supported(value, l => l.Code != "" && string.Equals(l.Code, value, StringComparison.OrdinalIgnoreCase))
					?? Supported(value, l => string.Equals(BaseName(l.Name), BaseName(value), StringComparison.OrdinalIgnoreCase));
				if (found != null)
					currentLanguage = found;
			}
		}

		static string BaseName(string name)
		{
			int p = name.IndexOf(" (", StringComparison.Ordinal);
			return p > 0 ? name.Substring(0, p) : name;
		}

		static string Supported(string value, Predicate<LanguageData> match)
		{
			if (string.IsNullOrEmpty(value))
				return null;
			foreach (var source in Sources)
			{
				var l = source.mLanguages.Find(match);
				if (l != null)
					return l.Name;
			}
			return null;
		}

		public static string GetTranslation(string Term, bool FixForRTL = true)
		{
			InitializeIfNeeded();
			foreach (var source in Sources)
			{
				var term = source.GetTermData(Term);
				if (term == null)
					continue;
				int l = source.GetLanguageIndex(currentLanguage);
				return l >= 0 ? term.Languages[l] : null;
			}
			return null;
		}

		public static string GetTermTranslation(string Term, bool FixForRTL = true) => GetTranslation(Term, FixForRTL);

		public static void LocalizeAll(bool Force = false) => InitializeIfNeeded();
	}

	public static class LocalizationReader
	{
		public static string ReadCSVfile(string Path, Encoding encoding) =>
			File.ReadAllText(Path, encoding).Replace("\r\n", "\n").Replace("\r", "\n");

		// Rows of fields; a field in double quotes may hold the separator, new lines and "" for a quote.
		internal static List<string[]> ReadCSV(string text, char separator)
		{
			var rows = new List<string[]>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false;
			text = text.Replace("\r\n", "\n");
			for (int i = 0; i <= text.Length; i++)
			{
				char c = i < text.Length ? text[i] : '\n';
				if (quoted)
				{
					if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
					else if (c == '"') quoted = false;
					else field.Append(c);
				}
				else if (c == '"' && field.Length == 0) quoted = true;
				else if (c == separator) { row.Add(field.ToString()); field.Clear(); }
				else if (c == '\n')
				{
					row.Add(field.ToString());
					field.Clear();
					if (row.Count > 1 || row[0] != "")
						rows.Add(row.ToArray());
					row.Clear();
				}
				else field.Append(c);
			}
			return rows;
		}
	}
}
