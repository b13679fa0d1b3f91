using UnityEngine;
using System;

namespace I2.Loc
{
	/// <summary>
	/// Members take ordinal values, from Zero = 0 up to Plural = 5.
	/// </summary>
	public enum	ePluralType
	{
		Zero,  // for languages that doesn't support any plural forms
		One,   // for languages that only use singular
		Two,   // for languages with singular, dual, and plural forms
		Few,   // for languages with singular, paucal, and plural forms
		Many,  // for languages with singular, greater numbers than Few, and plural forms
		Plural, // for languages like Chinese that only uses one term for plurals
	}

    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }

    public interface IResourceManager_Bundles
    {
        UnityEngine.Object LoadFromBundle(string path, Type assetType);
    }

    /// <summary>
    /// Backed by a byte, and neither value is 0, so a default-initialised flag matches no named
    /// member.
    /// </summary>
    public enum TranslationFlag : byte
    {
        Normal = 1,
        AutoTranslated = 2
    }

    /// <summary>
    /// None is 0, so a default-initialised value is None.
    /// </summary>
    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    }
}
