/*
 * Fills the unlock screen with the current island's name, screenshot and character art, then plays
 * the reveal sound and hides the environment unlock page.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cUnlockedIslandScreen : MonoBehaviour, IAwake
{
	public TextMeshProUGUI m_IslandName;

	public Image m_Screenshot;
	public Sprite[] m_Screenshots;

	public Image m_Character;
	public Sprite[] m_Characters;

	public void OnAwake()
	{
        Main.UnlockedIslandScreen = this;
        Main.ClassInitialised( this );
    }
	
	public void Refresh()
	{
		// The island type indexes both sprite arrays, so they must be ordered by island and hold
		// an entry for each one.
		int islandAsIndex = ( int )Main.IslandManager.m_CurrentIsland.m_IslandType;
		m_IslandName.text = Main.IslandManager.GetIslandName( ( Enums.eIsland )islandAsIndex, true );
		m_Screenshot.sprite = m_Screenshots[ islandAsIndex ];
		m_Character.sprite = m_Characters[ islandAsIndex ];

		Main.AudioManager.TryPlaySound( cAudioManager.eSound.ENVIRONMENT_REVEAL );

		Main.UIManager.HidePage( cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN );
	}
}
