/*
 * Runs one race against zero to two AI opponents, from setup to the payout of rewards.
 * RaceStarting resets per-race state and ends in ON_YOUR_MARKS. CountdownComplete, or InstantRetry
 * directly, switches to RACING. Update then advances the race clock and re-ranks the racers by
 * track progress every half second. RaceComplete enters COMPLETING and writes coins, flags,
 * chests, difficulty and FTUE progress to save data, and Update moves on to FINISHED when the
 * completing timer runs out. RaceQuit ends the race at once. Pause and resume share a time-scale
 * ramp driven by real time, and telemetry text is built in one reused StringBuilder.
 */
using UnityEngine;
using System;

public class cRaceManager : MonoBehaviour {
	/// <summary>
	/// Update acts only on RACING and COMPLETING. The other states only gate calls:
	/// CountdownComplete does nothing unless the state is ON_YOUR_MARKS, and OnApplicationPause
	/// only reacts during RACING.
	/// </summary>
	public enum eRaceStates {
		NONE = 0,
		INITIALISING,
		ON_YOUR_MARKS,
		RACING,
		COMPLETING,
		FINISHED
	}

	[HideInInspector]
	public cPlayerController m_PlayerController;
	[HideInInspector]
	public cPlayerController[] m_PlayerControllers = new cPlayerController[3];
	[Range(0, 2)]
	public int m_nNumberOfOpponents = 2;
	/// <summary>
	/// Live standings: slot i holds whoever is currently in place i + 1. The human player is stored
	/// as NOT_SET. CalculateRacePercentages rewrites all three slots at each check, and
	/// GetCurrentPosition searches this array.
	/// </summary>
	private Enums.eAIPlayers[] m_PlayerPositions = new Enums.eAIPlayers[3] {
		Enums.eAIPlayers.NOT_SET,
		Enums.eAIPlayers.AI_1,
		Enums.eAIPlayers.AI_2
	};
	/// <summary>
	/// Finishing order filled by CrossedFinishLine. COUNT marks a slot that nobody has claimed yet.
	/// </summary>
	private Enums.eAIPlayers[] m_FinalRacePositions = new Enums.eAIPlayers[3] {
		Enums.eAIPlayers.COUNT,
		Enums.eAIPlayers.COUNT,
		Enums.eAIPlayers.COUNT
	};
	/// <summary>
	/// Finish times in seconds, indexed by (int)player + 1. A value of 0 means that racer has not
	/// crossed the line, and SendRaceFinishedEvent relies on this to skip missing opponent times.
	/// </summary>
	private float[] m_FinalRaceTime = new float[3] { 0f, 0f, 0f };
	[HideInInspector]
	public cRaceManager.eRaceStates m_RaceState;
	/// <summary>
	/// Keeps counting during COMPLETING, so finishers after the first get a later time from
	/// CrossedFinishLine.
	/// </summary>
	public float m_fPlayerRaceTime;
	/// <summary>
	/// Copied from m_fPlayerRaceTime only while RACING, so it freezes at the moment the race ends.
	/// It is the duration sent in the finish telemetry.
	/// </summary>
	public float m_fRacingTime;
	[HideInInspector]
	public int m_nTrackLength = 250;
	[HideInInspector]
	public float m_fPlayer_RacePercentage;
	[HideInInspector]
	public float m_fAI1_RacePercentage;
	[HideInInspector]
	public float m_fAI2_RacePercentage;
	/// <summary>
	/// Progress values saved at the previous half-second check, which the overtake detection
	/// compares against.
	/// </summary>
	private float m_fPlayer_LastCheckRacePercentage;
	private float m_fAI1_LastCheckRacePercentage;
	private float m_fAI2_LastCheckRacePercentage;
	private float m_fPositionChangeCheckTimer;

	[Header("Coins")]
	private int m_nCoins;
	public int Coins {
		get { return m_nCoins; }
		// Negative assignments clamp to 0, so subtracting more coins than are held leaves 0 rather
		// than a debt.
		set { m_nCoins = value; if (m_nCoins < 0) { m_nCoins = 0; } }
	}
	public int m_nCoinsPickedUp;
	[HideInInspector]
	public Enums.eChestType m_AwardedChestType;
	public Sprite[] m_ObjectiveIconSprites;

	/// <summary>
	/// Seconds spent in COMPLETING before FINISHED, chosen by race type and outcome in
	/// RaceComplete. Start replaces the success value with the camera's finish-line transition
	/// time.
	/// </summary>
	private float m_fCompletingTime_Fail = 3f;
	private float m_fCompletingTime_Success = 3f;
	private float m_fCompletingTime_Survival = 3f;
	private float m_fCompletingTimer;
	[HideInInspector]
	public int m_nFlags;

	[Header("Powerups")]
	public int m_nMinimumPowerupStartingUnits = 250;
	public int m_nMaximumPowerupUnitsFromFinish = 250;
	public int m_nMinimumUnitsBetweenPowerups = 100;

	private cShuffleBag<Enums.eRaceObjective> m_RandomRaceObjectives = new cShuffleBag<Enums.eRaceObjective>();
	private Enums.eRaceObjective m_RaceObjective;
	private System.Collections.Generic.Dictionary<Enums.eRaceObjective, string> m_ObjectiveNames;
	private System.Collections.Generic.Dictionary<Enums.eRaceObjective, string> m_ObjectiveDescriptions;
	private System.Collections.Generic.Dictionary<Enums.eRaceObjective, int> m_ObjectiveRewards;
	private System.Collections.Generic.Dictionary<Enums.eRaceObjective, UnityEngine.Sprite> m_ObjectiveIcons;
	public Enums.eIsland m_ActiveBossRace = Enums.eIsland.NONE;

	/// <summary>
	/// m_bIsPaused stops Update's RACING branch entirely. m_bResuming makes Update ramp the time
	/// scale back up along m_ResumeTransitionCurve over m_fResumeTransitionTime real seconds.
	/// </summary>
	private bool m_bIsPaused;
	private bool m_bResuming;
	private float m_fTimeScale = 1f;
	public float m_fResumeTransitionTime = 3f;
	private float m_fResumeTransitionTimer;
	public AnimationCurve m_ResumeTransitionCurve;
	/// <summary>
	/// Real time at the last ramp step, needed because Time.deltaTime is scaled and stays 0 while
	/// the time scale is 0.
	/// </summary>
	private float m_fResumingLastTime;

	/// <summary>
	/// Shared buffer for every telemetry payload; each builder method clears it first, so payloads
	/// must not be built in overlapping calls.
	/// </summary>
	private System.Text.StringBuilder m_EventData = new System.Text.StringBuilder(64);

