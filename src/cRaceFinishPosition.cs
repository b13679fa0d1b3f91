/*
 * Shows one finish-position panel and picks which of its flag holders to display from the race
 * manager's flag count. Show activates the object, hides every holder, then shows one and
 * remembers it so TriggerFlagExit can forward to it; Hide clears all holders and deactivates the
 * object.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

//=====================================================================
//Internal

public class cRaceFinishPosition : MonoBehaviour
{
#region Enums

	public enum ePosition
	{
		PERFECT,		
		FIRST,
		SECOND,
		THIRD,
	}

#endregion

	#region Protected Vars

	public ePosition m_Position;
	public cRaceFinishFlags[] m_FlagHolders;

	private cRaceFinishFlags m_Flags;

	#endregion

	#region Public Functions
	
	public void Show()
	{
		gameObject.SetActive(true);

		for(int i = 0; i < m_FlagHolders.Length; i++)
		{
			m_FlagHolders[i].Hide();
		}

        int flagCount = Main.RaceManager.m_nFlags;

        // PERFECT shows no flags at all, leaving m_Flags null.
        if (m_Position == ePosition.PERFECT)
        { flagCount = 0; }

        if (flagCount > 0)
		{
            // Flag counts are one-based, so 3 flags selects m_FlagHolders[2].
            m_Flags = m_FlagHolders[flagCount-1];
			m_Flags.Show();
		}
		else
		{
			m_Flags = null;
		}
	}

	public void Hide()
	{
		for(int i = 0; i < m_FlagHolders.Length; i++)
		{
			m_FlagHolders[i].Hide();
		}

		gameObject.SetActive(false);
	}

	public void TriggerFlagExit()
	{
		if(m_Flags != null)
		{
			m_Flags.TriggerExit();
		}
	}

	#endregion
}
