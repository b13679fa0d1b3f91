using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the race-entry lineup: "searching" until its player is known, then the player's
/// name, flag and character.
/// </summary>
public class cRaceEntryPlayerList : MonoBehaviour
{
	public GameObject m_SearchingHolder;
	public GameObject m_PlayerHolder;
	public TextMeshProUGUI m_Name;
	public Image m_Flag;
	public Image m_CharacterIcon;

	public void SetActive(cMultiplayerManager.cPlayerData playerData)
	{
		m_SearchingHolder.SetActive(false);
		m_PlayerHolder.SetActive(true);

		m_Name.SetText(playerData.name);

		// Players without a flag (the China layout, as on the name plates) show none.
		m_Flag.gameObject.SetActive(playerData.flag != null);
		if (playerData.flag != null)
			m_Flag.sprite = playerData.flag;

		m_CharacterIcon.sprite = Main.CharacterManager.GetCharacterIcon(playerData.character);
	}

	public void SetInactive()
	{
		m_PlayerHolder.SetActive(false);
		m_SearchingHolder.SetActive(true);
	}
}
