/*
 * Runs the pre-race lobby that reveals AI opponents one at a time and then starts the level.
 * OnEnable resets the rows to just the human player, shows the race objective and its reward, and
 * picks a starting state. Update then advances a small state machine on a timer, which pauses
 * while the UI is transitioning. A boss race shows its single AI opponent at once, and a race with
 * no active AI players goes straight to the start wait.
 */
using UnityEngine;
using UnityEngine.UI;

public class cRaceEntryScreen : MonoBehaviour
{
	//----------------------			
	private enum eState {GET_AI_1_DATA=1, GET_AI_2_DATA, STARTING_RACE, DONE};

	//----------------------			
	public cRaceEntryPlayerList[] m_PlayerList;

	//----------------------			
	public float m_fTimer;
	private eState m_State = eState.GET_AI_1_DATA;
	public float m_fWaitDurationAfterMatchComplete = 1.0f;
	public GameObject m_SearchingText;

	public TMPro.TextMeshProUGUI m_RaceObjectiveText;
	public TMPro.TextMeshProUGUI m_ObjectiveDescription;

	public TMPro.TextMeshProUGUI m_RewardAmount;
	public GameObject m_ObjectiveReward;
    public Image m_ObjectiveIcon;

    //----------------------			
    private void OnEnable()
    {
		ResetNames();

		m_fTimer = 0;
		m_State = eState.GET_AI_1_DATA;

		m_SearchingText.SetActive(true);
		
		Enums.eRaceObjective theObjective = Main.RaceManager.GetRaceObjective();
		m_RaceObjectiveText.SetText(Main.RaceManager.GetObjectiveName(theObjective));
		m_ObjectiveDescription.SetText(Main.RaceManager.GetObjectiveDescription(theObjective));
        m_ObjectiveIcon.sprite = Main.RaceManager.GetObjectiveIcon(theObjective);

        int theRewardAmount = Main.RaceManager.GetObjectiveReward(theObjective);
		m_RewardAmount.SetText(theRewardAmount.ToString());
		// The reward widget is hidden when the objective pays nothing.
		m_ObjectiveReward.SetActive(theRewardAmount != 0);

		if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE)
        {
			Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1).SetPlayerVisible(true);
			m_PlayerList[(int)eState.GET_AI_1_DATA].SetActive(Main.MultiplayerManager.GetPlayerData(Enums.ePlayer.AI_1));

			for (int theIndex = (int)eState.GET_AI_2_DATA; theIndex < m_PlayerList.Length; theIndex++)
			{
				m_PlayerList[theIndex].gameObject.SetActive(false);
			}

			m_SearchingText.SetActive(false);
			m_State = eState.STARTING_RACE;
		}
		else
        {
			int theActivePlayers = Main.AIManager.m_nActivePlayers;

			for (int theIndex = (int)eState.GET_AI_2_DATA; theIndex < m_PlayerList.Length; theIndex++)
			{
				// Row 1 is not touched here and stays enabled for Update to fill. With one active
				// AI player, row 2 is hidden because 1 >= 2 is false.
				m_PlayerList[theIndex].gameObject.SetActive(theActivePlayers >= theIndex);
			}

			if (theActivePlayers == 0)
			{
				m_SearchingText.SetActive(false);
				m_State = eState.STARTING_RACE;
			}
		}
	}

	//----------------------			
	private void Update()
    {
		if (Main.UIManager.IsTransitioning())
			return;

		m_fTimer += Time.deltaTime;

		if (m_State < eState.STARTING_RACE)
		{
			// Each opponent is revealed 0.75 seconds after the previous step, because the timer is
			// reset after each reveal.
			if (m_fTimer > 0.75f)
			{
				Enums.ePlayer thePlayer = Enums.ePlayer.AI_1;

                if (m_State == eState.GET_AI_2_DATA)
				{
					Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_2).SetPlayerVisible(true);
					thePlayer = Enums.ePlayer.AI_2;
				}
				else
                {
					Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1).SetPlayerVisible(true);
				}

				m_PlayerList[(int)m_State].SetActive(Main.MultiplayerManager.GetPlayerData(thePlayer));

				m_fTimer = 0;

				// With two active AI players the states go 1, then 2, then STARTING_RACE. With one
				// active player they go from 1 straight to STARTING_RACE.
				if ((int)m_State < Main.AIManager.m_nActivePlayers)
					m_State++;
				else
					m_State = eState.STARTING_RACE;

				if (m_State == eState.STARTING_RACE)
				{
					m_SearchingText.SetActive(false);
				}
			}
		}
		else if (m_State < eState.DONE)
        {
			// After the last reveal, wait m_fWaitDurationAfterMatchComplete seconds and then start
			// the level; moving on to DONE stops any further call.
			if (m_fTimer > m_fWaitDurationAfterMatchComplete)
			{
				Main.GameManager.StartState(cGameManager.eState.LEVEL_STARTING);
				m_State++;
			}
		}
	}

	//----------------------			
	private void ResetNames()
	{
		int theNumCompPlayers = m_PlayerList.Length;
		for (int playerIndex = 0; playerIndex < theNumCompPlayers; playerIndex++)
		{
			m_PlayerList[playerIndex].SetInactive();
		}

		m_PlayerList[0].SetActive(Main.MultiplayerManager.GetPlayerData(Enums.ePlayer.HUMAN));
	}
}
