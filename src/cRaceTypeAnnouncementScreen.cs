/*
 * Shows the icon and text whose array index equals the current race type, first recording that
 * type as viewed and saving the game on its first viewing only.
 */
using UnityEngine;

public class cRaceTypeAnnouncementScreen : MonoBehaviour
{
    public GameObject[]		m_Icons;
    public GameObject[]     m_Texts;

    private void OnEnable()
    {
		if (!Main.SaveDataPlayer.HasRaceTypeBeenViewed(Main.SaveDataPlayer.CurrentRaceType))
		{
			Main.SaveDataPlayer.SetRaceTypeBeenViewed(Main.SaveDataPlayer.CurrentRaceType);
			Main.SaveDataManager.SaveGame();
		}

		int r = (int)Main.SaveDataPlayer.CurrentRaceType;
		for (int i=0; i< m_Icons.Length; ++i)
        {
			m_Icons[i].SetActive(r == i);
		}
		for (int i = 0; i < m_Texts.Length; ++i)
		{
			m_Texts[i].SetActive(r == i);
		}
	}
}
