// Replacement for I2 Localization: LocalizationManager, the game's language and its translations.
using System;
using System.Globalization;
using UnityEngine;

namespace I2.Loc
{
	/// <summary>
	/// Terms come from the language source the game ships, the Resources prefab "I2Languages",
	/// loaded on first use. The language starts as English; setting a language the source does not
	/// list leaves it unchanged. A term the source lacks translates to null.
	/// </summary>
	public static class LocalizationManager
	{
		static LanguageSource mSource;
		static string mCurrentLanguage = "English";
		static string mLanguageCode = "en";

		public static bool IsRight2Left;

		public static CultureInfo CurrentCulture { get; private set; } = CultureInfo.CreateSpecificCulture("en");

		public static string CurrentLanguage
		{
			get { return mCurrentLanguage; }
			set
			{
				LanguageSource source = Source;
				int index = source != null ? source.GetLanguageIndex(value) : -1;
				if (index < 0)
				{
					return;
				}
				LanguageData language = source.mLanguages[index];
				mCurrentLanguage = language.Name;
				mLanguageCode = language.Code;
				IsRight2Left = IsRTL(language.Code);
				CurrentCulture = CultureInfo.CreateSpecificCulture(language.Code);
			}
		}

		public static string CurrentLanguageCode
		{
			get { return mLanguageCode; }
		}

		static LanguageSource Source
		{
			get
			{
				if (mSource == null)
				{
					GameObject prefab = Resources.Load<GameObject>("I2Languages");
					mSource = prefab != null ? prefab.GetComponent<LanguageSource>() : null;
				}
				return mSource;
			}
		}

		public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
			bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
		{
			string translation;
			TryGetTranslation(Term, out translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
			return translation;
		}

		public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
			bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
		{
			return GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
		}

		/// <summary>
		/// No term text carries parameters, so applyParameters and localParametersRoot change nothing.
		/// </summary>
		public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0,
			bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
		{
			Translation = null;
			LanguageSource source = Source;
			TermData data = source != null ? source.GetTermData(Term) : null;
			if (data == null)
			{
				return false;
			}
			Translation = data.GetTranslation(source.GetLanguageIndex(overrideLanguage ?? mCurrentLanguage));
			if (FixForRTL)
			{
				Translation = FixRTL_IfNeeded(Translation, maxLineLengthForRTL, ignoreRTLnumbers);
			}
			return !string.IsNullOrEmpty(Translation);
		}

		/// <summary>
		/// Labels here are laid out left to right, so right-to-left text is given in reverse
		/// character order; other text is returned as it is.
		/// </summary>
		public static string FixRTL_IfNeeded(string text, int maxCharacters = 0, bool ignoreNumber = false)
		{
			if (!IsRight2Left || string.IsNullOrEmpty(text))
			{
				return text;
			}
			char[] characters = text.ToCharArray();
			Array.Reverse(characters);
			return new string(characters);
		}

		static bool IsRTL(string code)
		{
			string language = code.Split('-')[0];
			return language == "ar" || language == "he" || language == "fa" || language == "ur";
		}
	}
}
