using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label of the screenshot-tool sample: DummyLocalization sets its text from key in the current
/// language.
/// </summary>
public class LocalizedText : MonoBehaviour
{
	public string key;

	public void SetText(string text)
	{
		Text label = GetComponent<Text>();
		if (label != null)
			label.text = text;
		else
			GetComponent<TMP_Text>().SetText(text);
	}
}
