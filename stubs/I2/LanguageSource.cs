// Replacement for I2 Localization: LanguageSource, LanguageData and TermData, a language table carried by a Resources prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	[Serializable]
	public class LanguageData
	{
		public string Name;
		public string Code;
	}

	[Serializable]
	public class TermData
	{
		public string Term;

		/// <summary>
		/// The term's text in each language, in the order of the source's languages.
		/// </summary>
		public string[] Languages = new string[0];

		/// <summary>
		/// A language with no text of its own (a missing or empty entry) shows the first language's
		/// text, so a source may carry only the first column.
		/// </summary>
		public string GetTranslation(int idx, string specialization = null, bool editMode = false)
		{
			string text = idx >= 0 && idx < Languages.Length ? Languages[idx] : null;
			if (string.IsNullOrEmpty(text) && Languages.Length > 0)
			{
				text = Languages[0];
			}
			return text;
		}
	}

	/// <summary>
	/// Languages and terms, filled in by the prefab it sits on ("I2Languages", "CountryNames").
	/// A term's category is the part before its last '/'.
	/// </summary>
	public class LanguageSource : MonoBehaviour
	{
		public List<LanguageData> mLanguages = new List<LanguageData>();
		public List<TermData> mTerms = new List<TermData>();

		[NonSerialized] Dictionary<string, TermData> mDictionary;

		public List<string> GetTermsList(string Category = null)
		{
			List<string> terms = new List<string>();
			foreach (TermData term in mTerms)
			{
				if (Category == null || GetCategory(term.Term) == Category)
				{
					terms.Add(term.Term);
				}
			}
			return terms;
		}

		/// <summary>
		/// Index of the language by name. With AllowDiscartingRegion, "English (Canada)" also finds
		/// "English" when there is no exact match. No language here is disabled, so SkipDisabled
		/// changes nothing.
		/// </summary>
		public int GetLanguageIndex(string language, bool AllowDiscartingRegion = true, bool SkipDisabled = true)
		{
			for (int i = 0; i < mLanguages.Count; i++)
			{
				if (mLanguages[i].Name == language)
				{
					return i;
				}
			}
			if (AllowDiscartingRegion && language != null)
			{
				for (int i = 0; i < mLanguages.Count; i++)
				{
					if (WithoutRegion(mLanguages[i].Name) == WithoutRegion(language))
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// With allowCategoryMistmatch, a term not found by its full name is looked up by the part
		/// after its category.
		/// </summary>
		public TermData GetTermData(string term, bool allowCategoryMistmatch = false)
		{
			if (string.IsNullOrEmpty(term))
			{
				return null;
			}
			if (mDictionary == null)
			{
				mDictionary = new Dictionary<string, TermData>();
				foreach (TermData data in mTerms)
				{
					mDictionary[data.Term] = data;
				}
			}
			TermData found;
			if (mDictionary.TryGetValue(term, out found))
			{
				return found;
			}
			if (allowCategoryMistmatch)
			{
				string key = GetKey(term);
				foreach (TermData data in mTerms)
				{
					if (GetKey(data.Term) == key)
					{
						return data;
					}
				}
			}
			return null;
		}

		static string GetCategory(string term)
		{
			int slash = term.LastIndexOf('/');
			return slash < 0 ? string.Empty : term.Substring(0, slash);
		}

		static string GetKey(string term)
		{
			return term.Substring(term.LastIndexOf('/') + 1);
		}

		static string WithoutRegion(string language)
		{
			int bracket = language.IndexOf(" (");
			return bracket < 0 ? language : language.Substring(0, bracket);
		}
	}
}
