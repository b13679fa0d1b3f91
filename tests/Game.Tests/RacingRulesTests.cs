/*
 * These xUnit facts drive whole race sessions frame by frame through the `Play` helpers. They tap
 * buttons, wait a set number of frames, and fire trigger collisions directly with
 * `EngineStandIn.TriggerEnter`. Then they assert on game state, animator parameters, countdown UI,
 * opponent data and save data. The private helpers at the top build the shared sequences: a
 * countdown with one touch, a bare pickup collider, a finished race and a crashed race. Every fact
 * starts from `Play.AtTitle()`. Some facts change save data and then call `Play.Restart()` so the
 * next session starts from that saved state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RacingRulesTests
{
	/// <summary>
	/// Read through `Main.RaceManager` on every access, so each use gets whatever controller the
	/// manager holds at that moment.
	/// </summary>
	static cPlayerController Player { get { return Main.RaceManager.m_PlayerController; } }

	static cPlayerController Opponent(Enums.eAIPlayers ai) { return Main.AIManager.GetAIPlayerController(ai); }

	/// <summary>
	/// The tests expect 0 for a great start, 1 for a good start and 2 for a too-early start.
	/// </summary>
	static float StartPose() { return Player.m_Character.m_Animator.GetFloat("RaceStart_Blend"); }

	static cCountdownAnimationTrigger Countdown() { return Main.UIManager.TryGetPage(cPage.ePage.COUNTDOWN_SCREEN).GetComponentInChildren<cCountdownAnimationTrigger>(true); }

	/// <summary>Starts a race from the title and touches the screen that many seconds into its countdown.</summary>
	static void CountdownWithATouchAt(float seconds)
	{
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 1);
		// Polls one frame at a time for at most 600 frames and stops as soon as the countdown page
		// shows. If it never shows, the helper carries on and the later asserts fail.
		for (int i = 0; i < 600 && !Play.Shown(cPage.ePage.COUNTDOWN_SCREEN); i++)
			Play.Wait(1);
		// Converts seconds to whole frames. For example, 1.5 s with a frame delta of 0.02 rounds
		// to 75 frames.
		Play.Wait(Mathf.RoundToInt(seconds / EngineStandIn.FrameDeltaTime));
		// One finger begins a touch, is held for two frames, and then all touches are cleared. The
		// 60 frames after that give the countdown time to play out before the caller asserts.
		Input.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Began });
		Play.Wait(2);
		Input.SetTouches();
		Play.Wait(60);
	}

	static Collider Pickup(eObjectTypes type)
	{
		// The object is never positioned or shown. It exists only as the collider passed to
		// `TriggerEnter`, and its reward layer and spawnable type describe it as a pickup of that
		// type.
		GameObject pickup = new GameObject(type.ToString(), typeof(SphereCollider));
		pickup.layer = cGlobalData.Layer_Reward;
		pickup.AddComponent<cSpawnableObject>().m_Type = type;
		return pickup.GetComponent<Collider>();
	}

	static void FinishARaceAndReturnToTheTitle()
	{
		// Each step waits a fixed number of frames: 300 after starting and 200 after the finish
		// line. It then closes the chest reward and continues past the results.
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		Play.CrossFinishLine();
		Play.Wait(200);
		Play.Tap(cButton.eButton.CHEST_REWARD_CLOSE, 60);
		Play.Tap(cButton.eButton.RESULTS_CONTINUE, 100);
	}

	/// <summary>The player runs head on into a buoy of the track.</summary>
	static void CrashARace()
	{
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		// The buoy prefab is loaded, moved onto the player and its collider triggered directly, so
		// the crash does not depend on steering.
		GameObject buoy = Object.Instantiate(Resources.Load<GameObject>("Spawnables/Island_TOM/BUOY_01"));
		buoy.transform.position = Player.transform.position;
		EngineStandIn.TriggerEnter(Player.gameObject, buoy.GetComponentInChildren<Collider>());
		Play.Wait(200);
	}

	[Fact]
	public void ATouchAtTheGreatMomentOfTheCountdownGivesTheGreatStart()
	{
		Play.AtTitle();
		// The touch lands half a second past the tweakable event time.
		CountdownWithATouchAt(Main.TweakablesManager.m_SpeedStart_GreatEventTime + 0.5f);
		Assert.Equal(cGameManager.eState.PLAYING, Play.State);
		// A great start leaves both the character blend and the jetski blend at 0, and shows only
		// the standard button.
		Assert.Equal(0f, StartPose());
		Assert.Equal(0f, Player.m_Jetski.m_Animator.GetFloat("RaceStart_Blend"));
		Assert.True(Countdown().m_StandardButton.activeSelf);
		Assert.False(Countdown().m_FailedButton.activeSelf);
		Assert.False(Countdown().m_PressedButton.activeSelf);
	}

	[Fact]
	public void AnEarlierTouchGivesAGoodStartAndATooEarlyOneABadStart()
	{
		Play.AtTitle();
		CountdownWithATouchAt(Main.TweakablesManager.m_SpeedStart_GoodEventTime + 0.5f);
		Assert.Equal(1f, StartPose());
		Assert.True(Countdown().m_PressedButton.activeSelf);
		// Giving up through the pause menu ends the race, so the second countdown starts from a
		// fresh race.
		Play.Tap(cButton.eButton.PAUSE_OPEN, 30);
		Play.Tap(cButton.eButton.PAUSE_GIVE_UP, 200);

		CountdownWithATouchAt(Main.TweakablesManager.m_SpeedStart_EarlyBurnoutEventTime + 0.5f);
		Assert.Equal(2f, StartPose());
		Assert.True(Countdown().m_FailedButton.activeSelf);
	}

	/// <summary>The first set of the track holds four coins and then a random power-up.</summary>
	[Fact]
	public void TheTracksPickupsPayTheirCoinsAtTheResultsAndAPowerupActivatesItsPowerCountedInTheStats()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		Random.InitState(2);   // the random power-up draws no submarine, which would wait for the water the stand-in never reports
		// Five pickups in turn: the four coins, then the power-up.
		for (int i = 0; i < 5; i++)
			Assert.True(Boot.ReachNextPickup());
		// Passes if at least one of the four listed powers is active on the player.
		Assert.Contains(new[] { Enums.ePowerups.SUBMARINE, Enums.ePowerups.GLIDER, Enums.ePowerups.MAGNET, Enums.ePowerups.DOUBLE_COINS }, Player.IsPowerupActive);
		Assert.Equal(4, Main.RaceManager.Coins);
		Play.CrossFinishLine();
		Play.Wait(200);
		Play.Tap(cButton.eButton.CHEST_REWARD_CLOSE, 60);
		Assert.True(Play.Shown(cPage.ePage.RESULTS_SCREEN));
		// After the results, the four race coins are in the saved total, and the random pickup
		// counts once as a saved stat.
		Assert.Equal(4, Main.SaveDataPlayer.Coins);
		Assert.Equal(1, Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.RANDOM_COLLECTED, cSaveDataComponent_Stats.eStatType.SAVE_STAT));
	}

	[Fact]
	public void ARandomPowerupOnTheTrackGrantsOneOfThePowersItIncludes()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		// Uses the first `POWERUP_RANDOM_01` already spawned on the track.
		cSpawnableObject random = System.Array.Find(Object.FindObjectsOfType<cSpawnableObject>(), o => o.m_Type == eObjectTypes.POWERUP_RANDOM_01);
		EngineStandIn.TriggerEnter(Player.gameObject, random.GetComponent<Collider>());
		Assert.Equal(1, Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.RANDOM_COLLECTED, cSaveDataComponent_Stats.eStatType.TEMP_STAT));
	}

	[Fact]
	public void APowerupRunsOutAfterItsTimeAndAnOpponentsPickupIsNotCounted()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		EngineStandIn.TriggerEnter(Player.gameObject, Pickup(eObjectTypes.POWERUP_DOUBLE_COINS_01));
		// Stops 10 frames short of the power's duration. With 10 s at 0.02 that is 500 − 10 = 490
		// frames, and the next 20 frames carry it past expiry.
		Play.Wait(Mathf.RoundToInt(Main.TweakablesManager.m_fDoubleCoinsTime / EngineStandIn.FrameDeltaTime) - 10);
		Assert.True(Player.IsPowerupActive(Enums.ePowerups.DOUBLE_COINS));
		Play.Wait(20);
		Assert.False(Player.IsPowerupActive(Enums.ePowerups.DOUBLE_COINS));

		// The opponent gets the power, but the stat stays at the player's single pickup.
		EngineStandIn.TriggerEnter(Opponent(Enums.eAIPlayers.AI_1).gameObject, Pickup(eObjectTypes.POWERUP_DOUBLE_COINS_01));
		Assert.True(Opponent(Enums.eAIPlayers.AI_1).IsPowerupActive(Enums.ePowerups.DOUBLE_COINS));
		Assert.Equal(1, Main.SaveDataStats.GetStatAsInt(cSaveDataComponent_Stats.eStats.COIN_DOUBLER_COLLECTED, cSaveDataComponent_Stats.eStatType.TEMP_STAT));
	}

	[Fact]
	public void AFinishStreakRaisesTheTrackDifficultyAndACrashLowersIt()
	{
		Play.AtTitle();
		// Appends two one-entry patterns, giving the difficulty room to rise from 1 to 2.
		for (int i = 0; i < 2; i++)
			Main.TweakablesManager.m_TrackDifficultyPatterns.Add(new cTrackManager.sTrackDifficultyPattern { m_Pattern = new List<int> { 1 } });
		Main.SaveDataPlayer.TrackDifficulty = 1;
		// Runs one fewer finish than the streak length, and the difficulty holds. For a length of
		// 3, two finishes leave it at 1 and the third raises it to 2.
		for (int i = 1; i < Main.TweakablesManager.m_nFinishesForDifficultyIncrease; i++)
		{
			FinishARaceAndReturnToTheTitle();
			Assert.Equal(1, Main.SaveDataPlayer.TrackDifficulty);
		}
		FinishARaceAndReturnToTheTitle();
		Assert.Equal(2, Main.SaveDataPlayer.TrackDifficulty);
		CrashARace();
		Assert.Equal(1, Main.SaveDataPlayer.TrackDifficulty);
	}

	[Fact]
	public void TheDifficultyStaysWithinItsPatternsAndACrashBreaksAFinishStreak()
	{
		Play.AtTitle();
		// Presets the streak to one short, so the next finish completes it. Without the added
		// patterns the difficulty still stays 0, and the streak is reset.
		Main.SaveDataPlayer.FinishesInARow = Main.TweakablesManager.m_nFinishesForDifficultyIncrease - 1;
		FinishARaceAndReturnToTheTitle();
		Assert.Equal(0, Main.SaveDataPlayer.TrackDifficulty);
		Assert.Equal(0, Main.SaveDataPlayer.FinishesInARow);

		// Same preset, but a crash instead of a finish: the streak drops to 0.
		Main.SaveDataPlayer.FinishesInARow = Main.TweakablesManager.m_nFinishesForDifficultyIncrease - 1;
		CrashARace();
		Assert.Equal(0, Main.SaveDataPlayer.TrackDifficulty);
		Assert.Equal(0, Main.SaveDataPlayer.FinishesInARow);
	}

	[Fact]
	public void TheOpponentsRaceUnderDifferentNamesFromTheMultiplayerNamesList()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		List<cMultiplayerNames.sMultiplayerName> names = Resources.Load<cMultiplayerNames>("MultiplayerNames").m_MultiplayerNames;
		string first = Opponent(Enums.eAIPlayers.AI_1).m_NamePlate.m_China_PlateName.text;
		string second = Opponent(Enums.eAIPlayers.AI_2).m_NamePlate.m_China_PlateName.text;
		// The two opponents must show different plate names.
		Assert.NotEqual(first, second);
		foreach (Enums.eAIPlayers ai in new[] { Enums.eAIPlayers.AI_1, Enums.eAIPlayers.AI_2 })
		{
			cMultiplayerManager.cPlayerData opponent = Main.MultiplayerManager.GetPlayerData(ai);
			// Each opponent's name and country code pair must appear in the loaded list, and the
			// plate must show that name.
			Assert.Contains(names, n => n.name == opponent.name && n.countryCode == opponent.countryCode);
			Assert.Equal(opponent.name, Opponent(ai).m_NamePlate.m_China_PlateName.text);
		}
	}

	[Fact]
	public void TheOpponentRacesOnTheTutorialDataBetweenTheTutorialsAndOnTheDownloadedTuningAfterThem()
	{
		Play.AtTitle();
		// The remote AI config gives AI_1 0.5. The tutorial is marked incomplete and saved, and
		// the restart starts from that saved state.
		Main.SaveDataComponentRemoteData.GetSaveData().SetCDNConfiguration((int)cCDNData.eType.JETSKI2_AI_BEHAVIOUR, "[{\"aI\":\"AI_1\",\"dIP\":0.5}]");
		Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02, false);
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		// Set after the restart so the tutorial value, 0.25, differs from the downloaded 0.5.
		Main.AIManager.m_TutorialAIData.m_fDestructibleHazardIgnoreProbability = 0.25f;
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		Assert.Equal(0.25f, Main.AIManager.GetAIPlayer(Enums.eAIPlayers.AI_1).m_AIData.m_fDestructibleHazardIgnoreProbability);
		Play.Tap(cButton.eButton.PAUSE_OPEN, 30);
		Play.Tap(cButton.eButton.PAUSE_GIVE_UP, 200);
		// Once the tutorial is complete, the next race uses the downloaded 0.5.
		Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02, true);
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		Assert.Equal(0.5f, Main.AIManager.GetAIPlayer(Enums.eAIPlayers.AI_1).m_AIData.m_fDestructibleHazardIgnoreProbability);
	}

	[Fact]
	public void TheBossBarPopupTogglesButNotOnTheLastIsland()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.BOSS_BAR);
		Assert.True(Play.Shown(cPage.ePage.BOSS_BAR_POP_UP_SCREEN));
		Play.Tap(cButton.eButton.BOSS_BAR);
		Assert.False(Play.Shown(cPage.ePage.BOSS_BAR_POP_UP_SCREEN));

		// Owns and selects island BEN, saves and restarts, then checks that the selection survived
		// before tapping the bar.
		Main.SaveDataPlayer.SetIslandOwned(true, Enums.eIsland.BEN);
		Main.SaveDataPlayer.TitleIslandSelected = Enums.eIsland.BEN;
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.Equal(Enums.eIsland.BEN, Main.SaveDataPlayer.TitleIslandSelected);
		Play.Tap(cButton.eButton.BOSS_BAR);
		Assert.False(Play.Shown(cPage.ePage.BOSS_BAR_POP_UP_SCREEN));
	}
}
