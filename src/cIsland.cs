/*
 * Drives one island's scene. On Awake it shows the house and prop upgrade stages up to the levels
 * in the player's save. ToggleCharacter takes the equipped character and jetski from the character
 * manager's pools, and returns them to the pools when the island is toggled off. While a character
 * is present, Update fires idle fidget animations on a random timer. The timer's range and the
 * number of fidgets come from the character's Animator parameters. When the character-select
 * call-to-action applies, the fidget alternates between the call-to-action one and a regular one.
 */
using UnityEngine;
using UnityEngine.Animations;

/// <summary>
/// Scriptable Gameobject asset responsable for holding the decorative and upgradable parts of the island like the house, coconut tree, etc..
/// </summary>
public class cIsland : MonoBehaviour
{
	public cIslandUpgradeStage[] m_HouseStage;
	public cIslandUpgradeStage[] m_PropsStage;

	public Enums.eIsland m_IslandType;

	public Transform m_CharacterHolder;
	public Transform m_JetskiHolder;
	public Transform m_CameraHolder;
	public Transform m_RopeHolder;

	public GameObject m_LeaderboardTrophy;

	[HideInInspector]
	public cCharacter m_Character;

	[System.Serializable]
	public struct sAnimationLoop
	{
		public Enums.eIslandUpgrade upgradeLevel;
		public string animationName;
	}
	
	/// <summary>
	/// Animator parameter hashes are computed once per instance, so the string names are not hashed
	/// on every trigger.
	/// </summary>
	private readonly int CTA_FIDGET = Animator.StringToHash("CTA_Fidget");
	private readonly int CTA_FIDGET_END = Animator.StringToHash("CTA_Fidget_End");

	private readonly int FIDGET = Animator.StringToHash("Fidget");
	private readonly int FIDGET_BLEND = Animator.StringToHash("Fidget_Blend");
	private readonly int FIDGET_COUNT = Animator.StringToHash("Fidget_Count");
	private readonly int FIDGET_TIME_MIN = Animator.StringToHash("Fidget_Time_Min");
	private readonly int FIDGET_TIME_MAX = Animator.StringToHash("Fidget_Time_Max");
	private readonly int TRANSITION_LEFT = Animator.StringToHash("Transition_Left");
	private readonly int TRANSITION_RIGHT = Animator.StringToHash("Transition_Right");

	/// <summary>
	/// Holds the fidget indices 0 to count-1. ToggleCharacter refills it each time a new character
	/// is taken from the pool.
	/// </summary>
	cShuffleBag<int> m_FidgetShuffleBag = new cShuffleBag<int>();
	cJetski m_Jetski;
	int m_nFidgetCount;
	float m_fFidgetTimeMin;
	float m_fFidgetTimeMax;
	float m_fFidgetTimer;
	float m_fFidgetTime;
	bool m_ForceCTAFidgetToggle;

	#region MonoBehaviour Functions

	void Awake()
	{
		cSaveDataComponent_Player.cSaveDataPlayer saveDataPlayer = Main.SaveDataPlayer;
		Enums.eIslandUpgrade houseUpgradeLevel = saveDataPlayer.GetIslandHouseUpgradeLevel(m_IslandType);
		Enums.eIslandUpgrade propUpgradeLevel = saveDataPlayer.GetIslandPropsUpgradeLevel(m_IslandType);

		// Exactly five stages are touched, so both stage arrays need at least five entries. A
		// stage is shown when its index is at or below the saved level. A level value of 2 shows
		// stages 0, 1 and 2 and hides stages 3 and 4.
		for (int i = 0; i < 5; i++)
		{
			bool bHouseUpgraded = i <= (int)houseUpgradeLevel;
			bool bPropUpgraded = i <= (int)propUpgradeLevel;

			m_HouseStage[i].ToggleVisiblity(bHouseUpgraded);
			m_PropsStage[i].ToggleVisiblity(bPropUpgraded);
		}
	}
	
