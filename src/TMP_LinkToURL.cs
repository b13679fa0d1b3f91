/*
 * On a press, finds which TextMeshPro link lies under the mouse, as seen through the UI camera,
 * and opens a web page for it. Link 0 opens a fixed page, link 1 opens a page chosen by the
 * device's system language, and any other index is logged as an error.
 */
using UnityEngine;

public class TMP_LinkToURL : MonoBehaviour {
	string m_LinkURL = "http://renrebex.com/";

	public void OnPressed() {
		// FindIntersectingLink gives the index of the hit link in the order links appear in the
		// text, or -1 when the pointer is over no link.
		int linkIndex = TMPro.TMP_TextUtilities.FindIntersectingLink(
			GetComponentInChildren<TMPro.TextMeshProUGUI>(), Input.mousePosition, Main.UIManager.m_UICamera);

		// A press that misses every link does nothing.
		if (linkIndex == -1)
			return;

		if (linkIndex == 0) {
			Application.OpenURL(m_LinkURL);
		} else if (linkIndex == 1) {
			Application.OpenURL(GetLinkURL());
		} else {
			Debug.LogError("Unexpected Link ID: " + linkIndex);
		}
	}

	string GetLinkURL() {
		// Several languages share one page, e.g. Catalan and Basque get the Spanish page, and
		// plain Chinese gets the simplified one.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Portuguese:
				return "https://renrebex.com/eula/pt/#third-party";
			case SystemLanguage.German:
				return "https://renrebex.com/eula/de/#third-party";
			case SystemLanguage.Japanese:
				return "https://renrebex.com/eula/ja/#third-party";
			case SystemLanguage.Korean:
				return "https://renrebex.com/eula/ko/#third-party";
			case SystemLanguage.Italian:
				return "https://renrebex.com/eula/it/#third-party";
			case SystemLanguage.Russian:
				return "https://renrebex.com/eula/ru/#third-party";
			case SystemLanguage.Arabic:
				return "https://renrebex.com/eula/ar/#third-party";
			case SystemLanguage.Turkish:
				return "https://renrebex.com/eula/tr/#third-party";
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				return "https://renrebex.com/eula/zh-simp/#third-party";
			case SystemLanguage.ChineseTraditional:
				return "https://renrebex.com/eula/zh-trad/#third-party";
			case SystemLanguage.Spanish:
			case SystemLanguage.Catalan:
			case SystemLanguage.Basque:
				return "https://renrebex.com/eula/es/#third-party";
			case SystemLanguage.French:
				return "https://renrebex.com/eula/fr/#third-party";
			case SystemLanguage.English:
			case SystemLanguage.Afrikaans:
			case SystemLanguage.Unknown:
			// Any language without its own case falls through to the English page.
			default:
				return "http://renrebex.com/eula/en/#third-party";
		}
	}
}
