/*
 * Shows a row of lights counting normal races toward the next special race type. It stays hidden
 * until enough races have been won, and again once the count reaches its limit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cRaceTypeCountdown : MonoBehaviour
{
    [System.Serializable]
    public class cLight
	{
		public GameObject m_On;
		public GameObject m_Off;
	}

	public List<cLight> m_Lights = new List<cLight>();
	public Image m_Icon;

	public void Refresh()
    {
		// A new next race type is set up first when the queued one is normal, so the icon below
		// has one to show.
		if (Main.SaveDataPlayer.NextRaceType == Enums.eRaceTypes.NORMAL)
        {
			Main.RaceTypeManager.SetupNextRaceType(false);
		}

		switch (Main.SaveDataPlayer.NumberOfRaceSuccess < Main.TweakablesManager.m_nSuccessfulRacesForRaceTypes)
		{
			case true:
				gameObject.SetActive(false);
				break;

			case false:
				switch (Main.SaveDataPlayer.RacesSinceNonNormalRaceType < Main.TweakablesManager.m_NormalRacesBeforeRaceType)
				{
					case true:
						gameObject.SetActive(true);

						int raceCount = Main.SaveDataPlayer.RacesSinceNonNormalRaceType;
						// The first RacesSinceNonNormalRaceType lights are lit. With a count of 2
						// and five lights, lights 0 and 1 are on and lights 2 to 4 are off.
						for (int i=0; i<m_Lights.Count; ++i)
						{
							switch (i < Main.SaveDataPlayer.RacesSinceNonNormalRaceType)
							{
								case true:
									m_Lights[i].m_On.SetActive(true);
									m_Lights[i].m_Off.SetActive(false);
									break;

								case false:
									m_Lights[i].m_On.SetActive(false);
									m_Lights[i].m_Off.SetActive(true);
									break;
							}
						}

						m_Icon.sprite = Main.RaceTypeManager.GetRaceTypeSprite(Main.SaveDataPlayer.NextRaceType);
						break;

					case false:
						gameObject.SetActive(false);
						break;
				}
				break;
		}
	}
}
