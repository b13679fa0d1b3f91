/*
 * Shows either the app version or a UDID hash in the same spot, chosen by the static g_ShowUDID
 * flag. ToggleVersionAndUDID flips the flag and Update applies it. When no hash is available, the
 * flag reverts to false.
 */
using UnityEngine;
using TMPro;

public class cVersionAndUDIDDisplay: MonoBehaviour {
	public float		m_CopyrightRTLWidth;

	public TextMeshProUGUI	m_Version;
	public TextMeshProUGUI	m_UDID;

	public RectTransform m_Copyright;

	//
	public static bool g_ShowUDID = false;



	private void OnEnable() {
		string spacer = "    ";
		m_Version.text = string.Format (I2.Loc.ScriptLocalization.UI_SETTINGS.version, spacer + VALVATOR.getAppVersion ());
		if (g_ShowUDID && m_UDID.gameObject.activeSelf) {
			TryUDIDRefresh ();
		}

		if (I2.Loc.LocalizationManager.IsRight2Left) {
			if (m_Copyright != null) {
				Vector2 v = m_Copyright.sizeDelta;
				v.x = m_CopyrightRTLWidth;
				m_Copyright.sizeDelta = v;
			}
		}
	}

	private void Update() {
		// Acts only when the flag differs from what is shown.
		if (g_ShowUDID != m_UDID.gameObject.activeSelf) {
			if (g_ShowUDID) {
				TryUDIDRefresh ();
			}
			m_Version.gameObject.SetActive (!g_ShowUDID);
			m_UDID.gameObject.SetActive (g_ShowUDID);
		}
	}

	public void ToggleVersionAndUDID() {
		g_ShowUDID = !g_ShowUDID;
	}

	private void TryUDIDRefresh() {
		string udidHash = VALVATOR.getUDIDHash ();
		// No hash available, so the flag reverts and the version stays visible.
		if (udidHash == null) {
			g_ShowUDID = false;
		} else {
			m_UDID.SetText (udidHash);
		}
	}
}
