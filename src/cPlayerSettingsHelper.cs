using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using I2.Loc;
/// <summary>
/// Works out the script of the localized default player name, then decides from it whether names
/// can be entered and checks them against that script and the glyphs of the name entry font. Start
/// must run before CanDisplayPlayerName or IsCharacterInFont, since the glyph runs are null until
/// then.
/// </summary>
public class cPlayerSettingsHelper
{
  public enum eScript
  {
    LATIN,
    KANA,
    HANGUL,
    CYRILLIC,
    ARABIC,
    OTHER
  }

  /// <summary>
  /// Each pattern matches any character outside its script's ranges, whitespace excepted, so "no
  /// match" means the whole string fits the script. The Latin range runs from U+0000 to U+024F, so
  /// ASCII digits and punctuation count as Latin.
  /// </summary>
  const string patternNotLatin = @"[^\s\u0000-\u024F]";
  const string patternNotKana = @"[^\s\u3040-\u30FF]";
  const string patternNotHangul = @"[^\s\uAC00-\uD7A3]";
  const string patternNotCyrillic = @"[^\s\u0400-\u052F]";
  const string patternNotArabic = @"[^\s\u0600-\u06FF\u0750-\u077F\u08A0-\u08FF\uFB50-\uFDFF\uFE70-\uFEFF]";

  eScript m_PlayerNameScript;
  int[] m_PlayerNameGlyphRuns;
  bool m_NameEntrySupported;

  Dictionary<string, string> m_LoadedCountryNames = null;

  // -------------------------------------------------------------------------

  public cPlayerSettingsHelper() {

  }

  // -------------------------------------------------------------------------

  // Check if the player's name can actually be edited, or is just a default value
  public bool PlayerNameCanBeEdited {
    get { return VALVATOR.didUserPassAgeGate() && m_NameEntrySupported; }
  }

  public bool PlayerNamesAreLatinBased {
    get { return m_PlayerNameScript == eScript.LATIN; }
  }

  public bool CanDisplayPresetPlayerNames {
    // LATIN is the only supported script for preset names at this time
    get { return m_PlayerNameScript == eScript.LATIN; }
  }

