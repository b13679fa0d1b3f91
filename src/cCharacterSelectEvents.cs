/*
 * Forwards spawn and transition-in calls to the registered character select screen, but only when
 * that screen exists and its page is active.
 */
using UnityEngine;

public class cCharacterSelectEvents : MonoBehaviour
{
	public void SpawnCharacters()
	{
		if (Main.CharacterSelectScreen != null && Main.UIManager.IsPageActive(cPage.ePage.CHARACTER_SELECT_SCREEN))
		{
			Main.CharacterSelectScreen.SpawnCharacters();
		}
	}

	public void TransitionedIn()
	{
		if (Main.CharacterSelectScreen != null && Main.UIManager.IsPageActive(cPage.ePage.CHARACTER_SELECT_SCREEN))
		{
			Main.CharacterSelectScreen.TransitionedIn();
		}
	}
}
