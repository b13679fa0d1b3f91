using UnityEngine;

/// <summary>
/// Receives animation events during island unlock.
/// </summary>
public class cIslandUnlockEventsReveiver : MonoBehaviour 
{
	public cIslandUnlockEventsReveiver()
	{
	}

	// SHOW CHARACTER

	public void ShowCharacter()
	{
		// Activate the new character
		Main.IslandManager.m_CurrentIsland.ToggleCharacter (true, true, false);
	}
}