	void Update()
	{
		// Without a character the timer does not advance, so fidgets stop as soon as
		// ToggleCharacter(false) returns the character to the pool.
		if(m_Character == null)
		{
			return;
		}

		m_fFidgetTimer += Time.deltaTime;
		// The first fidget fires after the minimum time set in ToggleCharacter. Each later wait is
		// drawn again from the minimum to the maximum. With Animator values of 3 and 6, the first
		// fidget comes after 3 seconds and the following ones after 3 to 6 seconds.
		if(m_fFidgetTimer > m_fFidgetTime)
		{
			m_fFidgetTime = Random.Range(m_fFidgetTimeMin, m_fFidgetTimeMax);
			m_fFidgetTimer = 0.0f;

			// The call-to-action fidget plays only on alternate firings. It also needs the save
			// flag to be set, the game to be outside the build screen and the environment-unlock
			// page to be inactive. In every other case a regular fidget plays.
			if (m_ForceCTAFidgetToggle && Main.SaveDataPlayer.CharacterSelectCTA && (Main.GameManager.m_State != cGameManager.eState.BUILD_SCREEN && !Main.UIManager.IsPageActive(cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN)))
			{
				m_Character.m_Animator.SetTrigger(CTA_FIDGET);
			}
			else
			{
				int iFidgetRand = m_FidgetShuffleBag.GetNext();
				m_Character.m_Animator.SetFloat(FIDGET_BLEND, iFidgetRand);
				m_Character.m_Animator.SetTrigger(FIDGET);

				// Index 6 also summons a fly and index 7 a crab. These indices can only come up
				// when the Animator's fidget count is above 6 or 7.
				if (iFidgetRand == 6)
				{
					m_Character.SummonFly();
				}
				else if (iFidgetRand == 7)
				{
					m_Character.SummonCrab();
				}
			}

			// Flips after every firing, whichever branch ran, so the call-to-action fidget can
			// play at most every second time.
			m_ForceCTAFidgetToggle = !m_ForceCTAFidgetToggle;
		}
	}

	#endregion

	#region PUBLIC FUNCTIONS

	public void StartHouseUpgrade(Enums.eIslandUpgrade upgrade)
	{
		// The enum value is used as the index into the stage array. The character must already be
		// present from ToggleCharacter(true), because the stage calls methods on it.
		m_HouseStage[(int)upgrade].StartUpgrade(m_Character);
	}
	
	public void StartPropsUpgrade(Enums.eIslandUpgrade upgrade)
	{
		m_PropsStage[(int)upgrade].StartUpgrade(m_Character);
	}

	/// <summary>
	/// Turns on/off the entire island
	/// </summary>
	/// <param name="bEnabled">If set to <c>true</c> b enabled.</param>
	public void SetIslandEnabled(bool bEnabled)
	{
		// The active state is only changed when it differs. The jetski animator and the trophy are
		// updated on every call regardless.
		if(this.gameObject.activeSelf != bEnabled)
		{
			this.gameObject.SetActive(bEnabled);
		}

		if (bEnabled && m_Jetski != null)
		{
			m_Jetski.SetHomeAnimator();
		}
		
		if(m_LeaderboardTrophy)
		{
			// The trophy shows only while the player's league standing for this island is first
			// place.
			m_LeaderboardTrophy.SetActive(Main.SaveDataPlayer.GetLeagueStanding(m_IslandType) == 1);
		}
	}