	// ____________________________________________
	private void Awake() {
		// Registers this instance on Main before building the tables; RaceComplete later calls
		// back through Main.RaceManager.
		Main.RaceManager = this;
		Main.ClassInitialised(this);
		// Each table uses the same custom comparer and maps every objective from NOT_SET to the
		// last boss objective. The getters below log an error and return a default for any key
		// outside these tables.
		m_ObjectiveNames = new System.Collections.Generic.Dictionary<Enums.eRaceObjective, string>(new Enums.sRaceObjectiveComparer()) {
			{Enums.eRaceObjective.NOT_SET, string.Empty},
			{Enums.eRaceObjective.LUGGAGE_LIFTERS, I2.Loc.ScriptLocalization.Race_Objectives_Name.LUGGAGE_LIFTERS},
			{Enums.eRaceObjective.FRUIT_PUNCH, I2.Loc.ScriptLocalization.Race_Objectives_Name.FRUIT_PUNCH},
			{Enums.eRaceObjective.RUBBER_RAMPAGE, I2.Loc.ScriptLocalization.Race_Objectives_Name.RUBBER_RAMPAGE},
			{Enums.eRaceObjective.AIR_TIME, I2.Loc.ScriptLocalization.Race_Objectives_Name.AIR_TIME},
			{Enums.eRaceObjective.TIME_TRIAL, "CUT FROM GAME"},
			{Enums.eRaceObjective.STUNT_CONTEST, I2.Loc.ScriptLocalization.Race_Objectives_Name.STUNT_CONTEST},
			{Enums.eRaceObjective.SPEED_DEMONS, I2.Loc.ScriptLocalization.Race_Objectives_Name.SPEED_DEMONS},
			{Enums.eRaceObjective.NO_COLLISIONS, "CUT FROM GAME"},
			{Enums.eRaceObjective.COMPENSATION_RACE, "CUT FROM GAME"},
			{Enums.eRaceObjective.BEAT_ANGELA, I2.Loc.ScriptLocalization.Race_Objectives_Name.BEAT_THE_BOSS},
			{Enums.eRaceObjective.BEAT_HANK, I2.Loc.ScriptLocalization.Race_Objectives_Name.BEAT_THE_BOSS},
			{Enums.eRaceObjective.BEAT_GINGER, I2.Loc.ScriptLocalization.Race_Objectives_Name.BEAT_THE_BOSS},
			{Enums.eRaceObjective.BEAT_BEN, I2.Loc.ScriptLocalization.Race_Objectives_Name.BEAT_THE_BOSS}
		};
		m_ObjectiveDescriptions = new System.Collections.Generic.Dictionary<Enums.eRaceObjective, string>(new Enums.sRaceObjectiveComparer()) {
			{Enums.eRaceObjective.NOT_SET, string.Empty},
			{Enums.eRaceObjective.LUGGAGE_LIFTERS, I2.Loc.ScriptLocalization.Race_Objectives_Effect.LUGGAGE_LIFTERS},
			{Enums.eRaceObjective.FRUIT_PUNCH, I2.Loc.ScriptLocalization.Race_Objectives_Effect.FRUIT_PUNCH},
			{Enums.eRaceObjective.RUBBER_RAMPAGE, "CUT FROM GAME"},
			{Enums.eRaceObjective.AIR_TIME, I2.Loc.ScriptLocalization.Race_Objectives_Effect.AIR_TIME},
			{Enums.eRaceObjective.TIME_TRIAL, "CUT FROM GAME"},
			{Enums.eRaceObjective.STUNT_CONTEST, I2.Loc.ScriptLocalization.Race_Objectives_Effect.STUNT_CONTEST},
			{Enums.eRaceObjective.SPEED_DEMONS, I2.Loc.ScriptLocalization.Race_Objectives_Effect.SPEED_DEMONS},
			{Enums.eRaceObjective.NO_COLLISIONS, "CUT FROM GAME"},
			{Enums.eRaceObjective.COMPENSATION_RACE, "CUT FROM GAME"},
			{Enums.eRaceObjective.BEAT_ANGELA, I2.Loc.ScriptLocalization.Race_Objectives_Effect.BEAT_THE_BOSS},
			{Enums.eRaceObjective.BEAT_HANK, I2.Loc.ScriptLocalization.Race_Objectives_Effect.BEAT_THE_BOSS},
			{Enums.eRaceObjective.BEAT_GINGER, I2.Loc.ScriptLocalization.Race_Objectives_Effect.BEAT_THE_BOSS},
			{Enums.eRaceObjective.BEAT_BEN, I2.Loc.ScriptLocalization.Race_Objectives_Effect.BEAT_THE_BOSS}
		};
		// Rewards are read from TweakablesManager once here, so that manager must already be set
		// on Main when Awake runs, and later tweakable changes are not seen.
		m_ObjectiveRewards = new System.Collections.Generic.Dictionary<Enums.eRaceObjective, int>(new Enums.sRaceObjectiveComparer()) {
			{Enums.eRaceObjective.NOT_SET, 0},
			{Enums.eRaceObjective.LUGGAGE_LIFTERS, Main.TweakablesManager.m_nLuggageLiftersReward},
			{Enums.eRaceObjective.FRUIT_PUNCH, Main.TweakablesManager.m_nFruitPunchReward},
			{Enums.eRaceObjective.RUBBER_RAMPAGE, Main.TweakablesManager.m_nRubberRampageReward},
			{Enums.eRaceObjective.AIR_TIME, Main.TweakablesManager.m_nAirTimeReward},
			{Enums.eRaceObjective.TIME_TRIAL, 0},
			{Enums.eRaceObjective.STUNT_CONTEST, Main.TweakablesManager.m_nStuntContestReward},
			{Enums.eRaceObjective.SPEED_DEMONS, Main.TweakablesManager.m_nSpeedDemonsReward},
			{Enums.eRaceObjective.NO_COLLISIONS, Main.TweakablesManager.m_nNoCollisionsCoinsLostPerCollision},
			{Enums.eRaceObjective.COMPENSATION_RACE, Main.TweakablesManager.m_nCompensationRaceReward},
			{Enums.eRaceObjective.BEAT_ANGELA, Main.TweakablesManager.m_nBeatAngelaReward},
			{Enums.eRaceObjective.BEAT_HANK, Main.TweakablesManager.m_nBeatHankReward},
			{Enums.eRaceObjective.BEAT_GINGER, Main.TweakablesManager.m_nBeatGingerReward},
			{Enums.eRaceObjective.BEAT_BEN, Main.TweakablesManager.m_nBeatBenReward}
		};
		// Sprites are taken by position, so m_ObjectiveIconSprites needs at least 14 entries in
		// enum order, or Awake throws an index error.
		m_ObjectiveIcons = new System.Collections.Generic.Dictionary<Enums.eRaceObjective, UnityEngine.Sprite>(new Enums.sRaceObjectiveComparer()) {
			{Enums.eRaceObjective.NOT_SET, m_ObjectiveIconSprites[0]},
			{Enums.eRaceObjective.LUGGAGE_LIFTERS, m_ObjectiveIconSprites[1]},
			{Enums.eRaceObjective.FRUIT_PUNCH, m_ObjectiveIconSprites[2]},
			{Enums.eRaceObjective.RUBBER_RAMPAGE, m_ObjectiveIconSprites[3]},
			{Enums.eRaceObjective.AIR_TIME, m_ObjectiveIconSprites[4]},
			{Enums.eRaceObjective.TIME_TRIAL, m_ObjectiveIconSprites[5]},
			{Enums.eRaceObjective.STUNT_CONTEST, m_ObjectiveIconSprites[6]},
			{Enums.eRaceObjective.SPEED_DEMONS, m_ObjectiveIconSprites[7]},
			{Enums.eRaceObjective.NO_COLLISIONS, m_ObjectiveIconSprites[8]},
			{Enums.eRaceObjective.COMPENSATION_RACE, m_ObjectiveIconSprites[9]},
			{Enums.eRaceObjective.BEAT_ANGELA, m_ObjectiveIconSprites[10]},
			{Enums.eRaceObjective.BEAT_HANK, m_ObjectiveIconSprites[11]},
			{Enums.eRaceObjective.BEAT_GINGER, m_ObjectiveIconSprites[12]},
			{Enums.eRaceObjective.BEAT_BEN, m_ObjectiveIconSprites[13]}
		};
	}
	// ____________________________________________
	public string GetObjectiveName(Enums.eRaceObjective objective) {
		// ContainsKey before indexing avoids a KeyNotFoundException for an unmapped objective and
		// returns an empty string instead. The other three getters follow the same pattern with 0
		// or null.
		if (m_ObjectiveNames.ContainsKey(objective)) {
			return m_ObjectiveNames[objective];
		}
		Debug.LogError("Unknown race objective " + objective.ToString());
		return string.Empty;
	}
	// ____________________________________________
	public string GetObjectiveDescription(Enums.eRaceObjective objective) {
		if (m_ObjectiveDescriptions.ContainsKey(objective)) {
			return m_ObjectiveDescriptions[objective];
		}
		Debug.LogError("Unknown race objective " + objective.ToString());
		return string.Empty;
	}
	// ____________________________________________
	public int GetObjectiveReward(Enums.eRaceObjective objective) {
		if (m_ObjectiveRewards.ContainsKey(objective)) {
			return m_ObjectiveRewards[objective];
		}
		Debug.LogError("Unknown race objective " + objective.ToString());
		return 0;
	}
	// ____________________________________________
	public Sprite GetObjectiveIcon(Enums.eRaceObjective objective) {
		if (m_ObjectiveIcons.ContainsKey(objective)) {
			return m_ObjectiveIcons[objective];
		}
		Debug.LogError("Unknown race objective " + objective.ToString());
		return null;
	}
	// ____________________________________________
	private void Start() {
		// we don't include NOT_SET, NO_COLLISIONS and COMPENSATION_RACE here
		for (Enums.eRaceObjective i = Enums.eRaceObjective.LUGGAGE_LIFTERS; (int)i < 14; i++) {
			switch (i) {
				case Enums.eRaceObjective.TIME_TRIAL:
				case Enums.eRaceObjective.NO_COLLISIONS:
				case Enums.eRaceObjective.COMPENSATION_RACE:
				case Enums.eRaceObjective.BEAT_ANGELA:
				case Enums.eRaceObjective.BEAT_HANK:
				case Enums.eRaceObjective.BEAT_GINGER:
				case Enums.eRaceObjective.BEAT_BEN:
					break;
				default:
					m_RandomRaceObjectives.Add(i, 2);
					break;
			}
		}
		// Ties the success completing delay to the camera's finish-line transition, so FINISHED is
		// reached once that camera move has had its time.
		m_fCompletingTime_Success = Main.Camera.m_FinishLineOffsetTransitionTime;
	}
	// ____________________________________________
	public void RaceStarting() {
		// INITIALISING covers the whole reset. The state only becomes ON_YOUR_MARKS at the end,
		// when everything is ready for CountdownComplete.
		m_RaceState = eRaceStates.INITIALISING;
		int nNumberOfOpponentsThisRace = m_nNumberOfOpponents;
		int nAIDifficulty = 0;
		// Opponent count and difficulty depend on FTUE progress. Before the racing introduction is
		// done the race has no opponents. During a boss race, or before COMPETITIVE_RACING_01 is
		// complete, there is one opponent and difficulty 2. Otherwise the inspector count is used
		// with difficulty 0.
		if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION)) {
			nNumberOfOpponentsThisRace = 0;
		} else if (m_ActiveBossRace != Enums.eIsland.NONE || !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01)) {
			nNumberOfOpponentsThisRace = 1;
			nAIDifficulty = 2;
		}
		Main.Camera.ResetCamera();
		Main.AIManager.StartRace(nNumberOfOpponentsThisRace);
		Main.GameplayScreen.RaceStart();
		m_PlayerController.ResetPlayer(nAIDifficulty);
		m_fPlayerRaceTime = 0f;
		m_fRacingTime = 0f;
		m_nCoins = 0;
		m_nFlags = 0;
		m_nCoinsPickedUp = 0;
		m_AwardedChestType = Enums.eChestType.NOT_SET;
		m_RaceObjective = Enums.eRaceObjective.NOT_SET;
		m_fPlayer_RacePercentage = 0f;
		m_fAI1_RacePercentage = 0f;
		m_fAI2_RacePercentage = 0f;
		m_fPlayer_LastCheckRacePercentage = 0f;
		m_fAI1_LastCheckRacePercentage = 0f;
		m_fAI2_LastCheckRacePercentage = 0f;
		m_fPositionChangeCheckTimer = 0f;
		// Resets the standings to the starting order: slot 0 gets (eAIPlayers)(-1), slot 1 gets 0
		// and slot 2 gets 1, so each enum value sits at index value + 1. All finish slots go back
		// to the COUNT sentinel.
		for (int i = 0; i < m_FinalRacePositions.Length; i++) {
			m_PlayerPositions[i] = (Enums.eAIPlayers)(i - 1);
			m_FinalRacePositions[i] = Enums.eAIPlayers.COUNT;
		}
		for (int i = 0; i < m_FinalRaceTime.Length; i++) {
			m_FinalRaceTime[i] = 0f;
		}

		Main.UIManager.UpdateText(cTextUpdater.eText.OBJECTIVES_COUNTER, 0, false);

		m_RaceState = eRaceStates.ON_YOUR_MARKS;
	}
	// ____________________________________________
	public Enums.eRaceObjective GetRaceObjective() {
		return m_RaceObjective;
	}
	// ____________________________________________
	public void CountdownComplete() {
		// The guard makes repeated countdown callbacks harmless; only the first one starts the
		// racers and the game state.
		if (m_RaceState == eRaceStates.ON_YOUR_MARKS) {
			m_RaceState = eRaceStates.RACING;
			m_PlayerController.StartRacing();
			Main.AIManager.StartRacing();
			Main.GameManager.StartState(cGameManager.eState.PLAYING);
			Main.TrackManager.MovingObjects(true);
		}
	}
	// ____________________________________________
	private void Update() {
		switch (m_RaceState) {
			case eRaceStates.INITIALISING:
				break;
			case eRaceStates.ON_YOUR_MARKS:
				break;
			case eRaceStates.RACING:
				// While paused, neither race time nor progress advances, even if Time.timeScale
				// were nonzero.
				if (m_bIsPaused) {
					return;
				}
				if (m_bResuming) {
					// Uses real elapsed time because the ramp starts from a time scale of 0. For
					// example, 1.5 s into a 3 s transition evaluates the curve at 0.5. The timer
					// is clamped so the last sample is exactly at 1.
					m_fResumeTransitionTimer += Time.realtimeSinceStartup - m_fResumingLastTime;
					m_fResumingLastTime = Time.realtimeSinceStartup;
					if (m_fResumeTransitionTimer >= m_fResumeTransitionTime) {
						m_fResumeTransitionTimer = m_fResumeTransitionTime;
						m_bResuming = false;
					}
					m_fTimeScale = m_ResumeTransitionCurve.Evaluate(m_fResumeTransitionTimer / m_fResumeTransitionTime);
					Time.timeScale = m_fTimeScale;
					// Scaling the fixed step with the time scale keeps the same number of physics
					// steps per scaled second; 0.02 is the step used at full speed.
					Time.fixedDeltaTime = 0.02f*m_fTimeScale;
				}
				// Uses scaled delta time, so the race clock runs slower during the resume ramp.
				m_fPlayerRaceTime += Time.deltaTime;
				m_fRacingTime = m_fPlayerRaceTime;

				// Survival races skip ranking entirely, so standings and overtake animations are
				// not updated in that mode.
				if (Main.SaveDataPlayer.CurrentRaceType != Enums.eRaceTypes.SURVIVAL_RACE) {
					CalculateRacePercentages();
				}
				break;
			case eRaceStates.COMPLETING:
				m_fPlayerRaceTime += Time.deltaTime;
				// When the countdown set by RaceComplete reaches zero, racers stop, the game
				// enters LEVEL_COMPLETE and the state becomes FINISHED, so this branch runs to
				// completion only once.
				m_fCompletingTimer -= Time.deltaTime;
				if (m_fCompletingTimer <= 0f) {
					m_PlayerController.StopRacing();
					Main.AIManager.StopRacing();
					Main.GameManager.StartState(cGameManager.eState.LEVEL_COMPLETE);
					m_RaceState = eRaceStates.FINISHED;

					Main.AIDifficultyManager.OnRaceFinished();
				}
				break;
			default:
				break;
		}
	}
	// ____________________________________________
	private void CalculateRacePercentages() {
		// get distances traveled
		float fPlayerRacePercentage = m_PlayerController.m_Transform.localPosition.z / m_nTrackLength;
		// Assumes both AI controllers exist even when fewer opponents race, since both are always
		// read here.
		float fAI1RacePercentage = Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1).m_Transform.localPosition.z / m_nTrackLength;
		float fAI2RacePercentage = Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_2).m_Transform.localPosition.z / m_nTrackLength;

		// The timer ticks every frame, but standings and overtakes are evaluated only when it
		// reaches zero, then it is reset to 0.5 s.
		m_fPositionChangeCheckTimer -= Time.deltaTime;

		if (m_fPositionChangeCheckTimer <= 0f) {
			bool findCarToAttack = false;
			// see if distances traveled swapped
			if ((fPlayerRacePercentage > fAI1RacePercentage) && (m_fPlayer_LastCheckRacePercentage < m_fAI1_LastCheckRacePercentage)) {
				m_PlayerController.PlayOvertakeAnimation(Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1).m_PlayerPosition.x);
				findCarToAttack = true;
			} else if ((fAI1RacePercentage > fPlayerRacePercentage) && (m_fAI1_LastCheckRacePercentage < m_fPlayer_LastCheckRacePercentage)) {
				Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1).PlayOvertakeAnimation(m_PlayerController.m_PlayerPosition.x);
				findCarToAttack = true;
			}
			if (!findCarToAttack) {
				if ((fPlayerRacePercentage > fAI2RacePercentage) && (m_fPlayer_LastCheckRacePercentage < m_fAI2_LastCheckRacePercentage)) {
					m_PlayerController.PlayOvertakeAnimation(Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_2).m_PlayerPosition.x);
					findCarToAttack = true;
				} else if ((fAI2RacePercentage > fPlayerRacePercentage) && (m_fAI2_LastCheckRacePercentage < m_fPlayer_LastCheckRacePercentage)) {
					Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_2).PlayOvertakeAnimation(m_PlayerController.m_PlayerPosition.x);
					findCarToAttack = true;
				}
				if (!findCarToAttack) {
					if ((fAI1RacePercentage > fAI2RacePercentage) && (m_fAI1_LastCheckRacePercentage < m_fAI2_LastCheckRacePercentage)) {
						Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1).PlayOvertakeAnimation(Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_2).m_PlayerPosition.x);
					} else if ((fAI2RacePercentage > fAI1RacePercentage) && (m_fAI2_LastCheckRacePercentage < m_fAI1_LastCheckRacePercentage)) {
						Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_2).PlayOvertakeAnimation(Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1).m_PlayerPosition.x);
					}
				}
			}

			// update new positions
			m_fPlayer_LastCheckRacePercentage = fPlayerRacePercentage;
			m_fAI1_LastCheckRacePercentage = fAI1RacePercentage;
			m_fAI2_LastCheckRacePercentage = fAI2RacePercentage;

			// Each racer starts at index 2 (third) and moves up one for each rival it is ahead of.
			// The player wins ties with >=, AI_1 beats AI_2 on ties but loses to the player, and
			// AI_2 loses all ties, so the three indices are always distinct. Example: player 0.4,
			// AI_1 0.5, AI_2 0.3 gives player 1, AI_1 0, AI_2 2, and the screen shows 2nd.
			int playerPos = 2;
			if (fPlayerRacePercentage >= fAI1RacePercentage) {
				playerPos--;
			}
			if (fPlayerRacePercentage >= fAI2RacePercentage) {
				playerPos--;
			}
			m_PlayerPositions[playerPos] = Enums.eAIPlayers.NOT_SET;
			Main.GameplayScreen.UpdatePlayerPositionText(playerPos + 1);// need to do this as player can override an AI and thus can go from position 3 to position 2 as an example

			playerPos = 2;
			if (fAI1RacePercentage > fPlayerRacePercentage) {
				playerPos--;
			}
			if (fAI1RacePercentage >= fAI2RacePercentage) {
				playerPos--;
			}
			m_PlayerPositions[playerPos] = Enums.eAIPlayers.AI_1;

			playerPos = 2;
			if (fAI2RacePercentage > fPlayerRacePercentage) {
				playerPos--;
			}
			if (fAI2RacePercentage > fAI1RacePercentage) {
				playerPos--;
			}
			m_PlayerPositions[playerPos] = Enums.eAIPlayers.AI_2;


			m_fPositionChangeCheckTimer = 0.5f;
		}
		// now work out percentages
		m_fPlayer_RacePercentage = fPlayerRacePercentage;
		m_fAI1_RacePercentage = fAI1RacePercentage;
		m_fAI2_RacePercentage = fAI2RacePercentage;
	}
	// ____________________________________________
	public int GetCurrentPosition(Enums.eAIPlayers player) {
		// AI_3 is treated as the human player here and in CrossedFinishLine.
		if (player == Enums.eAIPlayers.AI_3) {
			player = Enums.eAIPlayers.NOT_SET;
		}
		for (int i = 0; i < 3; i++) {
			if (m_PlayerPositions[i] == player) {
				return i + 1;
			}
		}
		Debug.LogError(player.ToString() + " was not found in the current player positions!");
		// Falls back to first place after logging when the player is not in the standings, for
		// example before the first ranking check fills in a non-default order.
		return 1;
	}
	// ____________________________________________
	public float GetFinalRaceTime(Enums.eAIPlayers player) {
		int index = (int)player + 1;
		// Gives 0 for a racer that has not crossed the line yet, because RaceStarting zeroes every
		// slot.
		return m_FinalRaceTime[index];
	}
	// ____________________________________________
	public int CrossedFinishLine(Enums.eAIPlayers player) {
		if (player == Enums.eAIPlayers.AI_3) {
			player = Enums.eAIPlayers.NOT_SET;
		}
		// Records the current race clock each time. A repeated call for the same racer overwrites
		// the time but keeps the position it got first.
		m_FinalRaceTime[(int)player + 1] = m_fPlayerRaceTime;
		int nCount = m_FinalRacePositions.Length;
		// Returns the racer's existing place if it is already recorded, otherwise claims the first
		// COUNT slot. The first finisher gets 1, the next 2, and so on. With all three slots
		// filled by others, the error is logged and 0 is returned.
		for (int i = 0; i < nCount; i++) {
			if (m_FinalRacePositions[i] == player) {
				return i + 1;
			} else if (m_FinalRacePositions[i] == Enums.eAIPlayers.COUNT) {
				m_FinalRacePositions[i] = player;
				return i + 1;
			}
		}
		Debug.LogError("This shouldn't be able to happen...");
		return 0;
	}
	// ____________________________________________
	public void RaceComplete(bool success) {
		m_RaceState = eRaceStates.COMPLETING;
		// Restores normal time if the race ends while paused or during the resume ramp, so the
		// completing timer and the results screens run at full speed.
		if (m_fTimeScale != 1f) {// should only happen if player loses whilst resuming, or if paused somehow and player gets off last box
			m_fResumeTransitionTimer = m_fResumeTransitionTime;
			m_bResuming = false;
			m_fTimeScale = 1f;
			Time.timeScale = m_fTimeScale;
			Time.fixedDeltaTime = 0.02f*m_fTimeScale;
		}
		Main.UIManager.HidePage(cPage.ePage.GAMEPLAY_SCREEN);
		Main.TrackManager.StopGeneratingTrack();
		// Picks the completing delay: survival races use their own value and play no camera
		// animation, while other races play the finish or death camera animation.
		if (Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SURVIVAL_RACE) {
			m_fCompletingTimer = m_fCompletingTime_Survival;
		} else {
			if (success) {
				Main.PhasedRender.SetPrerenderedOceanEnable(false);
				Main.Camera.PlayFinishLineAnimation();
				m_fCompletingTimer = m_fCompletingTime_Success;
			} else {
				Main.Camera.PlayDeathAnimation();
				m_fCompletingTimer = m_fCompletingTime_Fail;
			}
		}
		// Difficulty adapts only after COMPETITIVE_RACING_02. A finish position of 0 counts as
		// did-not-finish. For example, with a threshold of 3, the third finish in a row raises
		// TrackDifficulty by one, capped at the last pattern index, and resets the streak. DNFs
		// lower it the same way, but never below 0.
		if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02)) {
			int position = m_PlayerController.GetFinishPosition();
			int difficulty = Main.SaveDataPlayer.TrackDifficulty;
			if (position != 0) {
				Main.SaveDataPlayer.FinishesInARow++;
				Main.SaveDataPlayer.DNFInARow = 0;
				if (Main.SaveDataPlayer.FinishesInARow >= Main.TweakablesManager.m_nFinishesForDifficultyIncrease) {
					difficulty = Mathf.Min((difficulty + 1), (Main.TweakablesManager.m_TrackDifficultyPatterns.Count - 1));
					Main.SaveDataPlayer.FinishesInARow = 0;
				}
			} else {
				Main.SaveDataPlayer.DNFInARow++;
				Main.SaveDataPlayer.FinishesInARow = 0;
				if (Main.SaveDataPlayer.DNFInARow >= Main.TweakablesManager.m_nDNFForDifficultyDecrease) {
					difficulty = Mathf.Max((difficulty - 1), 0);
					Main.SaveDataPlayer.DNFInARow = 0;
				}
			}
			Main.SaveDataPlayer.TrackDifficulty = difficulty;
			Main.SaveDataPlayer.SetRaceResult(position);
			if (success) {
				Main.SaveDataPlayer.NumberOfRaceSuccess++;
			}
		}
		// During the introduction race the collected coins are replaced by the first house price
		// plus 15 to 24; Unity's integer Random.Range excludes its upper bound.
		if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION)) {
			m_nCoins = Main.TweakablesManager.m_TomIslandHousePrice[0] + UnityEngine.Random.Range(15, 25);
		}
		Main.SaveDataPlayer.Coins += m_nCoins;

		Main.UIManager.UpdateText(cTextUpdater.eText.OVERALL_COINS, Main.SaveDataPlayer.Coins, false);

		// pirate bonus
		float fPirateBonus = m_PlayerController.GetPirateSecondsReduced(m_nCoins);
		if (fPirateBonus > 0f) {
			Main.SaveDataPlayer.MainChestSecondsReduction += fPirateBonus;
		}
		// Flags go up by placement but are capped at the chest threshold. m_nFlags is then
		// rewritten to the amount actually added. Example: 8 saved, 5 earned, cap 10 saves 10 and
		// leaves m_nFlags at 2. The previous total is handed to the results screen for its
		// animation.
		if (Main.MetagameManager.IsAnyRaceChestAvailable() && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02)) {
			int nPosition = m_PlayerController.GetFinishPosition();
			if (nPosition == 1) {
				m_nFlags += Main.TweakablesManager.m_RaceChestFlagsForFirstPlace;
			} else if (nPosition == 2) {
				m_nFlags += Main.TweakablesManager.m_RaceChestFlagsForSecondsPlace;
			} else if (nPosition == 3) {
				m_nFlags += Main.TweakablesManager.m_RaceChestFlagsForThirdPlace;
			}
			Main.ResultsScreen.m_nPreviousFlags = Main.SaveDataPlayer.Flags;

			Main.SaveDataPlayer.Flags = Mathf.Min(Main.SaveDataPlayer.Flags + m_nFlags, Main.TweakablesManager.m_RaceChestFlagsForChest);
			m_nFlags = Main.SaveDataPlayer.Flags - Main.ResultsScreen.m_nPreviousFlags;
		}
		// A chest is awarded only for first place after the introduction, and only when a slot is
		// free. The chest type moves from FTUE to BRONZE to random as the competitive FTUE steps
		// are completed.
		if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION) && Main.RaceManager.m_PlayerController.GetFinishPosition() == 1 && !Main.ChestsScreen.AllChestSlotsFull()) {
			if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01)) {
				m_AwardedChestType = Enums.eChestType.FTUE;
			} else if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02)) {
				m_AwardedChestType = Enums.eChestType.BRONZE;
			} else {
				m_AwardedChestType = Main.MetagameManager.GetRandomChest();
			}
			Main.MetagameManager.TryPlaceChestInAnySlot(m_AwardedChestType, Main.SaveDataPlayer.IslandSelected);
		} else {
			m_AwardedChestType = Enums.eChestType.NOT_SET;
		}

		Main.UIManager.ShowPage(cPage.ePage.RACE_FINISH_SCREEN);
		if (m_ActiveBossRace != Enums.eIsland.NONE) {
			// && binds tighter than ||, so the boss counts as beaten when a win is required and
			// the player is first, or when it is not required and the race succeeded. Beating the
			// boss grants the matching character and island and clears m_ActiveBossRace.
			if (Main.TweakablesManager.m_bWinNeededToBeatBoss && m_PlayerController.GetFinishPosition() == 1 || (!Main.TweakablesManager.m_bWinNeededToBeatBoss && success)) {
				Main.SaveDataPlayer.SetCharacterOwned(true, (Enums.eCharacter)m_ActiveBossRace);
				Main.SaveDataPlayer.SetIslandOwned(true, m_ActiveBossRace);
				Main.SaveDataPlayer.RecentDefeatedBoss = m_ActiveBossRace;
				Main.SaveDataPlayer.SetBossDefeated(m_ActiveBossRace, true);
				Main.MetagameManager.m_LeagueData.RecalculateLeagueStanding(m_ActiveBossRace, m_PlayerController.GetFinishPosition());
				m_ActiveBossRace = Enums.eIsland.NONE;
			} else {
				// On a failed boss race the selection steps back one island in enum order, and
				// league standing is recalculated for that island instead of the boss island.
				Main.SaveDataPlayer.IslandSelected = (Enums.eIsland)(m_ActiveBossRace - 1);
				Main.MetagameManager.m_LeagueData.RecalculateLeagueStanding(Main.SaveDataPlayer.IslandSelected, m_PlayerController.GetFinishPosition());
			}
		} else {
			Main.MetagameManager.m_LeagueData.RecalculateLeagueStanding(Main.SaveDataPlayer.IslandSelected, m_PlayerController.GetFinishPosition());
		}
		// The introduction is marked complete after its race whatever the result. The competitive
		// FTUE steps advance one per race, and only when at least one AI opponent took part.
		if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION)) {
			Main.ResultsScreen.m_LastCompletedRaceFTUE = Enums.eFTUETypes.RACING_INTRODUCTION;
			Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION, true);
		} else if (Main.AIManager.m_nActivePlayers > 0) {
			if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01)) {
				Main.ResultsScreen.m_LastCompletedRaceFTUE = Enums.eFTUETypes.COMPETITIVE_RACING_01;
				Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01, true);
			} else if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02)) {
				Main.ResultsScreen.m_LastCompletedRaceFTUE = Enums.eFTUETypes.COMPETITIVE_RACING_02;
				Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02, true);
			}
		}
	}
	// ____________________________________________
	public void ProcessTelemetryEvents(bool success) {
		m_EventData.Clear();
		// The payload opens the object with RACE_ID. Each ProcessEvent call then appends its own
		// comma-prefixed field, and the closing brace is added after the last one.
		m_EventData.Append("{ \"RACE_ID\" : ").Append(Main.SaveDataPlayer.NumberOfRaces);
		int nCoinsEarnt = 0;
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.LUGGAGE_DESTROYED_COINS, "LUGGAGE", Main.TweakablesManager.m_nLuggageLiftersReward);
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.FRUIT_DESTROYED_COINS, "FRUIT", Main.TweakablesManager.m_nFruitPunchReward);
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.INFLATABLE_DESTROYED_COINS, "INFLATABLE", Main.TweakablesManager.m_nRubberRampageReward);
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.AIR_TIME_COINS, "AIR_TIME", Main.TweakablesManager.m_nAirTimeReward);
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.STUNTS_COINS, "STUNT", Main.TweakablesManager.m_nStuntContestReward);
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.SPEED_DEMONS_COINS, "SPEED_DEMONS", Main.TweakablesManager.m_nSpeedDemonsReward);
		// Upgrade stats use the default multiplier of 1, so the stat value itself counts as coins.
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.PICKPOCKET_UPGRADE_COINS, "PICKPOCKET");
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.LUGGAGE_UPGRADE_COINS, "CASE_CRACKER");
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.FRUIT_UPGRADE_COINS, "FRUIT_JUICER");
		nCoinsEarnt += ProcessEvent(cSaveDataComponent_Stats.eStats.INFLATABLE_UPGRADE_COINS, "RUBBER_RECYCLER");
		m_EventData.Append(" }");
		VALVATOR.addEvent("race-bonuses", "gc", "coins", null, nCoinsEarnt, Main.SaveDataPlayer.Coins, null, null, m_EventData.ToString(), false);

		m_EventData.Clear();
		// One shared payload for the coin and flag events, built once and passed to both calls.
		string result = m_EventData.Append("{ \"RACE_ID\" : ").Append(Main.SaveDataPlayer.NumberOfRaces).Append(" }").ToString();
		VALVATOR.addEvent("race", "gc", "coins", null, m_nCoinsPickedUp, Main.SaveDataPlayer.Coins, null, null, result, false);
		VALVATOR.addEvent("race", "gc", "flags", null, m_nFlags, Main.SaveDataPlayer.Flags, null, null, result, false);
		// After a non-normal race type the next type is set up and the counter is set to -1. The
		// branch below then brings it to 0 either way, since it either increments or sets it to 0.
		if (Main.SaveDataPlayer.CurrentRaceType != Enums.eRaceTypes.NORMAL) {
			Main.RaceTypeManager.SetupNextRaceType(false);
			Main.SaveDataPlayer.RacesSinceNonNormalRaceType = -1;
			Main.SaveDataManager.SaveGame();
		}
		// The counter of races since a non-normal type only grows once enough successful races
		// have happened; until then it stays at 0.
		if (Main.SaveDataPlayer.NumberOfRaceSuccess > Main.TweakablesManager.m_nSuccessfulRacesForRaceTypes) {
			Main.SaveDataPlayer.RacesSinceNonNormalRaceType++;
		} else {
			Main.SaveDataPlayer.RacesSinceNonNormalRaceType = 0;
		}
		if (success) {
			SendRaceFinishedEvent(null, Main.SaveDataPlayer.CurrentRaceType, m_PlayerController.GetFinishPosition());
		} else {
			SendRaceFinishedEvent("crashed", Main.SaveDataPlayer.CurrentRaceType, null);
		}

		// Commits the per-race stats last, after every telemetry payload above has read them.
		Main.SaveDataStats.CommitStatsToSaveDataWithAchievements();
	}
	// ____________________________________________
	public void ProcessCloudSaveCriteria() {
		int racesBeforeAutomaticCloudSave = LookupRacesBeforeAutomaticCloudSave();

		// Example: with a lookup of 3, the combined local and cloud save happens once three or
		// more races have passed since the last acknowledged cloud save.
		bool needToSave = Main.SaveDataPlayer.NumberOfRacesSinceAcknowledgedCloudSave >= racesBeforeAutomaticCloudSave;
		if (needToSave) {
			Main.SaveDataPlayer.LocalAndCloudSave();
		}
	}
	// ____________________________________________
	private int LookupRacesBeforeAutomaticCloudSave() {
		object sharedTrackerMetagame;
		// Reads the threshold from the remote application config when the backend is ready. The
		// value is cast as a long and clamped to int.MaxValue. Without a ready backend or the key,
		// the threshold is 1, so the save is due after every race.
		if (Main.SDKManager.BackendConfigurationReady && Main.SDKManager.ApplicationConfig.TryGetValue("uSSR", out sharedTrackerMetagame) == true) {
			long metagameTracker = (long)sharedTrackerMetagame;
			if (metagameTracker < int.MaxValue) {
				return (int)metagameTracker;
			}
			return int.MaxValue;
		}
		return 1;
	}
	// ____________________________________________
	private int ProcessEvent(cSaveDataComponent_Stats.eStats stat, string trickName, int multiplier = 1) {
		// Scales the race's temporary stat by the reward multiplier; for example, 3 destroyed
		// items at 10 each gives 30. Only positive values are written to the payload, but the
		// value is always returned for the caller's total.
		int nValue = Main.SaveDataStats.GetStatAsInt(stat, cSaveDataComponent_Stats.eStatType.TEMP_STAT) * multiplier;
		if (nValue > 0) {
			m_EventData.Append(", \"");
			m_EventData.Append(trickName);
			m_EventData.Append("\" : ");
			m_EventData.Append(nValue);
		}
		return nValue;
	}
	// ____________________________________________
	public void RaceQuit() {
		// Same time-scale restore as in RaceComplete, and the pause flag is cleared too, so a quit
		// from the pause screen leaves the game unpaused.
		if (m_fTimeScale != 1f) {// should only happen if player loses whilst resuming, or if paused somehow and player gets off last box
			m_fResumeTransitionTimer = m_fResumeTransitionTime;
			m_bResuming = false;
			m_fTimeScale = 1f;
			Time.timeScale = m_fTimeScale;
			Time.fixedDeltaTime = 0.02f*m_fTimeScale;
		}
		m_bIsPaused = false;
		// FINISHED is set before teardown so Update stops advancing the race. ClearRace then sets
		// NONE.
		m_RaceState = eRaceStates.FINISHED;
		Main.TrackManager.StopGeneratingTrack();
		Main.TrackManager.ClearTrack();
		m_PlayerController.StopRacing();
		Main.AIManager.StopRacing();
		ClearRace();
		// Quitting a boss race while its island is selected steps the selection back one island,
		// as a lost boss race does.
		if (m_ActiveBossRace != Enums.eIsland.NONE && Main.SaveDataPlayer.IslandSelected == m_ActiveBossRace) {
			Main.SaveDataPlayer.IslandSelected = (Enums.eIsland)(m_ActiveBossRace - 1);
		}
		if (Main.SaveDataPlayer.CurrentRaceType != Enums.eRaceTypes.NORMAL) {
			Main.RaceTypeManager.SetupNextRaceType(false);
			Main.SaveDataPlayer.RacesSinceNonNormalRaceType = -1;
			Main.SaveDataManager.SaveGame();
		}
		if (Main.SaveDataPlayer.NumberOfRaceSuccess > Main.TweakablesManager.m_nSuccessfulRacesForRaceTypes) {
			Main.SaveDataPlayer.RacesSinceNonNormalRaceType++;
		} else {
			Main.SaveDataPlayer.RacesSinceNonNormalRaceType = 0;
		}
		Main.UIManager.HidePage(cPage.ePage.GAMEPLAY_SCREEN);
		Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
		// Sent after the race-type and counter updates, so it reports CurrentRaceType as it stands
		// after SetupNextRaceType has run.
		SendRaceFinishedEvent("cancel", Main.SaveDataPlayer.CurrentRaceType, null);
	}
	// ____________________________________________
	private void SendRaceFinishedEvent(string result, Enums.eRaceTypes raceType, int? position) {
		m_EventData.Clear();
		m_EventData.Append("{ \"RACE_ID\" : ").Append(Main.SaveDataPlayer.NumberOfRaces).Append(", ");
		m_EventData.Append("\"RACE_TYPE\" : ").Append(raceType.ToString()).Append(",");
		m_EventData.Append("\"collected\" : [");
		// Each temporary powerup stat is read in turn into the same variable and written as a
		// named entry, first the collected counts, then the available ones.
		int nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.SUBMARINE_COLLECTED, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"SUBMARINE\" : ").Append(nDamageCount).Append("], ");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GLIDER_COLLECTED, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"GLIDER\" : ").Append(nDamageCount).Append("], ");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.MAGNET_COLLECTED, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"MAGNET\" : ").Append(nDamageCount).Append("], ");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.COIN_DOUBLER_COLLECTED, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"COIN DOUBLER\" : ").Append(nDamageCount).Append("],");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.RANDOM_COLLECTED, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"RANDOM\" : ").Append(nDamageCount).Append("]],");
		m_EventData.Append("\"available\" : [");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.SUBMARINE_AVAILABLE, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"SUBMARINE\" : ").Append(nDamageCount).Append("], ");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.GLIDER_AVAILABLE, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"GLIDER\" : ").Append(nDamageCount).Append("], ");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.MAGNET_AVAILABLE, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"MAGNET\" : ").Append(nDamageCount).Append("], ");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.COIN_DOUBLER_AVAILABLE, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"COIN DOUBLER\" : ").Append(nDamageCount).Append("],");
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.RANDOM_AVAILABLE, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("[\"RANDOM\" : ").Append(nDamageCount).Append("]],");
		// Slots 1 and 2 are the two AI finish times. They are written in whole milliseconds, e.g.
		// 12.345 s becomes 12345, and left out when 0 because that racer never finished.
		float fTime = m_FinalRaceTime[1];
		if (fTime > 0f) {
			m_EventData.Append("\"opponent 1\" : ").Append((int)(fTime * 1000f)).Append(",");
		}
		fTime = m_FinalRaceTime[2];
		if (fTime > 0f) {
			m_EventData.Append("\"opponent 2\" : ").Append((int)(fTime * 1000f)).Append(",");
		}
		nDamageCount = Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.DESTRUCTIBLES_HIT, cSaveDataComponent_Stats.eStatType.TEMP_STAT);
		m_EventData.Append("\"slowdowns\" : ").Append(nDamageCount);
		m_EventData.Append(" }");
		// Callers pass "crashed" or "cancel" for non-finishes. Only a finished race reaches this,
		// where first place is reported as "win" and anything else as "lose".
		if (string.IsNullOrEmpty(result)) {
			result = position == 1 ? "win" : "lose";
		}
		// The jetski index is sent one-based, and the duration is m_fRacingTime truncated to whole
		// seconds.
		VALVATOR.addEvent("finish", "race", Main.SaveDataPlayer.CharacterEquipped.ToString(), result, ((int)Main.SaveDataPlayer.JetskiEquipped + 1), position, Main.SaveDataPlayer.IslandSelected.ToString(), (long)m_fRacingTime, m_EventData.ToString(), false);
	}
	// ____________________________________________
	public void InstantRetry() {
		// Rebuilds a race in place: tears down the current one, runs RaceStarting, regenerates the
		// track, then repeats CountdownComplete's steps directly, so the countdown is skipped.
		m_RaceState = eRaceStates.FINISHED;
		Main.TrackManager.StopGeneratingTrack();
		Main.TrackManager.ClearTrack();
		m_PlayerController.StopRacing();
		Main.AIManager.StopRacing();
		ClearRace();
		RaceStarting();
		Main.TrackManager.GenerateInitialTrack();
		// RaceStarting leaves ON_YOUR_MARKS; setting RACING here bypasses the countdown guard.
		m_RaceState = eRaceStates.RACING;
		m_PlayerController.StartRacing();
		Main.AIManager.StartRacing();
		Main.GameManager.StartState(cGameManager.eState.PLAYING);
		Main.TrackManager.MovingObjects(true);
	}
	// ____________________________________________
	public void ClearRace() {
		m_RaceState = eRaceStates.NONE;

		// Resets the player with difficulty 0; RaceStarting applies the real difficulty on the
		// next race.
		m_PlayerController.ResetPlayer(0);
		Main.AIManager.ResetAI();
	}

	// ____________________________________________
	public void PauseGame() {
		// Repeated pause requests are ignored, so the pause screen and audio pause are applied
		// only once.
		if (m_bIsPaused) {
			return;
		}
		Main.UIManager.ShowPage(cPage.ePage.PAUSE_SCREEN);
		// A time scale of 0 freezes scaled time and physics. Update also returns early while
		// m_bIsPaused is set.
		m_fTimeScale = 0f;
		Time.timeScale = m_fTimeScale;
		Main.AudioManager.PauseIngameSounds(true);
		AudioListener.pause = true;
		Main.FatApp.EnableScreenEdgeProtection(false);
		m_bIsPaused = true;
		m_bResuming = false;
	}
	// ____________________________________________
	public void ResumeGame() {
		// Does not restore Time.timeScale itself. It starts the ramp that Update drives from real
		// time, so gameplay speeds back up over m_fResumeTransitionTime.
		if (!m_bIsPaused) {
			return;
		}
		Main.UIManager.HidePage(cPage.ePage.PAUSE_SCREEN);
		Main.AudioManager.PauseIngameSounds(false);
		AudioListener.pause = false;
		Main.FatApp.EnableScreenEdgeProtection(true);

		m_bIsPaused = false;
		m_bResuming = true;
		m_fResumeTransitionTimer = 0f;
		m_fResumingLastTime = Time.realtimeSinceStartup;
	}
	// ____________________________________________
	private void OnApplicationPause(bool bPause) {
		// bPause false means the application is returning to the foreground. A racing game that
		// was not already paused is paused then. During the introduction race there is no pause
		// screen: time is frozen and the resume ramp starts at once.
		if (!bPause && !m_bIsPaused && m_RaceState == eRaceStates.RACING) {
			if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION)) {
				PauseGame();
			} else {
				m_fTimeScale = 0f;
				Time.timeScale = m_fTimeScale;
				m_bResuming = true;
				m_fResumeTransitionTimer = 0f;
				m_fResumingLastTime = Time.realtimeSinceStartup;
			}
		}
	}
	// ____________________________________________
	public void StartRadialAttack(Enums.eAIPlayers player) {
		// Does nothing if the attacker's radial attack is already active. Otherwise it activates
		// the attack for the attacker's slot and marks the other two controllers as attackable by
		// that player.
		int nIndex = (int)player + 1;
		if (!m_PlayerControllers[nIndex].m_RadialAttack.IsActive()) {
			for (int i = 0; i < 3; i++) {
				if (i == nIndex) {
					m_PlayerControllers[i].m_RadialAttack.SetActive(true);
				} else {
					m_PlayerControllers[i].SetCanBeRadialAttacked(player, true);
				}
			}
		}
	}
	// ____________________________________________
	public void StopRadialAttack(Enums.eAIPlayers player) {
		int nIndex = (int)player + 1;
		// Runs without an active check, so it can be called when no attack is running; it
		// deactivates the attack and clears the attackable mark on the other two controllers.
		for (int i = 0; i < 3; i++) {
			if (i == nIndex) {
				m_PlayerControllers[i].m_RadialAttack.SetActive(false);
			} else {
				m_PlayerControllers[i].SetCanBeRadialAttacked(player, false);
			}
		}
	}
	// ____________________________________________
	public Vector3 GetLastAlivePlayerPosition() {
		// Starts from slot 0 whether or not it is racing, then takes any racing controller in
		// slots 1 and 2 that is further back in z. The result is the rearmost position among them.
		Vector3 result = m_PlayerControllers[0].transform.position;
		for (int i = 1; i < 3; i++) {
			if (m_PlayerControllers[i].IsRacing()) {
				if (m_PlayerControllers[i].transform.position.z < result.z) {
					result = m_PlayerControllers[i].transform.position;
				}
			}
		}
		return result;
	}
}
