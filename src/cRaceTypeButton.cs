using UnityEngine.UI;
using UnityEngine;

public class cRaceTypeButton : MonoBehaviour
{
    public Image m_Icon;
	public cRaceTypeCountdown m_Countdown;

	public void Refresh()
    {
		Enums.eRaceTypes theRace = Main.SaveDataPlayer.CurrentRaceType;

		// only show race types after the selection countdown
		if (Main.SaveDataPlayer.NumberOfRaceSuccess >= Main.TweakablesManager.m_nSuccessfulRacesForRaceTypes)
        {
			// and only if the current race has been seen
			if (Main.SaveDataPlayer.HasRaceTypeBeenViewed(theRace))
			{
                // normal race uses default icon so hide it
                gameObject.SetActive(theRace != Enums.eRaceTypes.NORMAL);
                // The sprite is set even for NORMAL, although the button is hidden then.
                m_Icon.sprite = Main.RaceTypeManager.GetRaceTypeSprite(theRace);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
        else
        {
            gameObject.SetActive(false);
        }

        // refresh the countdown on the button
        m_Countdown.Refresh();
    }
}
