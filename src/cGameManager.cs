/*
 * Drives the game's top-level flow as a state machine. Awake repairs save data and fills the
 * random-island bag, Start picks the intro or the title screen, and StartState runs the entry work
 * for each eState, mostly by showing or hiding UI pages through Main.UIManager. Moves between
 * states usually go through TransitionToState, which stores the target, enters TRANSITION and
 * shows the transition page; Update counts the timer down and, once any pending asset unload is
 * done, calls StartState with the stored target. ConfigureTitleScreen decides, in a fixed priority
 * order, which popup or presentation replaces the title screen. The PageTransition callbacks react
 * to pages animating in and out by starting tutorial steps, tidying up after a race and forwarding
 * page events to the banner adverts and other helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using ElneRex;

public class cGameManager : MonoBehaviour
{
	/// <summary>
	/// States that StartState can enter; only some have a case there, and Update acts only on
	/// TRANSITION. NONE is the starting value of m_State and of both transition fields.
	/// </summary>
	public enum eState
	{
		LOADING,
		SHOWING_POPUP,
		CHARACTER_SELECT_DISPLAY,
		NEWS_SCREEN,
		SHOWING_ADS,
		ADS_SHOW_INTERSTITIAL_THEN_CARRY_ON,
		ADS_FOLLOW_ON_STATE,
		TRANSITION,
		FREE_GIFT_ENTER,
		INTRO_SCENE,
		TITLE_SCREEN,
		PREPARING_RACE,
		LEVEL_STARTING,
		PLAYING,
		LEVEL_COMPLETE,
		JETSKI_SELECT,
		CHESTS_SCREEN,
		BUILD_SCREEN,
		RESULTS_SCREEN,
		JETSKI_CUSTOMISATION,
		NONE,
	};

	/// <summary>
	/// Minimum time in seconds that the TRANSITION state lasts. TransitionToState copies it into
	/// m_TransitionTimer, and Update counts that down in unscaled time.
	/// </summary>
	public float m_TransitionTime = 1.0f;

	public eState m_State = eState.NONE;

	/// <summary>
	/// Remaining transition time. It is zero outside a transition, and IsTransitioning reads it.
	/// </summary>
	float m_TransitionTimer = 0.0f;

	/// <summary>
	/// State that Update starts once the transition finishes; set by TransitionToState.
	/// </summary>
	[HideInInspector]
	public eState m_TransitionToState = eState.NONE;
	/// <summary>
	/// State that was current when TransitionToState was called, captured before m_State becomes
	/// TRANSITION.
	/// </summary>
	[HideInInspector]
	public eState m_TransitionFromState = eState.NONE;

	/// <summary>
	/// Pending unload started by TransitionToState when cleanup is requested. Update keeps the
	/// transition open until it reports done, and it stays null if no cleanup was ever requested.
	/// </summary>
	private UnityEngine.AsyncOperation	m_AsyncUnloadResources = null;
	/// <summary>
	/// True until the title screen is first shown this run. It lets the name entry popup appear
	/// over the title on the first showing only; on later showings that popup hides the title.
	/// </summary>
	private bool m_bTitleScreenfirstTimeThisSession = true;
	private bool m_UsesNativeRateMeDialog = false;
    /// <summary>
    /// Set by QueueRequestNotifications and consumed when the allow notifications page finishes
    /// hiding.
    /// </summary>
    private bool m_RequesrNotifications = false;

    /// <summary>
    /// Bag of islands for random race selection. Awake fills it when the tweakable is on, and
    /// TransitionToState draws from it.
    /// </summary>
    private cShuffleBag<Enums.eIsland> m_RandomRaceIsland = new cShuffleBag<Enums.eIsland>(16);

    // Use this for initialization
    void Awake ()
	{
		// destroy any old world data - presuming this is a restart
		for(int i = transform.childCount - 1; i >= 0; --i)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		// Register this instance in Main before the init and SDK calls that follow.
		Main.GameManager = this;

		Main.ClassInitialised( this );

		Main.SDKManager.GameIsWaking();

		// create the country flag manager
		Main.CountryFlags = new cCountryFlagManager();

		// The first boot time is written only once; later launches keep the stored value.
		if(!PlayerPrefs.HasKey("FirstBootTime"))
		{
			PlayerPrefs.SetString("FirstBootTime", System.DateTime.Now.ToString());
		}
		// The per-session run count is reset on every launch.
		PlayerPrefs.SetInt("prefs_key_runs_per_session", 0);

        // Select a real island now that the Beach was starter
        Enums.eIsland selectedIsland = Main.SaveDataPlayer.TitleIslandSelected;
		// If the stored title island isn't owned, scan from the highest island index down to 0 and
		// use the first owned one for both title and race selection. If no island is owned, the
		// save data is left unchanged.
		if( !Main.SaveDataPlayer.GetIslandOwned( selectedIsland ) )
		{
			for( int i = (int)Enums.eIsland.COUNT-1; i >= 0; --i )
			{
				selectedIsland = (Enums.eIsland)i;
				if(Main.SaveDataPlayer.GetIslandOwned( selectedIsland ))
				{
					Main.SaveDataPlayer.TitleIslandSelected = selectedIsland;
					Main.SaveDataPlayer.IslandSelected = selectedIsland;
					break;
				}
			}
		}

		// Sanity check - if we're not in FTUE but the build FTUE flag is off, then turn it back on
		if(!Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.BUILD ))
		{
			// Any island with a house or props upgrade above zero shows that the build step was
			// done, so the BUILD tutorial is marked complete. The first such island ends the scan.
			for(int i = 0; i < (int)Enums.eIsland.COUNT; ++i)
			{
				Enums.eIsland island = (Enums.eIsland)i;
				Enums.eIslandUpgrade hopeLevel = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(island);
				Enums.eIslandUpgrade wishLevel = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel(island);
				if(hopeLevel > 0 || wishLevel > 0)
				{
					Main.SaveDataPlayer.SetFTUETypeComplete( Enums.eFTUETypes.BUILD, true );
					break;
				}
			}
		}

		// Sanity check - if we're in FTUE and the jetski upgrade hasn't been completed, then set the title island back to the beach 
		if(!Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.UPGRADE_JETSKI ))
		{
			// This runs after the owned-island fallback above, so during this tutorial it
			// overrides whatever island was chosen there.
			Main.SaveDataPlayer.TitleIslandSelected = Enums.eIsland.TOM;
			Main.SaveDataPlayer.IslandSelected = Enums.eIsland.TOM;
		}

        // Fill the shuffle bag with every island index from 0 to COUNT-1. Ownership is checked
        // only when drawing from the bag.
        if (Main.TweakablesManager.m_bRandomRaceIsland)
        {
            for (int i = 0; i < (int)Enums.eIsland.COUNT; ++i)
            {
                m_RandomRaceIsland.Add((Enums.eIsland)i);
            }
        }
    }

	void Start()
	{
		Main.UIManager.ShowPage( cPage.ePage.PICKUP_OVERLAY_SCREEN );
		// On the intro path, StartState creates the scene, and the island is selected now only
		// when the intro won't create it at its end. Without the intro, the island is selected and
		// the camera moved before the title state is entered.
		if( Main.IntroScene.ShouldShow() )
		{
			VALVATOR.disableAdTracking( false );
			StartState( eState.INTRO_SCENE );

			// I think this is for the intro
			if( !Main.IntroScene.m_CreateIslandAtEnd )
			{
				Main.IslandManager.SetIslandSelected( Main.SaveDataPlayer.TitleIslandSelected, false );
			}
		}
		else
		{
			Main.IslandManager.SetIslandSelected( Main.SaveDataPlayer.TitleIslandSelected, false );

			Main.Camera.MoveToIsland();
			StartState( eState.TITLE_SCREEN );
		}

		Main.TimeManager.StartGame();

		// Check for leaderboard chest
		if( Main.SaveDataPlayer.GetChestTypeFromSlot( Enums.eChestSlot.SLOT_LEADERBOARD ) != Enums.eChestType.NOT_SET )
		{
			// A chest still stored in the leaderboard slot is opened straight away, as a free
			// chest, through the celebration screen.
			Main.MetagameManager.SetSlotToOpen( Enums.eChestSlot.SLOT_LEADERBOARD, Enums.eChestSource.FREE );
			Main.CelebrationScreen.OpenChest();
		}
	}

	/// <summary>
	/// Sets m_State first, then runs the entry work for the new state. The previous state is not
	/// checked, and states without a case only change m_State. It is called directly for immediate
	/// changes and by Update at the end of a transition.
	/// </summary>
	public void StartState( eState newState )
	{
		eState prevState = m_State;
		m_State = newState;

		switch( newState )
		{

		case eState.INTRO_SCENE:
		{
			Main.IntroScene.Create();

			// Cloud save check moved to intro scene
			Main.SaveDataPlayer.TryColdStartCloudSave();

			// The age gate page takes over when either check requires it; AgeGateClosed later
			// plays the intro.
			if( MustShowAgeGate() )
			{
				Main.UIManager.ShowPage( cPage.ePage.AGE_GATE_SCREEN );
			}
			else
			{
				Main.IntroScene.Play();
			}

		} break;

		case eState.TITLE_SCREEN:
		{
			// Entering the title returns the player's character to its pool. ConfigureTitleScreen
			// then chooses between the title and any popup that must come first.
			Main.RaceManager.m_PlayerController.ReturnCharacterToPool();

			ConfigureTitleScreen( false );

			Main.AudioManager.PlayMusic( cAudioManager.eMusic.MENU );
			Main.FatApp.EnableScreenEdgeProtection( false );

		} break;

		case eState.PREPARING_RACE:
		{
			Main.IntroScene.Destroy();
			Main.AudioManager.StopVO();

			Main.MetagameManager.UpdateSpeedModeSettings( -1 );

			Main.MetagameManager.UpdateCameraModeSettings( -1 );

			Enums.eRaceTypes raceType = Main.SaveDataPlayer.CurrentRaceType;
			Main.SaveDataPlayer.UseRaceType( raceType );

			// Fog and track length come from the quality settings, so each race uses the current
			// quality level's values.
			UnityEngine.Vector2 fogDist = Main.QualityManager.GetFogDistance();
			RenderSettings.fogStartDistance = fogDist.x;
			RenderSettings.fogEndDistance = fogDist.y;

			// track length
			Main.TrackManager.m_fTrackLengthTarget = (float)Main.QualityManager.GetTrackDistance();

			// Hide the island and move the camera to the race before the track is generated below.
			Main.IslandManager.SetIslandEnabled( false );
			Main.Camera.MoveToRace();

			Main.IslandManager.UpdateSettings();
			Main.MultiplayerManager.SetupPlayerData();

			// Which title page is up depends on the UPGRADE_JETSKI tutorial, as chosen in
			// ConfigureTitleScreen, so the matching page is hidden here.
			if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.UPGRADE_JETSKI ) )
			{
				Main.UIManager.HidePage( cPage.ePage.AGE_GATE_SCREEN );
				Main.UIManager.HidePage( cPage.ePage.TITLE_FTUE_SCREEN );
			}
			else
			{
				Main.UIManager.HidePage( cPage.ePage.TITLE_SCREEN );
			}
			Main.UIManager.HidePage( cPage.ePage.BOSS_BAR_SCREEN );


			Main.RaceManager.RaceStarting();
			Main.TrackManager.GenerateInitialTrack();

			Main.Camera.PlayStartLineAnimation();

			// Set visibility of AI
			if( Main.RaceManager.m_ActiveBossRace == Enums.eIsland.NONE )
			{
				if( Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.RACING_INTRODUCTION ) )
				{
					Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_1 ).SetPlayerVisible(true);
					Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_2 ).SetPlayerVisible(true);
				}
			}
			else
			{
				Main.AIManager.GetAIPlayerController( Enums.eAIPlayers.AI_1 ).SetPlayerVisible(true);
			}

			// LEVEL_STARTING is entered right away, nested inside this call, so m_State is already
			// LEVEL_STARTING when the ambient and music lines below run.
			StartState( eState.LEVEL_STARTING );

			Main.AudioManager.StopAmbient( 0.0f );
			PlayCurrentIslandMusic();
		} break;

		case eState.LEVEL_STARTING:
		{
			Main.UIManager.HidePage( cPage.ePage.RACEENTRY_SCREEN );
			Main.UIManager.HidePage( cPage.ePage.BOSSRACEENTRY_SCREEN );

			// Until the racing introduction is complete, the countdown is skipped and the race
			// manager is told it finished at once.
			if( Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.RACING_INTRODUCTION ) )
			{
				Main.UIManager.ShowPage( cPage.ePage.COUNTDOWN_SCREEN );
			}
			else
			{
				Main.RaceManager.CountdownComplete();
			}

			// Screen edge protection stays on from race start until LEVEL_COMPLETE or the title
			// turns it off.
			Main.FatApp.EnableScreenEdgeProtection( true );
		} break;
		
		case eState.PLAYING:
		{
			Main.UIManager.HidePage( cPage.ePage.COUNTDOWN_SCREEN );

			// The prerendered ocean setting is applied only to normal races, not boss races.
			if( Main.RaceManager.m_ActiveBossRace == Enums.eIsland.NONE )
			{
				Main.PhasedRender.SetPrerenderedOceanEnable( Main.QualityManager.GetUsePrerenderedOcean() );
			}

			Main.UIManager.ShowPage( cPage.ePage.GAMEPLAY_SCREEN );
		} break;

		case eState.LEVEL_COMPLETE:
		{
			Main.ScreenEventHelper.LastButton = null;

			// The chest reward page comes first when a chest was awarded. The racing introduction
			// race is the exception and always goes straight to results.
			if( Main.ResultsScreen.m_LastCompletedRaceFTUE != Enums.eFTUETypes.RACING_INTRODUCTION && 
				Main.RaceManager.m_AwardedChestType != Enums.eChestType.NOT_SET )
			{
				Main.UIManager.ShowPage( cPage.ePage.CHEST_REWARD_SCREEN );
			}
			else
			{
				Main.UIManager.ShowPage( cPage.ePage.RESULTS_SCREEN );
			}

			Main.FatApp.EnableScreenEdgeProtection( false );

			Main.MetagameManager.UpdateSpeedModeSettings( 0 );

			Main.MetagameManager.UpdateCameraModeSettings( 0 );
		} break;

		case eState.CHARACTER_SELECT_DISPLAY:
		{
			Main.UIManager.ShowPage( cPage.ePage.CHARACTER_SELECT_SCREEN );

		} break;
		
		case eState.JETSKI_SELECT:
		{
			Main.UIManager.ShowPage( cPage.ePage.JETSKI_SELECT_SCREEN );
		} break;

		case eState.CHESTS_SCREEN:
		{
			// When the title page isn't up, this screen was reached from elsewhere, so the island,
			// camera and menu music are restored as they are on the title.
			if( !Main.UIManager.IsPageActive( cPage.ePage.TITLE_SCREEN ) )
			{
				Main.IslandManager.SetIslandEnabled( true );
				Main.Camera.MoveToIsland();

				Main.AudioManager.PlayMusic( cAudioManager.eMusic.MENU );
			}

			Main.UIManager.ShowPage( cPage.ePage.CHESTS_SCREEN );
		} break;

		case eState.BUILD_SCREEN:
		{
			if( !Main.UIManager.IsPageActive( cPage.ePage.TITLE_SCREEN ) )
			{
				Main.IslandManager.SetIslandEnabled( true );
				Main.Camera.MoveToIsland();

				Main.AudioManager.PlayMusic( cAudioManager.eMusic.MENU );
			}

			Main.UIManager.ShowPage( cPage.ePage.BUILD_SCREEN );

			// The boss bar is refreshed only when it isn't already showing, then shown in either
			// case.
			if( !Main.UIManager.IsPageActive( cPage.ePage.BOSS_BAR_SCREEN ) )
			{
				Main.BossBarScreen.Refresh();
			}

			Main.UIManager.ShowPage( cPage.ePage.BOSS_BAR_SCREEN );

		} break;

		case eState.JETSKI_CUSTOMISATION:
		{
			Main.UIManager.ShowPage( cPage.ePage.JETSKI_CUSTOMIZATION_SCREEN );

		} break;

		case eState.TRANSITION:
		{
			// Only the sound is played here; TransitionToState sets the timer and target, and
			// Update finishes the transition.
			Main.AudioManager.TryPlaySound( cAudioManager.eSound.TRANSITION, null, true );
		} break;

		default:
			break;
		}
	}

	bool MustShowAgeGate()
	{
		// True if the age gate check asks for it or the consent call returns any nonzero value.
		return cAgeGateScreen.MustShowAgeGate() || VALVATOR.mustShowGdprConsent() != 0;
	}

	public void AgeGateClosed()
	{
		// Closing the age gate during the intro continues the intro, unless a cloud save conflict
		// needs its page first. From anywhere else it rebuilds the title, passing true so the age
		// gate branch there is skipped.
		if( m_State == eState.INTRO_SCENE )
		{
			// Handle potential cloud save conflict from Age Gate Screen (i.e. account transfer)
			if( Main.CloudSaveDataManager.IsWaitingForSaveDataConflictPopup() )
			{
				Main.UIManager.ShowPage( cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN );
			}
			else
			{
				// Save game to flag that the player has seen the age gate
				Main.SaveDataManager.SaveGame();
				Main.IntroScene.Play();
			}
		}
		else
		{
			ConfigureTitleScreen( true );
		}
	}

	/// <summary>
	/// Both presentation close callbacks re-run the title setup without the age gate bypass, so the
	/// next queued presentation, if any, can show.
	/// </summary>
	public void ShopClosedForPackPresentation()
	{
		ConfigureTitleScreen( false );
	}

	public void SettingsClosedForCouponPresentation()
	{
		ConfigureTitleScreen( false );
	}

	/// <summary>
	/// Turns unresolved pack purchases into one JETSKI_PACK chest in the pack slot and opens it on
	/// the celebration screen. It returns false before SELECT_NEW_JETSKI is complete, while a
	/// celebration is up, or when no pack yields content.
	/// </summary>
	bool TryShowPackPresentation()
	{
		if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.SELECT_NEW_JETSKI ) )
		{
			return false;
		}

		if( Main.UIManager.IsPageActive( cPage.ePage.CELEBRATION_SCREEN ) )
		{
			return false;
		}

		List<string> packIDs = Main.IAPHelper.GetUnresolvedPackPurchases();
		if( packIDs.Count == 0 )
		{
			return false;
		}

		List<cPackValue.sContent> packContents = new List<cPackValue.sContent>();
		for( int i = 0; i < packIDs.Count; ++i )
		{
			Dictionary<string, object> pack = Main.IAPHelper.SearchForIAPuPack( packIDs[i] );
			// Packs that can't be found or whose content can't be read are skipped rather than
			// ending the method.
			if( pack == null )
			{
				continue;
			}

			cPackValue.sContent content;
			if( cPackValue.TryGetContent( pack, out content ) )
			{
				packContents.Add( content );
			}
		}

		// must show content from at least one to we have something to reward and a pop-up to show it
		if( packContents.Count > 0 )
		{
			// Zero chest
			cChestData data = Main.MetagameManager.GetChestData( Enums.eChestType.JETSKI_PACK );
			// The chest is reset first because the loop below only adds to it. For example, two
			// packs of 100 coins each give a chest of 200 coins.
			data.Reset();

			for( int i = 0; i < packContents.Count; ++i )
			{
				data.AddCoinsAmount( packContents[i].coins );
				data.AddGemsAmount( packContents[i].gems );

				List<int[]> jetskiLevelsList = packContents[i].jetskiLevels;
				for( int j = 0; j < jetskiLevelsList.Count; ++j )
				{
					// Each entry is a pair: index 0 is the jetski and index 1 the card amount. An
					// entry whose jetski is outside JETSKI_1 to COUNT-1, or whose amount is 0 or
					// less, is logged and skipped.
					Enums.eJetski jetski = (Enums.eJetski)jetskiLevelsList[j][0];
					if( jetski < Enums.eJetski.JETSKI_1 || jetski >= Enums.eJetski.COUNT )
					{ 
						UnityEngine.Debug.LogError("Starter pack data corrupted -> jetski type = " + jetski, this);
						continue; 
					}

					int amount = jetskiLevelsList[j][1];
					if( amount <= 0 )
					{
						UnityEngine.Debug.LogError("Starter pack data corruped -> " + jetski + " cards amount = " + amount, this);
						continue;
					}

					data.AddJetskiCards( jetski, amount );
				}
			}

			// The chest is tied to the currently selected race island and opened as a bought
			// chest.
			Main.SaveDataPlayer.PutChestInSlot( Enums.eChestSlot.SLOT_PACK,
												Enums.eChestType.JETSKI_PACK,
												Main.SaveDataPlayer.IslandSelected );

			Main.MetagameManager.SetSlotToOpen( Enums.eChestSlot.SLOT_PACK, Enums.eChestSource.BUY );
			Main.UIManager.ShowPage( cPage.ePage.CELEBRATION_SCREEN );

			return true;
		}

		return false;
	}

	/// <summary>
	/// Shows only the first queued coupon reward. It needs coupon entry to be available and no
	/// celebration already up.
	/// </summary>
	bool TryShowCouponRewardPresentation()
	{
		if( !Main.CouponHelper.CouponEntryAvailable )
		{
			return false;
		}

		if( Main.UIManager.IsPageActive( cPage.ePage.CELEBRATION_SCREEN ) )
		{
			return false;
		}

		string couponRewards = Main.CouponHelper.GetFirstQueuedReward();
		if( couponRewards == null )
		{
			return false;
		}

		cCouponValue.sContent content;
		if( cCouponValue.TryGetContent( couponRewards, out content ) )
		{
			// The amounts are set rather than added, so the coupon chest holds exactly this one
			// reward's coins and gems.
			cChestData data = Main.MetagameManager.GetChestData( Enums.eChestType.COUPON );
			data.SetCoinsAmount( content.coins );
			data.SetGemsAmount( content.gems );

			Main.SaveDataPlayer.PutChestInSlot( Enums.eChestSlot.SLOT_COUPON,
												Enums.eChestType.COUPON,
												Main.SaveDataPlayer.IslandSelected );

			Main.MetagameManager.SetSlotToOpen( Enums.eChestSlot.SLOT_COUPON, Enums.eChestSource.FREE );
			Main.UIManager.ShowPage( cPage.ePage.CELEBRATION_SCREEN );
			return true;
		}

		return false;
	}

    
    /// <summary>
    /// True while name entry hasn't been completed and the name can still be edited.
    /// </summary>
    bool WaitingForNameEntryFTUE()
    {
        return !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.NAME_ENTRY ) &&
                Main.PlayerSettings.PlayerNameCanBeEdited;
    }
    
    bool TryShowNameEntryFTUE()
    {
        if( WaitingForNameEntryFTUE() )
        {
            // The title island's house and props upgrade levels are added as numbers. For example,
            // house 4 plus props 3 gives 7, which is enough to show the popup, while 3 plus 3 is
            // not.
            int identityLevel = (int)Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( Main.SaveDataPlayer.TitleIslandSelected ) + (int)Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( Main.SaveDataPlayer.TitleIslandSelected );
            if( identityLevel >= 7 )
            {
                Main.ScreenEventHelper.LastButton = "";
                Main.UIManager.ShowPage( cPage.ePage.NAME_ENTRY_POPUP_SCREEN );
                return true;
            }
        }
        return false;
    }

    bool CanShowLocalNotificationRequestPopup()
    {
        return Main.UserNotificationManager.ShowLocalNotificationRequestPopup();
    }

	/// <summary>
	/// Chooses what appears on entering the title. The first matching check in the chain wins and
	/// the rest aren't tried. Only the name entry popup, on the first showing this session, and the
	/// notification popup leave the title visible beside them.
	/// </summary>
	private void ConfigureTitleScreen( bool fromAgeGate )
	{
		bool showTitleScreen = true;

		// fromAgeGate is true only when the age gate has just closed, so the gate isn't shown
		// again straight away.
		if( MustShowAgeGate() && !fromAgeGate )
		{
			Main.ScreenEventHelper.LastButton = "";
			Main.UIManager.ShowPage( cPage.ePage.AGE_GATE_SCREEN );
			showTitleScreen = false;
		}
		else if( TryShowPackPresentation() )
		{
			showTitleScreen = false;
		}
		else if( TryShowCouponRewardPresentation() )
		{
			showTitleScreen = false;
		}
		else if( TryShowGemPurchaseConfirmationScreen( true ) )
		{
			showTitleScreen = false;
		}
		else if( TryShowNameEntryFTUE() )
		{
			showTitleScreen = m_bTitleScreenfirstTimeThisSession;
		}
        else if( CanShowLocalNotificationRequestPopup() )
        {
            Main.ScreenEventHelper.LastButton = "";
            Main.PopupManager.TryShowPopup( cPopupManager.ePopup.ALLOW_NOTIFICATIONS );
        }
		else if( TryShowDailyPlay() )
		{
			showTitleScreen = false;
		}

		if( showTitleScreen )
		{
			bool setEnvironmentScreen = false;

			// After a boss win, the defeated boss's island becomes the title island. Its unlock
			// screen plays only if it hasn't been shown before, and the flags are saved so this
			// happens once.
			if( Main.SaveDataPlayer.RecentDefeatedBoss != Enums.eIsland.NONE )
			{
				// show unlocked screen
				if( !Main.SaveDataPlayer.GetIslandUnlockShown( Main.SaveDataPlayer.RecentDefeatedBoss ) )
				{
					setEnvironmentScreen = true;
				}

				Main.IslandManager.SetIslandSelected(Main.SaveDataPlayer.RecentDefeatedBoss, setEnvironmentScreen);

				Main.SaveDataPlayer.SetIslandUnlockShown( true, Main.SaveDataPlayer.RecentDefeatedBoss );
				Main.SaveDataPlayer.TitleIslandSelected = Main.SaveDataPlayer.RecentDefeatedBoss;
				// Clearing RecentDefeatedBoss before the save keeps this block from running on the
				// next title entry.
				Main.SaveDataPlayer.RecentDefeatedBoss = Enums.eIsland.NONE;
				Main.SaveDataManager.SaveGame();
			}

			Main.IslandManager.SetIslandEnabled( true );
			Main.Camera.MoveToIsland();

			// From here on, the name entry popup hides the title instead of showing over it.
			m_bTitleScreenfirstTimeThisSession = false;

			// Cloud Save Check
			Main.SaveDataPlayer.TryColdStartCloudSave();

			// A pending conflict puts its page up alongside whichever title page is shown below.
			if(Main.CloudSaveDataManager.IsWaitingForSaveDataConflictPopup())
			{
				Main.UIManager.ShowPage( cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN );
			}

			// The unlock screen replaces the title and boss bar; PageTransitionOutEnded brings
			// them back when it hides.
			if( setEnvironmentScreen )
			{
				Main.UIManager.HidePage( cPage.ePage.TITLE_SCREEN );
				Main.UIManager.HidePage( cPage.ePage.BOSS_BAR_SCREEN );

				Main.UIManager.ShowPage( cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN );
				Main.UnlockedIslandScreen.Refresh();
			}
			else
			{
				// Until UPGRADE_JETSKI is complete, the tutorial title page is used, and the boss
				// bar appears only once BUILD is complete.
				if( Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.UPGRADE_JETSKI ) )
				{
					Main.TitleScreen.Refresh();
					Main.BossBarScreen.Refresh();
					Main.UIManager.ShowPage( cPage.ePage.TITLE_SCREEN );
					Main.UIManager.ShowPage( cPage.ePage.BOSS_BAR_SCREEN );
				}
				else
				{
					Main.TitleFTUEScreen.Refresh();
					Main.UIManager.ShowPage( cPage.ePage.TITLE_FTUE_SCREEN );

					if( Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.BUILD ) )
					{
						Main.BossBarScreen.Refresh();
						Main.UIManager.ShowPage( cPage.ePage.BOSS_BAR_SCREEN );
					}
					else
					{
						Main.UIManager.HidePage( cPage.ePage.BOSS_BAR_SCREEN );
					}
				}
			}
		}
		else
		{
			// A popup or presentation took over, so the title and boss bar are hidden.
			Main.UIManager.HidePage( cPage.ePage.TITLE_SCREEN );
			Main.UIManager.HidePage( cPage.ePage.BOSS_BAR_SCREEN );
		}
	}

	// Update is called once per frame
	void Update ()
	{
		switch( m_State )
		{
		case eState.TRANSITION:
		{
			// Counts down in unscaled time, so a changed timeScale doesn't stretch the transition,
			// and clamps at zero. For example, with m_TransitionTime at 1.0 and 60 frames a
			// second, the timer reaches zero after about 60 frames.
			m_TransitionTimer = Mathf.Max( 0.0f, m_TransitionTimer - UnityEngine.Time.unscaledDeltaTime );
			if( m_TransitionTimer <= 0.0f )
			{
				// The target state starts only when the timer has run out and any unload from
				// TransitionToState has finished. Until then, this check repeats every frame.
				if( m_AsyncUnloadResources == null || m_AsyncUnloadResources.isDone )
				{
					Main.ScreenEventHelper.LastButton = null;

					Main.UIManager.HidePage( cPage.ePage.TRANSITION_SCREEN );

					// Results and celebration pages still up from before the transition are hidden
					// before the next state's pages show.
					if( Main.UIManager.IsPageActive( cPage.ePage.RESULTS_SCREEN ) )
					{
						Main.UIManager.HidePage( cPage.ePage.RESULTS_SCREEN );
						Main.UIManager.ForceHidePage( cPage.ePage.LEADER_BOARD_SCREEN );
					}
					if( Main.UIManager.IsPageActive( cPage.ePage.CELEBRATION_SCREEN ) )
					{
						Main.UIManager.HidePage( cPage.ePage.CELEBRATION_SCREEN );
					}

					StartState(m_TransitionToState);
				}
			}

		} break;
		}
	}

	/// <summary>
	/// True only while time remains. Once the timer reaches zero it returns false, even if Update
	/// is still waiting on an unload.
	/// </summary>
	public bool IsTransitioning()
	{
		return (m_TransitionTimer > 0.0f);
	}






	/// <summary>
	/// Called when a page starts to animate in. Title transition pages lock the title buttons until
	/// they finish hiding, and PageTransitionOutEnded unlocks them. The celebration page hides the
	/// build and jetski select pages beneath it.
	/// </summary>
	public void PageTransitionInStarted( cPage.ePage page )
	{
		switch(page)
		{
		case cPage.ePage.TITLE_TRANSITION_SCREEN:
		case cPage.ePage.TITLE_TRANSITION_REVERSE_SCREEN:
			Main.UIManager.TryGetPage( cPage.ePage.TITLE_SCREEN ).SetButtonsInteractable(false);
			break;

		case cPage.ePage.CELEBRATION_SCREEN:
			Main.UIManager.HidePage( cPage.ePage.BUILD_SCREEN );
			Main.UIManager.HidePage( cPage.ePage.JETSKI_SELECT_SCREEN );
			break;

		default:
			break;
		}

		// for banner ads
		Main.AdvertsManager.Banners.PageTransitionInStarted(page);

        Main.SaveHelper.PageTransitionInStarted(page);
	}

	/// <summary>
	/// Called when a page has finished animating in; starts the tutorial step or follow-up that
	/// belongs to that page.
	/// </summary>
	public void PageTransitionInEnded( cPage.ePage page )
	{
		switch( page )
		{
		case cPage.ePage.TITLE_SCREEN:
		{
			// Title tutorials come in priority order: the new jetski hint first, then the play
			// button hint. Only when both are done does the what's new page show, once per app
			// version, because the version is saved here.
			if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.SELECT_NEW_JETSKI ) &&
				(Main.SaveDataPlayer.JetskiEquipped != Enums.eJetski.JETSKI_1 || Main.TitleScreen.m_bDisplayJetskiSelectNEWCTA) )
			{
				Main.TitleScreen.ShowNewJetskiFTUE();
			}
			else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.COMPETITIVE_RACING_02 ) )
			{
				Main.TitleScreen.ShowPlayButtonFTUE();
			}
			else if( !Main.SaveDataPlayer.HasShownWhatsNew(VALVATOR.getAppVersion()) )
			{
				Main.UIManager.ShowPage( cPage.ePage.WHATS_NEW_SCREEN );
				Main.SaveDataPlayer.WhatsNewVersion = VALVATOR.getAppVersion();
				Main.SaveDataManager.SaveGame();
			}

		} break;

		case cPage.ePage.TITLE_FTUE_SCREEN:
			Main.TitleFTUEScreen.OnTransitionInComplete();
			break;

		case cPage.ePage.PURCHASE_STARTING_SCREEN:
			Main.IAPHelper.OnPurchaseStartingTransitionInComplete();
			break;

		case cPage.ePage.COUPON_CONVERSION_SCREEN:
			Main.CouponHelper.OnCouponConversionTransitionInComplete();
			break;

		case cPage.ePage.VIDEO_LOADING_SCREEN:
			Main.AdvertsManager.OnVideoLoadingTransitionInComplete();
			break;

		case cPage.ePage.DAILY_BONUS_SCREEN:
			Main.DailyPlayManager.m_DailyPlayScreen.StartCollectAnimation();
			break;

		case cPage.ePage.RESULTS_SCREEN:
		{
			// Results shows the build tutorial first, then the chest tutorial. Otherwise, during a
			// first place leaderboard sequence, the buttons stay locked for that sequence to
			// enable.
			if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.BUILD ) )
			{
				Main.ResultsScreen.ShowBuildFTUE();
			}
			else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.CHEST ) )
			{
				Main.ResultsScreen.ShowChestFTUE();
			}
			else if( Main.LeaderboardScreen.m_b1stPlaceLeaderboardSequence )
			{
				// disable buttons as we'll show them later via the leaderboard seqeunce
				Main.UIManager.TryGetPage( cPage.ePage.RESULTS_SCREEN ).SetButtonsInteractable( false );
			}

			// Cloud Save check
			if(Main.CloudSaveDataManager.IsWaitingForSaveDataConflictPopup())
			{
				Main.UIManager.ShowPage( cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN );
			}

			// make sure AI boats stop racing behind the scenes
			Main.AIManager.StopRacing();
			// The track and race are cleared only after the results page is fully in, so this
			// happens behind it.
			Main.TrackManager.ClearTrack();
			Main.RaceManager.ClearRace();

		} break;

		case cPage.ePage.CHESTS_SCREEN:
		{
			if( Main.ChestsScreen.CheckForFTUE() )
			{
				Main.ChestsScreen.ShowFTUE();
			}
		} break;

		case cPage.ePage.CHEST_POPUP_SCREEN:
		{
			if( Main.ChestsScreen.HasActiveFTUE() )
			{
				Main.ChestPreviewPopupScreen.ShowFTUE();
			}
		} break;

		case cPage.ePage.BUILD_SCREEN:
		{
			if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.BUILD ) )
			{
				Main.IslandManager.m_IslandsUpgradeScreen.ShowFTUE();
			}
		} break;

		case cPage.ePage.JETSKI_SELECT_SCREEN:
		{
			// The upgrade tutorial needs an owned jetski with enough cards, as found by
			// FindJetskiReadyToUpgrade. Otherwise the select-new tutorial may show.
			if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.UPGRADE_JETSKI ) &&
				FindJetskiReadyToUpgrade() != Enums.eJetski.NOT_SET )
			{
				Main.JetskiSelectScreen.ShowUpgradeFTUE();
			}
			else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.SELECT_NEW_JETSKI ) &&
					 Main.TitleScreen.m_bDisplayJetskiSelectNEWCTA )
			{
				Main.JetskiSelectScreen.ShowSelectNewJetskiFTUE();
			}
		} break;

		case cPage.ePage.TITLE_TRANSITION_SCREEN:
		case cPage.ePage.TITLE_TRANSITION_REVERSE_SCREEN:
			// The title transition pages swap the island once fully in and then hide themselves.
			// The title buttons come back when they finish hiding.
			Main.IslandManager.TransitionTitleScreenIsland();
			Main.UIManager.HidePage( page );
			break;

		case cPage.ePage.CELEBRATION_SCREEN:
			// The world camera is off while the celebration page covers the screen, and it is
			// turned back on as that page starts to hide.
			Main.Camera.SetCameraEnabled( false );
			break;

		case cPage.ePage.CHEST_REWARD_SCREEN:
			Main.AIManager.StopRacing();
			break;

		case cPage.ePage.SETTINGS_SCREEN:
			Main.SettingsScreen.OnTransitionInEnded();
			break;

		default:
			break;
		}

		// for banner ads
		Main.AdvertsManager.Banners.PageTransitionInEnded(page);
	}

	/// <summary>
	/// Called when a page starts to animate out; the not-enough-gems popup and helpers are also
	/// told after the switch.
	/// </summary>
	public void PageTransitionOutStarted( cPage.ePage page )
	{
		switch( page )
		{
		case cPage.ePage.CELEBRATION_SCREEN:
			Main.Camera.SetCameraEnabled( true );
			break;

		case cPage.ePage.TITLE_SCREEN:
			Main.TitleScreen.ClearFTUE();
			Main.TitleScreen.TurnOffWorldCTAs();
			break;
			
		case cPage.ePage.RESULTS_SCREEN:
			Main.UIManager.HidePage( cPage.ePage.RACE_FINISH_SCREEN );
			break;

		case cPage.ePage.GAMEPLAY_SCREEN:
			Main.GameplayScreen.m_Speedometer.ScreenTransitionOutStarted();
			break;

		case cPage.ePage.GEMS_PURCHASE_SCREEN:
		{
			// Clearing UnconfirmedGems as this page leaves means
			// TryShowGemPurchaseConfirmationScreen won't show it again for the same gems. The save
			// and the gems text update follow.
			Main.SaveDataPlayer.UnconfirmedGems = 0;
			Main.SaveDataManager.SaveGame();
			Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_GEMS, Main.SaveDataPlayer.Gems, false );
		} break;

		default: break;
		}

		Main.NotEnoughGemsPopup.PageTransitionOutStarted( page );

		// for banner ads
		Main.AdvertsManager.Banners.PageTransitionOutStarted(page);
        Main.SaveHelper.PageTransitionOutStarted(page);
	}

	public void PageTransitionOutEnded( cPage.ePage page )
	{
		switch( page )
		{
		case cPage.ePage.SETTINGS_SCREEN:
			// After settings close, the player controller re-reads the screen width.
			Main.RaceManager.m_PlayerController.InvokeGetScreenWidth();
			break;

		case cPage.ePage.TITLE_TRANSITION_SCREEN:
        case cPage.ePage.TITLE_TRANSITION_REVERSE_SCREEN:
			Main.UIManager.TryGetPage( cPage.ePage.TITLE_SCREEN ).SetButtonsInteractable( true );
            break;

		case cPage.ePage.VIDEO_LOADING_SCREEN:
			Main.AdvertsManager.OnVideoLoadingTransitionOutComplete();
			break;

		case cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN:
			
			Main.TitleScreen.Refresh();
			Main.BossBarScreen.Refresh();

			Main.UIManager.ShowPage( cPage.ePage.TITLE_SCREEN );
			Main.UIManager.ShowPage( cPage.ePage.BOSS_BAR_SCREEN );

			break;

        case cPage.ePage.ALLOW_NOTIFICATIONS_SCREEN:
            {
                // The notification response is sent only if QueueRequestNotifications was called,
                // and the flag is cleared so it is sent once per request.
                if( m_RequesrNotifications )
                {
                    Main.UserNotificationManager.PlayerResponse_AllowNotifications();
                    m_RequesrNotifications = false;
                }
            } break;
		}

		Main.NotEnoughGemsPopup.PageTransitionOutEnded( page );

		// for banner ads
		Main.AdvertsManager.Banners.PageTransitionOutEnded(page);
	}

	/// <summary>
	/// Acts only when the player setting is enabled, the feature is available, and the current
	/// recording state differs from bEnabled.
	/// </summary>
	private void TryToggleReplayKitRecording(bool bEnabled)
	{
		if( Main.SaveDataPlayer.GetPlayerSetting( cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT ) )
		{
			// belongs in FatApp
			FatApp app = Main.FatApp;
			if( app.IsReplayKitAvailable() && app.IsReplayKitRecording() != bEnabled )
			{
				if( bEnabled )
				{
					app.ReplayKitStartRecording(true);
				}
				else
				{
					app.ReplayKitStopRecording();
				}
			}
		}
	}

	/// <summary>
	/// Starts a timed move to nextState. It first picks the race island: with random islands on and
	/// no boss race, it draws from the bag up to its element count and keeps the first owned
	/// island, leaving IslandSelected unchanged if none is owned. Otherwise the title island is
	/// used.
	/// </summary>
	public void TransitionToState( eState nextState, bool bResourceCleanup = false )
	{
        if (Main.TweakablesManager.m_bRandomRaceIsland && Main.RaceManager.m_ActiveBossRace == Enums.eIsland.NONE)
        {
            Enums.eIsland island = Enums.eIsland.TOM;
            for (int itr = 0; itr < m_RandomRaceIsland.GetNumberOfElements(); ++itr)
            {
                island = m_RandomRaceIsland.GetNext();
                if (Main.SaveDataPlayer.GetIslandOwned(island))
                {
                    Main.SaveDataPlayer.IslandSelected = island;
                    break;
                }

                island = Enums.eIsland.TOM;
            }
        }
        else
        {
            Main.SaveDataPlayer.IslandSelected = Main.SaveDataPlayer.TitleIslandSelected;
        }

        // Island pools and effects are reloaded only for a race, after the race island has been
        // chosen above.
        if ( nextState == eState.PREPARING_RACE )
		{
            Main.ObjectPooling.ReloadIslandObjects();
            Main.EffectsManager.ReloadIslandEffects();
		}

		// The unload operation is stored so Update waits for it before ending the transition.
		if ( bResourceCleanup )
		{
			m_AsyncUnloadResources = Resources.UnloadUnusedAssets();
		}


		// m_State is captured before StartState switches it to TRANSITION. The timer is set
		// afterwards, since StartState for TRANSITION only plays a sound.
		m_TransitionFromState = m_State;
		m_TransitionToState = nextState;

		StartState( eState.TRANSITION );
		m_TransitionTimer = m_TransitionTime;


		Main.UIManager.ShowPage( cPage.ePage.TRANSITION_SCREEN );
	}

	/// <summary>
	/// Islands not listed here leave the current music playing.
	/// </summary>
	public void PlayCurrentIslandMusic()
	{
		switch( Main.SaveDataPlayer.IslandSelected )
		{
		case Enums.eIsland.TOM:		Main.AudioManager.PlayMusic( cAudioManager.eMusic.RACE_TOM );		break;
		case Enums.eIsland.ANGELA:	Main.AudioManager.PlayMusic( cAudioManager.eMusic.RACE_ANGELA );	break;
		case Enums.eIsland.HANK:	Main.AudioManager.PlayMusic( cAudioManager.eMusic.RACE_HANK );		break;
		case Enums.eIsland.GINGER:	Main.AudioManager.PlayMusic( cAudioManager.eMusic.RACE_GINGER );	break;
		case Enums.eIsland.BEN:		Main.AudioManager.PlayMusic( cAudioManager.eMusic.RACE_BEN );		break;
		}
	}

	public void PlayCurrentIslandAmbient()
	{
		Main.AudioManager.ChangeAmbient( Main.AudioManager.GetAmbient( Main.SaveDataPlayer.IslandSelected ), 0, cAudioManager.eAmbientTransitionType.FADE_IN_OUT );
	}

	/// <summary>
	/// Runs only when the rate me manager agrees. m_UsesNativeRateMeDialog starts false, which
	/// chooses the in-game popup over VALVATOR.openRateThisApp.
	/// </summary>
	public void ShowRateMePopup()
	{
		if( Main.RateMeManager.TryShowRateMePopupAndClearConditions() )
		{
			Main.ScreenEventHelper.LastButton = "";
			Main.SaveDataStats.IncreaseRateMeShowCount();

			if( m_UsesNativeRateMeDialog )
			{
				VALVATOR.openRateThisApp();
			}
			else
			{
				Main.PopupManager.TryShowPopup( cPopupManager.ePopup.RATE_ME_SCREEN_TITLE );
			}
		}
	}
    
    public void QueueRequestNotifications()
    {
        m_RequesrNotifications = true;
    }
    
    /// <summary>
    /// Needs the race count to reach the tweakable threshold and the stored next play date, a
    /// binary DateTime, to be in the past. For example, a date 10 seconds ago gives -10 seconds, so
    /// the page shows.
    /// </summary>
    bool TryShowDailyPlay()
    {
        if(Main.SaveDataPlayer.NumberOfRaces >= Main.TweakablesManager.m_NumberOfRacesBeforeDailyPlay)
        {
            double totalSeconds = (System.DateTime.FromBinary(Main.SaveDataPlayer.GetNextDailyPlayDate()) - System.DateTime.Now).TotalSeconds;
            if(totalSeconds < 0)
            {
                Main.UIManager.ShowPage( cPage.ePage.DAILY_BONUS_SCREEN );
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Shown only while gems are waiting to be confirmed, and only over the shop or when
	/// bTitleTransition is true, as ConfigureTitleScreen passes.
	/// </summary>
	public bool TryShowGemPurchaseConfirmationScreen( bool bTitleTransition )
	{
		if( Main.SaveDataPlayer.UnconfirmedGems > 0 )
		{
			if( Main.UIManager.IsPageActive( cPage.ePage.SHOP_SCREEN ) || bTitleTransition )
			{
				Main.UIManager.ShowPage( cPage.ePage.GEMS_PURCHASE_SCREEN );
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first owned jetski, in enum order from JETSKI_1, whose cards cover the cost of
	/// its next level, skipping any at level 7; returns NOT_SET if none qualifies. For example, a
	/// jetski at level 3 with 20 cards, when 15 are needed, is returned.
	/// </summary>
	public Enums.eJetski FindJetskiReadyToUpgrade()
	{
		for( Enums.eJetski jetski = Enums.eJetski.JETSKI_1; (int)jetski < (int)Enums.eJetski.COUNT; jetski = (Enums.eJetski)((int)jetski + 1) )
		{
			if( Main.SaveDataPlayer.IsJetskiOwned( jetski ) )
			{
				int jetskiLevel = Main.SaveDataPlayer.GetJetskiLevel( jetski );
				if( jetskiLevel == 7 )
				{
					continue;
				}

				int numberOfCards = Main.SaveDataPlayer.GetJetskiCards( jetski );
				int cardsNeeded = Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel( jetskiLevel );

				if( numberOfCards >= cardsNeeded )
				{
					return jetski;
				}
			}
		}

		return Enums.eJetski.NOT_SET;
	}

}
