/*
 * Registers itself with Main on awake, then on each enable shows one finish-position panel and
 * plays a results sound. The panel chosen in OnEnable is kept so TriggerFlagExit can later pass
 * the flag exit to it; if none was shown, that call does nothing.
 */
using UnityEngine;

//=====================================================================
//Internal

public class cRaceFinishScreen : MonoBehaviour, IAwake
{
	#region Protected Vars

	public cRaceFinishPosition[] m_Positions;

	private cRaceFinishPosition m_Position;

	#endregion

	#region "cRaceFinishScreen -> Main Instantiation"

	public void OnAwake()
	{
		Main.RaceFinishScreen = this;
		Main.ClassInitialised(this);
	}

	#endregion

	#region Monobehaviour Functions

	void OnEnable()
	{
		for(int i = 0; i < m_Positions.Length; i++)
		{
			m_Positions[i].Hide();
		}

		bool showMaxStars = !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION);

		int position = Main.RaceManager.m_PlayerController.GetFinishPosition();

		m_Position = null;

        // Until the racing-introduction FTUE is complete, panel 0 and the first-place sound are
        // used whatever the real position.
        if (showMaxStars)
        {
            m_Position = m_Positions[0];
        }
        else if (position > 0)
		{
			// Position indexes the array directly, so 2 selects m_Positions[2]; 0 or less shows no
			// panel.
			m_Position = m_Positions[position];
		}

		if(m_Position != null)
		{
			m_Position.Show();
		}
        if (position == 1 || showMaxStars)
        {
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.RESULTS_FIRST, null, true);
        }
        else if (position == 2)
        {
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.RESULTS_SECOND, null, true);
        }
        else if (position == 3)
        {
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.RESULTS_THIRD, null, true);
        }
	}

	public void TriggerFlagExit()
	{
		if(m_Position != null)
		{
			m_Position.TriggerFlagExit();
		}
	}

	#endregion
}