	/// <summary>
	/// Toggles the character animation aspects in the idle state
	/// </summary>
	/// <param name="bEnabled">If set to <c>true</c> b enabled.</param>
	public void ToggleCharacter(bool bEnabled, bool bLeft = true, bool forceShowJetski = false)
	{
		if(bEnabled)
		{
			// A new character is only taken when none is present. Calling this again while enabled
			// skips the transition trigger and the fidget setup, and only refreshes the jetski and
			// the footstep.
			if(m_Character == null)
			{
				m_Character = Main.CharacterManager.GetCharacterFromPool(Main.SaveDataPlayer.CharacterEquipped);
				m_Character.AttachToIsland(false);
				m_Character.gameObject.SetActive(true);
				m_Character.SetHomeAnimator();

				int TRANSITION = bLeft ? TRANSITION_LEFT : TRANSITION_RIGHT;
				m_Character.m_Animator.SetTrigger(TRANSITION);

				// The fidget settings are read after SetHomeAnimator, so they come from the
				// Animator in the state that call leaves it.
				m_nFidgetCount = m_Character.m_Animator.GetInteger(FIDGET_COUNT);
				m_fFidgetTimeMin = m_Character.m_Animator.GetFloat(FIDGET_TIME_MIN);
				m_fFidgetTimeMax = m_Character.m_Animator.GetFloat(FIDGET_TIME_MAX);
				m_fFidgetTime = m_fFidgetTimeMin;
				m_fFidgetTimer = 0.0f;
				m_FidgetShuffleBag.Clear();
				for(int i=0; i<m_nFidgetCount; i++)
				{
					m_FidgetShuffleBag.Add(i);
				}

				// On the environment-unlock page the call-to-action fidget plays at once. Clearing
				// the toggle means the first timed fidget will be a regular one.
				if (Main.SaveDataPlayer.CharacterSelectCTA && Main.UIManager.IsPageActive(cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN))
				{
					m_Character.m_Animator.SetTrigger(CTA_FIDGET);
					m_ForceCTAFidgetToggle = false;
				}
			}

			// UpdateJetskiModel is only called when no jetski exists, so an existing jetski is
			// kept here even if the equipped type has changed.
			if (m_Jetski == null)
			{
				UpdateJetskiModel();
			}

			m_Jetski.SetHomeAnimator();
			
			// No footstep plays during the intro scene.
			if(Main.GameManager.m_State != cGameManager.eState.INTRO_SCENE)
			{
				if(bLeft)
				{
					Main.AudioManager.TryPlaySound(cAudioManager.eSound.ISLAND_CHANGE_FOOTSTEP, 0.4f);	
				}
				else
				{
					Main.AudioManager.TryPlaySound(cAudioManager.eSound.ISLAND_CHANGE_FOOTSTEP, 0.7f);	
				}
			}
		}
		else
		{
			if(m_Character != null)
			{
				Main.CharacterManager.ReturnCharacterToPool(m_Character);
				m_Character = null;
			}

			// forceShowJetski keeps the jetski, or creates it if needed, while the character alone
			// goes back to the pool.
			if (forceShowJetski)
			{
				if (m_Jetski == null)
				{
					UpdateJetskiModel();
				}
			}
			else if (m_Jetski != null)
			{
				Main.CharacterManager.ReturnJetskiToPool(m_Jetski);
				m_Jetski = null;
			}
		}
	}
	public void EnteredIslandUpgradeScreen()
	{
		// Dereferences m_Character, so this requires the character to be present.
		if (m_Character.StickerActive())
		{
			m_Character.m_Animator.SetTrigger(CTA_FIDGET_END);
		}
	}
	public void ToggleJetski(bool bEnabled)
	{
		// Only hides or shows the holders. The pooled jetski stays assigned to m_Jetski.
		m_JetskiHolder.gameObject.SetActive(bEnabled);

		m_RopeHolder.gameObject.SetActive(bEnabled);
	}

	public void UpdateJetskiModel()
	{
		Enums.eJetski e = Main.SaveDataPlayer.JetskiEquipped;

		// A jetski whose type no longer matches the equipped one goes back to the pool, so the
		// block below fetches the right model.
		if (m_Jetski != null)
		{
			if (m_Jetski.m_Type != e)
			{
				Main.CharacterManager.ReturnJetskiToPool(m_Jetski);
				m_Jetski = null;
			}
		}

		if (m_Jetski == null)
		{
			// The holder takes its per-jetski island pose from the metagame setup. The jetski
			// itself is then reset to the identity local transform, so it sits exactly at the
			// holder.
			m_JetskiHolder.localEulerAngles = Main.MetagameManager.GetJetskiSetup(Main.SaveDataPlayer.JetskiEquipped).m_JetskiIslandRotation;
			m_JetskiHolder.localPosition = Main.MetagameManager.GetJetskiSetup(Main.SaveDataPlayer.JetskiEquipped).m_JetskiIslandPosition;
			m_Jetski = Main.CharacterManager.GetJetskiFromPool(Main.SaveDataPlayer.JetskiEquipped);
			m_Jetski.transform.SetParent(m_JetskiHolder);
			m_Jetski.transform.localPosition = new Vector3(0, 0, 0);
			m_Jetski.transform.localEulerAngles = new Vector3(0, 0, 0);
			m_Jetski.transform.localScale = new Vector3(1, 1, 1);
			m_Jetski.gameObject.SetActive(true);

		}
	}

	#endregion
}