  public bool ChangeNameAvailable {
    // Name changes open only once the NAME_ENTRY tutorial step is complete, on top of the
    // editability check.
    get { return PlayerNameCanBeEdited && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.NAME_ENTRY); }
  }

  /// Check if the player's country is User Editable
  public bool CanChooseCountry {
    get { return VALVATOR.mustShowCountryCodeOverrideEnabled() && LocalizationManager.CurrentLanguage != "Chinese (Simplified)"; }
  }

  /// Get the Player's name
  public string PlayerName {
    get
    {
      string playerName = null;
      if (PlayerNameCanBeEdited) {
        playerName = Main.SaveDataPlayer.EnteredPlayerName;
      }

      // Player might have a glitchy name configured, ignore it if so.
      if (string.IsNullOrEmpty(playerName) || !CanDisplayPlayerName(playerName)) {
        playerName = I2.Loc.ScriptLocalization.UI_NAMEENTRY.DefaultPlayerName;
      }
      return playerName;
    }
  }

  /// Get the Player's Country
  public string CountryName {
    get
    {
      // An unknown code or unloaded names give an empty string here, and that empty string goes
      // through the RTL fix and is returned.
      string countryName = GetCountryName(VALVATOR.getCurrentCountryCode());
      countryName = LocalizationManager.FixRTL_IfNeeded(countryName);
      return countryName;
    }
  }

  // -------------------------------------------------------------------------

  public void Start() {
    string monitorableCharacters = I2.Loc.ScriptLocalization.UI_NAMEENTRY.DefaultPlayerName;

    // The first pass on player names registered as supported took in the ASCII character set and Latin-1 supplement, hence the reuse of patternNotLatin here
    if (!Regex.IsMatch(monitorableCharacters, patternNotLatin)) {
      m_PlayerNameScript = eScript.LATIN;
      m_NameEntrySupported = true;
    }
    else if (!Regex.IsMatch(monitorableCharacters, patternNotKana)) {
      m_PlayerNameScript = eScript.KANA;
      m_NameEntrySupported = false;
    }
    else if (!Regex.IsMatch(monitorableCharacters, patternNotHangul)) {
      m_PlayerNameScript = eScript.HANGUL;
      m_NameEntrySupported = false;
    }
    else if (!Regex.IsMatch(monitorableCharacters, patternNotCyrillic)) {
      m_PlayerNameScript = eScript.CYRILLIC;
      m_NameEntrySupported = true;
    }
    else if (!Regex.IsMatch(monitorableCharacters, patternNotArabic)) {
      m_PlayerNameScript = eScript.ARABIC;
      m_NameEntrySupported = false;
    }
    else {
      m_PlayerNameScript = eScript.OTHER;
      m_NameEntrySupported = false;
    }


    // Load in the Name Entry Font and get all supported glyphs.
    string fontName = I2.Loc.ScriptLocalization.Fonts.amsiprocond_black;
    TMPro.TMP_FontAsset fontAsset = I2.Loc.ResourceManager.pInstance.LoadFromResources<TMPro.TMP_FontAsset>(fontName);

    // Gather all the glyphs into sorted runs.
    List<int> charactersSorted = new List<int>(fontAsset.characterDictionary.Keys);
    charactersSorted.Sort();
    List<int> glyphRuns = new List<int>();
    int runStart = 0;
    int runLength = 0;
    // An empty font leaves runLength at 0, so no run is stored and every character then reads as
    // missing.
    if (charactersSorted.Count > 0) {
      runStart = charactersSorted[0];
      runLength = 1;
    }
    for (int ind = 1; ind < charactersSorted.Count; ind++) {
      // Example: sorted 65,66,67,70 yields runs [65,3, 70,1].
      if (runStart + runLength == charactersSorted[ind]) {
        runLength += 1; // Continue current run.
      }
      else {
        glyphRuns.Add(runStart); // Add current run to list.
        glyphRuns.Add(runLength);
        runStart = charactersSorted[ind]; // Start a new run.
        runLength = 1;
      }
    }
    // The last run is never closed inside the loop and has to be added here.
    if (runLength > 0) {
      glyphRuns.Add(runStart); // Add final run to list.
      glyphRuns.Add(runLength);
    }
    m_PlayerNameGlyphRuns = glyphRuns.ToArray();

  }

  /// Load up the localized country names
  public void LoadCountryNames() {
    // Loaded once per instance; the language in use at that moment fixes the names until the
    // instance is replaced.
    if (null != m_LoadedCountryNames) {
      return; // Already loaded
    }

    const string uiTermPrefix = "UI/COUNTRYNAME";
    const string countryNamesPrefab = "CountryNames";

    GameObject countryPrefab = Resources.Load<GameObject>(countryNamesPrefab);
    if (null != countryPrefab) {
      GameObject go = GameObject.Instantiate(countryPrefab) as GameObject;
      LanguageSource source = go.GetComponent<LanguageSource>();
      List<string> terms = source.GetTermsList();

      // Find the current language index (hopefully it's loaded ok!)
      int language = source.GetLanguageIndex(LocalizationManager.CurrentLanguage);
      // The dictionary exists even when the language is absent, so a later call does not retry and
      // lookups return empty.
      m_LoadedCountryNames = new Dictionary<string, string>(terms.Count);
      if (language >= 0) {
        foreach (string term in terms) {
          TermData localizationData = source.GetTermData(term);
          string text = localizationData.GetTranslation(language);
          // Keys drop the prefix and its separator, so "UI/COUNTRYNAME/XX" is stored as "XX". This
          // assumes every term in the source carries that prefix; Add throws on a duplicate.
          m_LoadedCountryNames.Add(term.Substring(uiTermPrefix.Length + 1), text);
        }
      }
      Object.Destroy(go);
    }
  }

  /// <summary>
  /// Logs every term whose current-language text contains "{0}", one term per line.
  /// </summary>
  public void CheckArabic() {
    GameObject countryPrefab = Resources.Load<GameObject>("I2Languages");
    if (null != countryPrefab) {
      GameObject go = GameObject.Instantiate(countryPrefab) as GameObject;
      LanguageSource source = go.GetComponent<LanguageSource>();
      List<string> terms = source.GetTermsList();

      // Find the current language index (hopefully it's loaded ok!)
      int language = source.GetLanguageIndex(LocalizationManager.CurrentLanguage);
      string badTermText = string.Empty;
      if (language >= 0) {
        foreach (string term in terms) {
          TermData localizationData = source.GetTermData(term);
          string text = localizationData.GetTranslation(language);
          if (text.Contains("{0}")) {
            badTermText = badTermText + "TERM: " + term + "\n";
          }
        }
        Debug.Log(badTermText);
      }
      Object.Destroy(go);
    }
  }

  /// Gets a country name.
  /// Ensure "LoadCountryNames()" is called first before this function, the current language must be loaded.
  /// If country is an empty string or there was some problem, this returns an empty string
  /// OUT: localized country
  public string GetCountryName(string countryCode) {
    string localizedCountry = string.Empty;
    if ((countryCode != null) && (null !=  m_LoadedCountryNames)) {
      if (!m_LoadedCountryNames.TryGetValue(countryCode, out localizedCountry)) {
        localizedCountry = string.Empty;
      }
    }
    return localizedCountry;
  }

  // This function checks the characters in the given name for eligibility.
  // It is assumed that the caller function uses the return bool to reject existing player names, before replacing with a default.
  // The eligibility cascade is:
  //    1) Check that the player name string uses a supported script (see eScript)
  //    2) Check that the player name string only uses characters from the character set of that script (English V Arabic, for example)
  //    3) Check that the player name string only uses characters contained in the font used for rendering for that script (checked against glyphs in name entry font)
  // Without 3rd check, the NameEntry Panel won't all keypress handling nor push the updated player name forward if the player uses a glyph that doesn't exist in the font.
  public bool CanDisplayPlayerName(string name) {
    switch (m_PlayerNameScript) {
    case eScript.LATIN:
      if (Regex.IsMatch(name, patternNotLatin)) {
        return false; // Unregistered character in name, in this script set.
      }
      break;
    case eScript.KANA:
      if (Regex.IsMatch(name, patternNotKana)) {
        return false; // Unregistered character in name, in this script set.
      }
      break;
    case eScript.HANGUL:
      if (Regex.IsMatch(name, patternNotHangul)) {
        return false; // Unregistered character in name, in this script set.
      }
      break;
    case eScript.CYRILLIC:
      if (Regex.IsMatch(name, patternNotCyrillic)) {
        return false; // Unregistered character in name, in this script set.
      }
      break;
    case eScript.ARABIC:
      if (Regex.IsMatch(name, patternNotArabic)) {
        return false; // Unregistered character in name, in this script set.
      }
      break;
    default:
      return false; // Unsupported script for handling player name.
    }
    // Runs only once the script check has passed; one missing glyph rejects the whole name.
    foreach (char c in name) {
      bool found = IsCharacterInFont(c);
      if (!found) {
        return false;
      }
    }

    return true;
  }

  // This function checks if the given character is in the runs of expected characters defined by m_PlayerNameGlyphRuns.
  // This data is built while this class is instantiated, and comes from the I2 font set in the Name Entry Panel.  That font is assumed to
  // support all characters that the player can press in the Name Entry Panel or language expected on that Menu Page (not our UI language dependancy) !!.
  public bool IsCharacterInFont(char c) {
    bool found = false;
    // The runs are stored in pairs, start then length, so the loop steps by two. This is a linear
    // scan over all runs.
    for (int runInd = 0; runInd < m_PlayerNameGlyphRuns.Length; runInd += 2) {
      int runStart = m_PlayerNameGlyphRuns[runInd];
      int runLength = m_PlayerNameGlyphRuns[runInd+1];
      // A run covers start up to start+length-1; run (65,3) holds 65, 66 and 67.
      if ((runStart <= c) && (runStart + runLength > c)) {
        found = true;
        break;
      }
    }
    return found;
  }

  public string RemoveMissingFontCharacters(string text) {
    string cleanString = text;
    // Replace removes every copy of a missing character, so later copies that are still scanned
    // are simply no-ops on the shortened string.
    for (int ind = 0; ind < text.Length; ind++) {
      if (!IsCharacterInFont(text[ind])) {
        cleanString = cleanString.Replace(text[ind].ToString(), "");
      }
    }
    return cleanString;
  }

}
