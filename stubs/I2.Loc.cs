// Stands in for I2 Localization (I2.Loc): sources of terms by language, read from tab-separated text
// (a Key column, then one column a language), the current language, and the Localize component that gives
// a label the text of its term in the current language.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode { Replace }

	public class LanguageData
	{
		public string Name;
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

		// Header: Key, then one language name a column.
		public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode, char Separator = ',')
		{
			var rows = LocalizationReader.ReadCSV(CSVstring, Separator);
			mLanguages.Clear();
			mTerms.Clear();
			if (rows.Count == 0)
				return string.Empty;
			for (int c = 1; c < rows[0].Length; c++)
				mLanguages.Add(new LanguageData { Name = rows[0][c] });
			for (int r = 1; r < rows.Count; r++)
			{
				if (rows[r][0].Trim() == "")
					continue;
				var term = new TermData { Term = rows[r][0].Trim(), Languages = new string[mLanguages.Count] };
				for (int l = 0; l < mLanguages.Count; l++)
					term.Languages[l] = l + 1 < rows[r].Length ? rows[r][l + 1] : "";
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

		// A name matches a source's language exactly; one that no source holds (as a new save's empty
		// language) keeps the current one.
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
				if (value == currentLanguage || !Sources.Exists(s => s.GetLanguageIndex(value) >= 0))
					return;
				currentLanguage = value;
				LocalizeAll(true);
			}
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

		/// <summary>Every Localize component of the loaded scenes, shown or hidden, takes its term's text.</summary>
		public static void LocalizeAll(bool Force = false)
		{
			InitializeIfNeeded();
			foreach (var root in Host.roots.ToList())
				foreach (var localize in root.GetComponentsInChildren<Localize>(true))
					localize.OnLocalize();
		}
	}

	/// <summary>A label's term, as a scene file sets it: the label shows the term's text in the current language,
	/// set again each time it is enabled.</summary>
	public class Localize : MonoBehaviour
	{
		public string Term;

		void OnEnable() => OnLocalize();

		public void OnLocalize()
		{
			var text = LocalizationManager.GetTranslation(Term);
			if (text != null && GetComponent<TMP_Text>() is TMP_Text label)
				label.text = text;
		}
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
