/*
 * Displays the title, description and icon of the queued next race type. It shows the video button
 * only while a rewarded video for changing race type is ready, and rechecks this every frame. It
 * registers itself as Main.RaceTypeScreen when woken.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class cRaceTypeScreen : MonoBehaviour, IAwake
{
	private const cAdvertsManager.VideoRewardItem CHANGE_RACE_TYPE_VIDEO = cAdvertsManager.VideoRewardItem.CHANGE_RACE_TYPE;
	
	public TextMeshProUGUI	m_RaceTypeTitle;
    public TextMeshProUGUI  m_RaceTypeDescription;
    public Image            m_Icon;
	public GameObject		m_VideoButton;

	public void OnAwake()
	{
		Main.RaceTypeScreen = this;

		Main.ClassInitialised(this);
	}

	private void OnEnable()
	{
		Refresh();
	}

	private void Update()
	{
		bool isVideoAvailable = Main.AdvertsManager.IsReadyToShowRewardedVideo(CHANGE_RACE_TYPE_VIDEO);
		m_VideoButton.SetActive(isVideoAvailable);
	}

	public void Refresh()
	{
		Enums.eRaceTypes r = Main.SaveDataPlayer.NextRaceType;

		m_RaceTypeTitle.SetText(Main.RaceTypeManager.GetRaceTypeTitle(r));
		m_RaceTypeDescription.SetText(Main.RaceTypeManager.GetRaceTypeDescription(r));
		m_Icon.sprite = Main.RaceTypeManager.GetRaceTypeSprite(r);
	}

	public void RefreshType()
	{
		Enums.eRaceTypes raceType = Main.SaveDataPlayer.NextRaceType;

		// The queued type is used up before a replacement is set up. The race type buttons on the
		// title and results screens are then refreshed only where they are active in the
		// hierarchy.
		Main.SaveDataPlayer.UseRaceType(raceType);
		Main.RaceTypeManager.SetupNextRaceType(true);

		if (Main.TitleScreen.m_RaceTypeButton.gameObject.activeInHierarchy)
			Main.TitleScreen.m_RaceTypeButton.Refresh();

		if (Main.ResultsScreen.m_RaceTypeButton.gameObject.activeInHierarchy)
			Main.ResultsScreen.m_RaceTypeButton.Refresh();

		Refresh();
	}
}
