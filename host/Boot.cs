// The start's scene: what the boot scene "Main" would hold (there is no scene file), built from the game's own
// classes on the stand-in engine. Inspector references that nothing in the repository supplies are blank
// placeholder objects; data assets come from Resources/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Boot
{
	/// <summary>Screen classes on each page's content (child 0), as the page prefabs hold them.</summary>
	static readonly Dictionary<cPage.ePage, Type[]> s_PageScreens = new Dictionary<cPage.ePage, Type[]>
	{
		{ cPage.ePage.AGE_GATE_SCREEN, new[] { typeof(cAgeGateScreen) } },
		{ cPage.ePage.BOSS_BAR_SCREEN, new[] { typeof(cBossBarScreen) } },
		{ cPage.ePage.BUILD_SCREEN, new[] { typeof(cIslandUpgradesScreen) } },
		{ cPage.ePage.CELEBRATION_SCREEN, new[] { typeof(cCelebrationScreen) } },
		{ cPage.ePage.CHARACTER_SELECT_SCREEN, new[] { typeof(cCharacterSelectScreen) } },
		{ cPage.ePage.CHEST_POPUP_SCREEN, new[] { typeof(cChestPreviewPopup) } },
		{ cPage.ePage.CHEST_REWARD_SCREEN, new[] { typeof(cChestRewardScreen) } },
		{ cPage.ePage.CHESTS_SCREEN, new[] { typeof(cChestsScreen) } },
		{ cPage.ePage.COUNTDOWN_SCREEN, new[] { typeof(cCountdownAnimationTrigger) } },
		{ cPage.ePage.COUNTRY_SETTINGS_SCREEN, new[] { typeof(cCountrySelectContent) } },
		{ cPage.ePage.COUPON_ENTRY_POPUP_SCREEN, new[] { typeof(cCouponEntryScreen) } },
		{ cPage.ePage.DAILY_BONUS_SCREEN, new[] { typeof(cDailyPlayScreen) } },
		{ cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN, new[] { typeof(cUnlockedIslandScreen) } },
		{ cPage.ePage.G_D_P_R_SETTINGS_SCREEN, new[] { typeof(cIBAConsentContent) } },
		{ cPage.ePage.GAMEPLAY_DEBUG_SCREEN, new[] { typeof(cGameplayDebugScreen) } },
		{ cPage.ePage.GAMEPLAY_SCREEN, new[] { typeof(cGameplayScreen), typeof(cSpeedometer) } },
		{ cPage.ePage.GEMS_PURCHASE_SCREEN, new[] { typeof(cGemPurchaseScreen) } },
		{ cPage.ePage.JETSKI_CUSTOMIZATION_SCREEN, new[] { typeof(cJetskiCustomisationScreen) } },
		{ cPage.ePage.JETSKI_FTUE_POPUP_SCREEN, new[] { typeof(cJetskiFTUEPopupScreen) } },
		{ cPage.ePage.JETSKI_SELECT_SCREEN, new[] { typeof(cJetskiSelectScreen) } },
		{ cPage.ePage.LEADER_BOARD_SCREEN, new[] { typeof(cLeaderboardScreen) } },
		{ cPage.ePage.LOCKED_ENVIRONMENT_SCREEN, new[] { typeof(cLockedIslandScreen) } },
		{ cPage.ePage.NAME_ENTRY_POPUP_SCREEN, new[] { typeof(cNameEntryScreen) } },
		{ cPage.ePage.NOT_ENOUGH_COINS_SCREEN, new[] { typeof(cNotEnoughCoinsPopup) } },
		{ cPage.ePage.NOT_ENOUGH_GEMS_SCREEN, new[] { typeof(cNotEnoughGemsPopup) } },
		{ cPage.ePage.PICKUP_OVERLAY_SCREEN, new[] { typeof(cPickupManager) } },
		{ cPage.ePage.RACE_FINISH_SCREEN, new[] { typeof(cRaceFinishScreen) } },
		{ cPage.ePage.RACE_TYPE_ANNOUNCEMENT_SCREEN, new[] { typeof(cRaceTypeAnnouncementScreen) } },
		{ cPage.ePage.RACE_TYPE_POP_UP_SCREEN, new[] { typeof(cRaceTypeScreen) } },
		{ cPage.ePage.RACEENTRY_SCREEN, new[] { typeof(cRaceEntryScreen) } },
		{ cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN, new[] { typeof(cSaveDataConflictScreen) } },
		{ cPage.ePage.RESULTS_SCREEN, new[] { typeof(cResultsScreen) } },
		{ cPage.ePage.SETTINGS_SCREEN, new[] { typeof(cSettingsScreen) } },
		{ cPage.ePage.SHOP_SCREEN, new[] { typeof(cShopScreen) } },
		{ cPage.ePage.TITLE_FTUE_SCREEN, new[] { typeof(cTitleFTUEScreen) } },
		{ cPage.ePage.TITLE_SCREEN, new[] { typeof(cTitleScreen), typeof(cTapToPlay) } },
		{ cPage.ePage.TITLE_TRANSITION_REVERSE_SCREEN, new[] { typeof(cTitleTransitionScreen) } },
		{ cPage.ePage.TITLE_TRANSITION_SCREEN, new[] { typeof(cTitleTransitionScreen) } },
		{ cPage.ePage.UPDATE_BANNER_SCREEN, new[] { typeof(cUpdateBannerScreen) } },
	};

	/// <summary>Concrete stand-ins for abstract inspector field types.</summary>
	static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>
	{
		{ typeof(Renderer), typeof(MeshRenderer) },
		{ typeof(Collider), typeof(BoxCollider) },
		{ typeof(Graphic), typeof(Image) },
		{ typeof(MaskableGraphic), typeof(Image) },
		{ typeof(Selectable), typeof(Button) },
		{ typeof(TMPro.TMP_Text), typeof(TMPro.TextMeshProUGUI) },
	};

	/// <summary>Inspector arrays the game indexes without a length check, with the length the scene gives them.</summary>
	static readonly Dictionary<string, int> s_ArraySizes = new Dictionary<string, int>
	{
		{ "m_ObjectiveIconSprites", 15 }, { "m_Panels", 5 }, { "m_Positions", 4 }, { "m_Animations", (int)Enums.eCharacter.COUNT },
		{ "m_HouseElementsImages", 5 }, { "m_HouselementsCheckmarks", 5 }, { "m_PropsImages", 5 }, { "m_PropsCheckmarks", 5 },
		{ "m_ChestSlots", 3 }, { "m_MainColorHolder", 4 }, { "m_SaddleColorHolder", 4 }, { "m_WakeTrailHolder", 4 },
		{ "m_GemPacks", 6 }, { "m_Packs", 2 }, { "m_AgeHolders", 1 }, { "m_GenderHolders", 1 }, { "m_IBAHolders", 1 }, { "m_FlagHolders", 3 },
	};

	/// <summary>The configuration each downloaded-data component's inspector names.</summary>
	static readonly Dictionary<Type, cCDNData.eType> s_CDNTypes = new Dictionary<Type, cCDNData.eType>
	{
		{ typeof(cCDNAiBehaviour), cCDNData.eType.JETSKI2_AI_BEHAVIOUR }, { typeof(cCDNChestsLoot), cCDNData.eType.JETSKI2_CHESTS_LOOT },
		{ typeof(cCDNDailyPlayRewards), cCDNData.eType.JETSKI2_DAILY_PLAY_REWARDS }, { typeof(cCDNDecksConfiguration), cCDNData.eType.JETSKI2_DECKS_CONFIGURATION },
		{ typeof(cCDNIslandUpgrades), cCDNData.eType.JETSKI2_ISLAND_UPGRADES }, { typeof(cCDNJetskiAbilities), cCDNData.eType.JETSKI2_JETSKI_ABILITIES },
		{ typeof(cCDNJetskiAwards), cCDNData.eType.JETSKI2_JETSKI_AWARDS }, { typeof(cCDNJetskiStats), cCDNData.eType.JETSKI2_JETSKI_STATS },
		{ typeof(cCDNTrackDifficultyPattern), cCDNData.eType.JETSKI2_TRACK_DIFFICULTY_PATTERN }, { typeof(cCDNUpgradeLevels), cCDNData.eType.JETSKI2_UPGRADE_LEVELS },
	};

	const string BlankClip = "Audio/Blank";

	/// <summary>True while the scene's own objects (not page prefabs) are being filled.</summary>
	static bool s_InScene;

	static readonly Dictionary<cButton.eButton, cButton> s_Taps = new Dictionary<cButton.eButton, cButton>();

	/// <summary>Builds the boot scene as the engine would load it, then runs the first frame.</summary>
	public static void BuildScene()
	{
		s_Taps.Clear();

		// The save data is loaded first: the managers read it in their Awake.
		GameObject saveData = new GameObject("SaveData");
		saveData.SetActive(false);
		AddSaveComponent<cSaveDataComponent_Player>(saveData, "player");   // brings the cSaveDataManager it requires
		AddSaveComponent<cSaveDataComponent_Stats>(saveData, "stats");
		AddSaveComponent<cSaveDataComponent_RemoteData>(saveData, "remotedata");
		AddSaveComponent<ElneRex.SaveData.cSaveDataComponent_Achievements>(saveData, "achievements");
		saveData.SetActive(true);
		EngineStandIn.Step();

		// The objects stand in scene order, which is the order their Start runs in; they wake in the order of
		// the list below, which is the order the managers need each other in their Awake.
		s_InScene = true;
		GameObject fatApp = Make("FatApp", typeof(ElneRex.FatApp));
		GameObject quality = Make("QualityManager", typeof(eageramoeba.DeviceRating.DeviceRating), typeof(cQualityManager));
		GameObject cdn = Make("CDNManager", typeof(cCDNAiBehaviour), typeof(cCDNChestsLoot), typeof(cCDNDailyPlayRewards), typeof(cCDNDecksConfiguration),
			typeof(cCDNIslandUpgrades), typeof(cCDNJetskiAbilities), typeof(cCDNJetskiAwards), typeof(cCDNJetskiStats),
			typeof(cCDNTrackDifficultyPattern), typeof(cCDNUpgradeLevels), typeof(cCDNManager));
		GameObject tweakables = Make("TweakablesManager", typeof(cTweakablesManager));
		GameObject sdk = Make("SDKManager", typeof(cSDKManager));
		GameObject time = Make("TimeManager", typeof(cTimeManager));
		GameObject services = Make("Services", typeof(cAdvertsManager), typeof(cCloudSaveDataManager), typeof(cDeepLinkManager),
			typeof(ElneRex.UI.cUIBackButtonManager), typeof(cRaceTypeManager), typeof(cPopupManager), typeof(cIntroScene), typeof(cDailyPlayManager),
			typeof(cLocalNotificationRules), typeof(ElneRex.cUserNotificationManager), typeof(cLocalNotifications),
			typeof(ElneRex.cRateMeManager), typeof(ElneRex.ZendeNor.cSocialPlayerManager), typeof(AndroidSocialAgent));
		GameObject ui = Make("UI", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
		GameObject uiCamera = Make("UICamera", typeof(Camera), typeof(cScreenShotHelper));   // the share buttons capture through it
		GameObject uiManager = Make("UIManager", typeof(cUIManager));
		GameObject input = Make("InputManager", typeof(EventSystem), typeof(StandaloneInputModule), typeof(cInputManager));
		GameObject listener = Make("AudioListener", typeof(AudioListener));
		GameObject audio = Make("AudioManager", typeof(cAudioManager));
		GameObject camera = Make("Camera", typeof(cCamera));
		GameObject track = Make("TrackManager", typeof(cTrackManager));
		GameObject pooling = Make("ObjectPooling", typeof(cObjectPooling));
		GameObject effects = Make("EffectsManager", typeof(cEffectsManager));
		GameObject race = Make("RaceManager", typeof(cRaceManager));
		GameObject ai = Make("AIManager", typeof(cAIManager), typeof(cAIDifficultyManager), typeof(cAnimationManager));
		GameObject metagame = Make("MetagameManager", typeof(cMetagameManager));
		GameObject characters = Make("CharacterManager", typeof(cCharacterManager));
		GameObject islands = Make("IslandManager", typeof(cIslandManager));
		GameObject multiplayer = Make("MultiplayerManager", typeof(cMultiplayerManager));
		GameObject texGen = Make("TextureGenerationManager", typeof(cTextureGenerationManager));
		GameObject player = MakeRacer("Player", Enums.eAIPlayers.NOT_SET);
		GameObject ai1 = MakeRacer("AI_1", Enums.eAIPlayers.AI_1);
		GameObject ai2 = MakeRacer("AI_2", Enums.eAIPlayers.AI_2);
		GameObject game = Make("GameManager", typeof(cGameManager));

		Camera mainCamera = camera.GetComponent<cCamera>().m_CameraTransform.gameObject.AddComponent<Camera>();
		mainCamera.tag = "MainCamera";
		camera.GetComponent<cCamera>().m_PhasedCameraTransform.gameObject.AddComponent<Camera>();
		s_InScene = false;
		uiManager.GetComponent<cUIManager>().m_PageDrawOrder = MakePages();
		track.GetComponent<cTrackManager>().m_SetData = Resources.Load<cSetData>("SetData");
		metagame.GetComponent<cMetagameManager>().m_SpeedModes.Add(Resources.Load<cSpeedMode>("SpeedModes/SpeedMode_Normal"));
		metagame.GetComponent<cMetagameManager>().m_CameraModes.Add(Resources.Load<cCameraMode>("CameraModes/CameraMode_Normal"));
		// Every sound, tune and ambience plays the one blank clip (there is no audio art).
		cAudioManager audioManager = audio.GetComponent<cAudioManager>();
		foreach (cAudioManager.eSound sound in Enum.GetValues(typeof(cAudioManager.eSound)))
			if (sound > cAudioManager.eSound.NOT_SET && sound < cAudioManager.eSound.COUNT)
				audioManager.m_SoundsList.Add(new cAudioManager.cSoundClipInfo { sound = sound, filePath = BlankClip, variantFilePaths = new string[0] });
		foreach (cAudioManager.eMusic music in Enum.GetValues(typeof(cAudioManager.eMusic)))
			if (music > cAudioManager.eMusic.NOT_SET && music < cAudioManager.eMusic.COUNT)
				audioManager.m_MusicList.Add(new cAudioManager.cMusicClipInfo { music = music, filePath = BlankClip });
		foreach (cAudioManager.eAmbient ambient in Enum.GetValues(typeof(cAudioManager.eAmbient)))
			if (ambient > cAudioManager.eAmbient.NOT_SET && ambient < cAudioManager.eAmbient.COUNT)
				audioManager.m_AmbientList.Add(new cAudioManager.cAmbientClipInfo { ambient = ambient, filePath = BlankClip });

		foreach (GameObject go in new[] { fatApp, quality, sdk, tweakables, time, cdn, services, ui, uiCamera, uiManager, input, listener,
			audio, camera, effects, pooling, track, race, ai, metagame, characters, game, multiplayer, islands, texGen, player, ai1, ai2 })
			go.SetActive(true);
		EngineStandIn.Step();
	}

	static void AddSaveComponent<T>(GameObject go, string key) where T : ElneRex.SaveData.cSaveDataComponent
	{
		go.AddComponent<T>().m_SaveKey = key;
	}

	/// <summary>An inactive scene object with these components, its inspector references filled with placeholders.</summary>
	static GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components)
		{
			Component c = go.AddComponent(t);
			Fill(c, go, 2);
			Complete(c);
		}
		return go;
	}

	/// <summary>A prefab (an asset, woken only as a copy) with these components, filled like the scene's objects.</summary>
	static GameObject Prefab(string name, Action<GameObject> build, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		bool inScene = s_InScene;
		s_InScene = false;
		foreach (Type t in components)
		{
			Component c = go.AddComponent(t);
			Fill(c, go, 2);
			Complete(c);
		}
		if (build != null)
			build(go);
		s_InScene = inScene;
		EngineStandIn.MarkAsAsset(go);
		go.SetActive(true);
		return go;
	}

	/// <summary>What the scene's objects hold beyond blank references: the layout and data the game's code reads at start.</summary>
	static void Complete(Component c)
	{
		if (c is cUpdateBannerImage)
			Child("Filler", c.gameObject).gameObject.AddComponent<Image>();
		else if (c is cCDNData)
			((cCDNData)c).m_Type = s_CDNTypes[c.GetType()];
		else if (c is cLeaderboardScreen)
		{
			cLeaderboardScreen.cPanel[] panels = ((cLeaderboardScreen)c).m_Panels;
			// Each panel's flag sits in a holder of the panel's own, which shows where the player can choose a country.
			for (int i = 0; i < panels.Length; i++)
			{
				panels[i].m_RectTransform.anchoredPosition = new Vector2(0f, -100f * i);
				panels[i].m_Flag.transform.SetParent(Child("FlagHolder", panels[i].m_RectTransform.gameObject), false);
			}
			panels[panels.Length / 2].m_bIsPlayerPanel = true;
		}
		else if (c is cJetskiSelectScreen)
		{
			// The carousel shows every jetski in order; each slot is a holder whose first grandchild holds the mesh.
			cJetskiSelectScreen screen = (cJetskiSelectScreen)c;
			for (Enums.eJetski jetski = Enums.eJetski.JETSKI_1; jetski < Enums.eJetski.COUNT; jetski++)
				screen.m_ScrollOrder.Add(jetski);
			screen.m_ScrollJetskiHolderPrefab = Prefab("ScrollJetskiHolder", holder => Child("MeshHolder", Child("AnimationHolder", holder).gameObject), typeof(Animation));
			Animation upgrade = c.gameObject.AddComponent<Animation>();   // the screen's upgrade animation, whose end gives the buttons back
			upgrade.clip = Resources.Load<AnimationClip>("UI/JetskiUpgrade");
			upgrade.playAutomatically = false;
			screen.m_SelectedButton.AddComponent<cButton>().m_Button = cButton.eButton.JETSKI_SELECT_SELECT;   // the upgrade tutorial leads on through it
			screen.m_NewCTAIcon.AddComponent<Animation>();
			screen.m_ProgressBarBackground.transform.SetParent(Child("ProgressBarHolder", c.gameObject), false);   // the holder the prompt slot hides
			// The slots stand 400 apart from the content's start; the view is the line a slot centres on, so the content
			// (first slot to last) keeps over it. The scroll view's moves pick the highlighted slot; the arrows' lift releases them.
			screen.m_fContentSpacing = 400f;
			screen.m_ScrollContent.pivot = new Vector2(0f, 0.5f);
			((RectTransform)screen.m_ScrollRect.transform).sizeDelta = Vector2.zero;
			screen.m_ScrollRect.gameObject.AddComponent<Image>();   // the scroll view's touch area, which the select-jetski tutorial toggles
			screen.m_ScrollRect.content = screen.m_ScrollContent;
			screen.m_ScrollRect.onValueChanged.AddPersistentListener(screen.OnScrollChanged);
			Arrow(screen.m_LeftButton, cButton.eButton.JETSKI_SELECT_LEFT, screen.LeftButtonReleased);
			Arrow(screen.m_RightButton, cButton.eButton.JETSKI_SELECT_RIGHT, screen.RightButtonReleased);
		}
		else if (c is cAgeGateScreen)
		{
			// The year list scrolls on without end (its rows wrap round); its moves pick the year.
			cAgeGateScreen screen = (cAgeGateScreen)c;
			screen.m_ScrollRect.content = screen.m_Content;
			screen.m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
			screen.m_ScrollRect.onValueChanged.AddPersistentListener(screen.OnScrollChanged);
			// The year list's nine rows, each a text, and the arrows beside it that move it a year a tap.
			for (int i = 0; i < 9; i++)
				screen.m_ScrollListElements.Add(Child("Year" + i, screen.m_Content.gameObject).gameObject.AddComponent<TMPro.TextMeshProUGUI>().rectTransform);
			Arrow(Child("UpButton", c.gameObject).gameObject.AddComponent<Button>(), cButton.eButton.NOT_SET, screen.OnUpButtonReleased, screen.OnUpButtonPressed);
			Arrow(Child("DownButton", c.gameObject).gameObject.AddComponent<Button>(), cButton.eButton.NOT_SET, screen.OnDownButtonReleased, screen.OnDownButtonPressed);
		}
		else if (c is cCharacterManager)
		{
			// A character prefab a value; those without an island of their own are sold in the store and have an ability.
			List<cCharacter> characters = new List<cCharacter>();
			for (Enums.eCharacter character = Enums.eCharacter.TOM; character < Enums.eCharacter.COUNT; character++)
			{
				cCharacter one = Prefab(character.ToString(), null, typeof(cCharacter)).GetComponent<cCharacter>();
				one.m_Character = character;
				one.m_Transform = one.transform;
				bool premium = (int)character >= (int)Enums.eIsland.COUNT;
				one.m_PurchaseIDStem = premium ? character.ToString().ToLowerInvariant() : "";
				one.m_Ability = premium ? Enums.eCharacterAbilities.BLACK_BELT + (character - Enums.eCharacter.HANK_KUNG_FU) : Enums.eCharacterAbilities.NONE;   // kung fu, princess, iron
				one.m_HomeAnimator = Resources.Load<RuntimeAnimatorController>("Characters/HomeAnimator");
				characters.Add(one);
			}
			((cCharacterManager)c).m_Characters = characters.ToArray();
		}
		else if (c is cCharacter)
			((cCharacter)c).m_HammerPrefab = null;   // no hammer art: the character warns and goes on without one
		else if (c is cEffectsManager)
		{
			// The power-up objects each jetski makes for itself.
			cEffectsManager effects = (cEffectsManager)c;
			effects.m_GliderPrefab = Resources.Load<GameObject>("Powerups/Glider");
			effects.m_SubmarinePrefab = Resources.Load<GameObject>("Powerups/Submarine");
			effects.m_MagnetPrefab = Resources.Load<GameObject>("Powerups/Magnet");
		}
		else if (c is cPlayerController)
			((cPlayerController)c).m_MagnetTransform.gameObject.AddComponent<BoxCollider>();   // the magnet's reach
		else if (c is cTweakablesManager)
			((cTweakablesManager)c).m_TrackDifficultyPatterns.Add(new cTrackManager.sTrackDifficultyPattern { m_Pattern = new List<int> { 1 } });   // one difficulty level until the CDN sends more
		else if (c is cCountdownAnimationTrigger)
		{
			// The countdown clip says "not yet" each second and completes on "go"; the start button has its press clip.
			cCountdownAnimationTrigger countdown = (cCountdownAnimationTrigger)c;
			c.gameObject.AddComponent<Animation>().clip = Resources.Load<AnimationClip>("UI/Countdown");
			countdown.m_ButtonAnimation.clip = Resources.Load<AnimationClip>("UI/StartButtonPressed");
			countdown.m_ButtonAnimation.playAutomatically = false;
			countdown.m_ButtonCountdownAnimation.clip = Resources.Load<AnimationClip>("UI/ButtonCountdown");
		}
		else if (c is cChestsScreen)
		{
			// The chests screen's queued slots are slots 1 to 3, in order; the tutorial's buttons are the slots' own, and
			// what it raises above its foreground has a canvas of its own.
			cChestsScreen screen = (cChestsScreen)c;
			O7.Core.cChestSlotUI[] slots = screen.m_ChestSlots;
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i].m_Slot = Enums.eChestSlot.SLOT_1 + i;
				slots[i].gameObject.AddComponent<Canvas>();
			}
			screen.m_ChestSlot1OpenButton = slots[0].m_OpenButton;
			screen.m_ChestSlot2OpenButton = slots[1].m_OpenButton;
			screen.m_ChestSlot3OpenButton = slots[2].m_OpenButton;
			screen.m_MainChestOpenButton = screen.m_MainChestSlot.m_OpenButton;
			screen.m_MainChestSkipButton = screen.m_MainChestSlot.m_SkipForFreeButton;
			foreach (Component raised in new Component[] { screen.m_MainChestSlot.m_ChestIcon, screen.m_MainChestSlot.m_OpenButton, screen.m_MainChestSlot.m_SkipForFreeButton })
				raised.gameObject.AddComponent<Canvas>();
		}
		else if (c is cCelebrationScreen)
		{
			// The gold and gem popups' holders and amount texts.
			Fill(((cCelebrationScreen)c).m_GoldPopup, c.gameObject, 1);
			Fill(((cCelebrationScreen)c).m_GemPopup, c.gameObject, 1);
		}
		else if (c is cCelebrationJetskiOffset)
			((cCelebrationJetskiOffset)c).m_JetskiOffsets = Resources.Load<cJetskiOffset>("JetskiOffset");   // the offsets asset the celebration's jetski reads
		else if (c is cJetskiCustomisationScreen)
		{
			// One row a customisation type, one holder a level.
			cJetskiCustomisationScreen screen = (cJetskiCustomisationScreen)c;
			cJetskiCustomisationScreen.cSetupHolder[][] rows = { screen.m_MainColorHolder, screen.m_SaddleColorHolder, screen.m_WakeTrailHolder };
			for (int type = 0; type < rows.Length; type++)
				for (int level = 0; level < rows[type].Length; level++)
				{
					rows[type][level].m_Type = (Enums.eCustomisationType)type;
					rows[type][level].m_Level = (Enums.eCutomisationLevel)level;
				}
		}
		else if (c is cResultsScreen)
		{
			// The coin and flag holders fade in through their canvas groups; coins count up from 0.5 s to 1.5 s, then the flags for a second.
			cResultsScreen results = (cResultsScreen)c;
			results.m_fCoinsStart = 0.5f;
			results.m_fCoinsEnd = results.m_fFlagsStart = 1.5f;
			results.m_fFlagsDuration = 1f;
			results.m_ScoreAnimatingCurve = Even();
			results.m_CoinHolderAnimation.gameObject.AddComponent<CanvasGroup>();
			results.m_FlagHolderAnimation.gameObject.AddComponent<CanvasGroup>();
			results.m_RaceChestFlagImage.AddComponent<Animation>();   // the race chest's flag pulses as the count lands
		}
		else if (c is cRaceFinishScreen)
		{
			// One panel a place (the tutorial's first); each has a holder for one to three flags.
			cRaceFinishPosition[] positions = ((cRaceFinishScreen)c).m_Positions;
			for (int i = 0; i < positions.Length; i++)
				positions[i].m_Position = (cRaceFinishPosition.ePosition)i;
		}
		else if (c is cRaceFinishFlags)
		{
			// The flags' exit clip calls AnimationComplete at its end.
			((cRaceFinishFlags)c).m_Animator = c.gameObject.AddComponent<Animator>();
			((cRaceFinishFlags)c).m_Animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("UI/RaceFinishFlags");
		}
		else if (c is cRaceTypeCountdown)
			Fill(c, c.gameObject, 1);   // its icon, a level deeper than the title and results pages fill it
		else if (c is cRaceManager)
			((cRaceManager)c).m_ResumeTransitionCurve = Even();   // time comes back evenly after a pause
		else if (c is cCharacterSelectScreen)
		{
			// The carousel holds every character; the page's transition-in fires the screen's events on the page root.
			List<Enums.eCharacter> characters = new List<Enums.eCharacter>();
			for (Enums.eCharacter character = Enums.eCharacter.TOM; character < Enums.eCharacter.COUNT; character++)
				characters.Add(character);
			((cCharacterSelectScreen)c).m_Characters = characters.ToArray();
			foreach (Enums.eCharacterAbilities ability in new[] { Enums.eCharacterAbilities.BLACK_BELT, Enums.eCharacterAbilities.GOLD_CROWN, Enums.eCharacterAbilities.ROCKET_BOOTS })
				((cCharacterSelectScreen)c).m_CharacterAbilitiesDisplay.Add(new cCharacterSelectScreen.sCharacterAbilityDisplay { m_Ability = ability });
			c.transform.parent.gameObject.AddComponent<cCharacterSelectEvents>();
			c.transform.parent.GetComponent<cPage>().m_AnimatorController = Resources.Load<RuntimeAnimatorController>("UI/CharacterSelectTransitions");
		}
		else if (c is cSettingsScreen)
		{
			// The page's leave button, which also answers the device's back key.
			GameObject leave = new GameObject("LeaveButton", typeof(RectTransform), typeof(Button));
			leave.transform.SetParent(c.transform, false);
			Child("Label", leave).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
			BackButton(leave, cButton.eButton.SETTINGS_SCREEN_LEAVE);
		}
		else if (c is cCountrySelectContent)
		{
			// A row prefab a country, and the page's close button.
			((cCountrySelectContent)c).m_Template = Prefab("CountryRow", row => Row(row, cButton.eButton.SELECT_COUNTRY));
			BackButton(((cCountrySelectContent)c).m_CloseButton.gameObject, cButton.eButton.COUNTRY_SETTINGS_LEAVE);
		}
		else if (c is cIBAConsentContent)
		{
			// The providers' two columns come first, each with its hidden template row; the description has three texts.
			for (int half = 0; half < 2; half++)
			{
				Transform column = Child("Column" + half, c.gameObject);
				column.SetSiblingIndex(half);
				Row(Child("Provider", column.gameObject).gameObject, cButton.eButton.GDPR_CONSENT_PROVIDER).SetActive(false);
			}
			for (int i = 0; i < 3; i++)
				Child("Text" + i, ((cIBAConsentContent)c).m_DescriptionHolder);
			// Select all, Deselect all and Submit each run the action the page hangs on them, as a provider row does.
			foreach (Button b in new[] { ((cIBAConsentContent)c).m_SelectAllButton, ((cIBAConsentContent)c).m_DeselectAllButton, ((cIBAConsentContent)c).m_SubmitButton })
				b.gameObject.AddComponent<cButton>().m_Button = cButton.eButton.GDPR_CONSENT_PROVIDER;
			BackButton(((cIBAConsentContent)c).m_CloseButton.gameObject, cButton.eButton.SETTINGS_GDPR_CONSENT_CLOSE);   // the close button, shown from the settings
		}
		else if (c is cShopScreen)
		{
			// The shop's offers, named by the product stems the game sells (cInAppPurchaseIDList).
			cShopScreen shop = (cShopScreen)c;
			shop.m_StarterPack.m_IDStem = "starter_pack";
			for (int i = 0; i < shop.m_JetskiPacks.m_Packs.Length; i++)
			{
				Fill(shop.m_JetskiPacks.m_Packs[i], c.gameObject, 1);
				shop.m_JetskiPacks.m_Packs[i].m_IDStem = "jetski_pack_" + (i + 1);
			}
			for (int i = 0; i < shop.m_GemPacks.Length; i++)
				shop.m_GemPacks[i].m_IDStem = "gems_" + (i + 1);
		}
		else if (c is cCamera)
		{
			// The title's island-to-island moves play on the camera's own Animation.
			GameObject cameraObject = ((cCamera)c).m_CameraTransform.gameObject;
			cameraObject.AddComponent<Animation>();
			((cCamera)c).m_TitleCameraAnimation = cameraObject.AddComponent<cCameraAnimations>();
		}
		else if (c is cUnlockedIslandScreen)
		{
			// One screenshot and one character picture an island.
			((cUnlockedIslandScreen)c).m_Screenshots = new Sprite[(int)Enums.eIsland.COUNT];
			((cUnlockedIslandScreen)c).m_Characters = new Sprite[(int)Enums.eIsland.COUNT];
		}
		else if (c is cGameplayScreen)
			((cGameplayScreen)c).m_PowerupFlashAnimation.clip = new AnimationClip { name = "PowerupFlash" };   // the flash a collected power-up's icon plays
		else if (c is cDailyPlayScreen)
			((cDailyPlayScreen)c).m_CollectAnimation.clip = Resources.Load<AnimationClip>("UI/DailyPlayCollect");   // the reward's collect animation
		else if (c is cTitleFTUEScreen)
			foreach (Button b in new[] { ((cTitleFTUEScreen)c).m_BuildButton, ((cTitleFTUEScreen)c).m_ChestButton, ((cTitleFTUEScreen)c).m_JetskiButton })
				b.gameObject.AddComponent<Canvas>();   // the FTUE raises these buttons above its foreground on canvases of their own
		else if (c is cDailyPlayManager)
		{
			// The seven days' rewards: coins and gems, and a chest on the seventh.
			cDailyPlayManager.eRewardType coins = cDailyPlayManager.eRewardType.COINS, gems = cDailyPlayManager.eRewardType.GEMS;
			int[] amounts = { 50, 20, 100, 150, 200, 50, 9 };
			cDailyPlayManager.eRewardType[] types = { coins, gems, coins, coins, coins, gems, cDailyPlayManager.eRewardType.CHEST };
			for (int day = 0; day < amounts.Length; day++)
				((cDailyPlayManager)c).m_DailyPlayRewards.Add(new cDailyPlayManager.sReward(types[day], amounts[day]));
		}
		else if (c is cUIFinger)
			c.gameObject.AddComponent<Animation>();   // the pointing finger's tap animation
		else if (c is cIslandManager)
			foreach (Enums.eIsland island in Enum.GetValues(typeof(Enums.eIsland)))
				if (island >= 0 && island < Enums.eIsland.COUNT)
					((cIslandManager)c).m_IslandSettings.Add(new cIslandManager.sIslandSettings { m_Island = island, m_SkyboxMaterial = new Material(),
						m_ShorelineMaterial = new Material(), m_WaterMaterial = new Material(), m_FogColor = Color.white });
	}

	/// <summary>A curve from 0 to 1 over one second, evenly.</summary>
	static AnimationCurve Even() { return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)); }

	/// <summary>An arrow: its cButton (or its press) runs on the tap, and the finger's lift (pointer-up) calls release.</summary>
	static void Arrow(Button arrow, cButton.eButton button, UnityEngine.Events.UnityAction release, UnityEngine.Events.UnityAction press = null)
	{
		if (press != null)
			arrow.onClick.AddPersistentListener(press);
		else
			arrow.gameObject.AddComponent<cButton>().m_Button = button;
		EventTrigger.Entry lift = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		lift.callback.AddPersistentListener(release);
		arrow.gameObject.AddComponent<EventTrigger>().triggers.Add(lift);
	}

	/// <summary>A tap: the button's click, then the finger lifts (the pointer-up of its EventTrigger, where it has one).</summary>
	static void Tap(Button button)
	{
		button.onClick.Invoke();
		EventTrigger lift = button.GetComponent<EventTrigger>();
		if (lift != null)
			lift.OnPointerUp(new PointerEventData(EventSystem.current));
	}

	/// <summary>A page's leave or close button: it answers as this eButton, and to the device's back key.</summary>
	static void BackButton(GameObject go, cButton.eButton button)
	{
		cButton target = go.AddComponent<cButton>();
		target.m_Button = button;
		target.m_RespondToBackButton = true;
	}

	/// <summary>A list row: a button answering as this eButton, with its tick ("Button_Sprite") and its text.</summary>
	static GameObject Row(GameObject row, cButton.eButton button)
	{
		row.AddComponent<Button>();
		((RectTransform)row.transform).sizeDelta = new Vector2(0f, 100f);
		row.AddComponent<cButton>().m_Button = button;
		Child("Button_Sprite", row);
		Child("Name", row).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
		return row;
	}

	static GameObject MakeRacer(string name, Enums.eAIPlayers aiPlayer)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<Rigidbody>();
		new GameObject("Collider", typeof(CapsuleCollider)).transform.SetParent(go.transform, false);
		cPlayerController controller = go.AddComponent<cPlayerController>();
		controller.m_AIPlayer = aiPlayer;
		Fill(controller, go, 2);
		Complete(controller);
		if (aiPlayer != Enums.eAIPlayers.NOT_SET)
			Fill(go.AddComponent<cAI>(), go, 2);
		Fill(go.AddComponent<cJetskiSounds>(), go, 2);
		return go;
	}

	/// <summary>The page prefabs cUIManager instantiates: a root with cPage, child 0 (the content) with a Canvas and the page's screens.</summary>
	static List<cUIManager.sPageResource> MakePages()
	{
		RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>("UI/PageTransitions");
		List<cUIManager.sPageResource> pages = new List<cUIManager.sPageResource>();
		foreach (cPage.ePage type in Enum.GetValues(typeof(cPage.ePage)))
		{
			if (type == cPage.ePage.NOT_SET || type == cPage.ePage.DEBUG_SCREEN)
				continue;
			GameObject root = new GameObject(type.ToString());
			EngineStandIn.MarkAsAsset(root);
			cPage page = root.AddComponent<cPage>();
			page.m_Page = type;
			page.m_AnimatorController = controller;
			page.m_TransitionOutStateName = "TransitionOut";   // a forced hide jumps to it
			GameObject content = new GameObject("Content");
			content.SetActive(false);
			content.transform.SetParent(root.transform, false);
			content.AddComponent<Canvas>();
			Type[] screens;
			if (s_PageScreens.TryGetValue(type, out screens))
				foreach (Type t in screens)
				{
					Component c = content.AddComponent(t);
					Fill(c, content, 2);
					Complete(c);
				}
			EngineStandIn.MarkAsAsset(root);
			pages.Add(new cUIManager.sPageResource { m_Type = type, m_Prefab = root });
		}
		return pages;
	}

	/// <summary>
	/// Gives every inspector field what the engine's serialization would: blank placeholder objects for references,
	/// empty arrays, lists, strings and serializable objects where the field is still null.
	/// </summary>
	static void Fill(object target, GameObject owner, int depth)
	{
		for (Type t = target.GetType(); t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly
					|| f.IsDefined(typeof(HideInInspector), true))
					continue;
				object current = f.GetValue(target);
				Array held = current as Array;
				Type element = held != null ? f.FieldType.GetElementType() : null;
				if (held != null && held.Length > 0 && !element.IsValueType && (IsEngineType(element) || !typeof(MonoBehaviour).IsAssignableFrom(element)))
				{
					for (int i = 0; i < held.Length; i++)
						if (held.GetValue(i) == null)
							held.SetValue(Placeholder(element, f.Name + i, owner, depth), i);
					continue;
				}
				if (current != null && !f.FieldType.IsValueType && !(held != null && s_ArraySizes.ContainsKey(f.Name)))
					continue;
				object value = Placeholder(f.FieldType, f.Name, owner, depth);
				if (value != null)
					f.SetValue(target, value);
			}
	}

	static bool IsEngineType(Type t)
	{
		string ns = t.Namespace ?? "";
		return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("I2");
	}

	static object Placeholder(Type type, string name, GameObject owner, int depth)
	{
		if (type == typeof(string))
			return "";
		if (type.IsArray)
		{
			int size;
			s_ArraySizes.TryGetValue(name, out size);
			Array array = Array.CreateInstance(type.GetElementType(), size);
			for (int i = 0; i < size; i++)
				array.SetValue(Placeholder(type.GetElementType(), name + i, owner, depth), i);
			return array;
		}
		if (type == typeof(GameObject))
		{
			GameObject go = Child(name, owner).gameObject;
			if (name.EndsWith("Button"))
			{
				go.AddComponent<Button>();   // a button object: a button that animates its presses, on a canvas of its own
				go.AddComponent<Animator>();
				go.AddComponent<Canvas>();
			}
			return go;
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			Type concrete;
			if (!s_Concrete.TryGetValue(type, out concrete))
				concrete = type;
			if (concrete.IsAbstract || depth <= 0)
				return null;
			// A scene object's reference to one of the game's own behaviours is a prefab (or a link set at run time):
			// an inert asset, so that it wakes only as a copy.
			bool prefab = s_InScene && typeof(MonoBehaviour).IsAssignableFrom(concrete) && !IsEngineType(concrete);
			GameObject child = prefab ? new GameObject(name) : Child(name, owner).gameObject;
			if (prefab)
				child.SetActive(false);
			Component c = child.GetComponent(concrete) ?? child.AddComponent(concrete);
			if (c is Renderer)
				((Renderer)c).sharedMaterial = new Material();
			if (c is Selectable)
				child.AddComponent<Animator>();
			s_InScene &= !prefab;
			Fill(c, child, depth - 1);
			Complete(c);
			if (prefab)
			{
				s_InScene = true;
				EngineStandIn.MarkAsAsset(child);
				child.SetActive(true);
			}
			return c;
		}
		if (typeof(ScriptableObject).IsAssignableFrom(type))
			return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			if (type.IsAbstract)
				return null;
			ConstructorInfo size = type.GetConstructor(new[] { typeof(int), typeof(int) });
			return size != null ? size.Invoke(new object[] { 4, 4 }) : Activator.CreateInstance(type, true);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(type);
		if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsEnum && !type.IsPrimitive
			&& (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null) && type.Namespace != "System")
		{
			object value = Activator.CreateInstance(type);
			if (depth > 0)
				Fill(value, owner, depth - 1);
			return value;
		}
		if (type == typeof(AnimationCurve))
			return new AnimationCurve();
		return null;
	}

	static Transform Child(string name, GameObject owner)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(owner.transform, false);
		return child.transform;
	}

	/// <summary>A tap on the button that carries this eButton: its cButton answers as it would to a touch.</summary>
	public static void Press(cButton.eButton button)
	{
		cButton target;
		if (!s_Taps.TryGetValue(button, out target) || target == null)
		{
			foreach (cButton b in UnityEngine.Object.FindObjectsOfType<cButton>())
				if (b.m_Button == button)
					target = b;
			if (target == null)
			{
				GameObject go = new GameObject(button.ToString(), typeof(RectTransform), typeof(Button));
				go.SetActive(false);
				Child("Label", go).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
				target = go.AddComponent<cButton>();
				target.m_Button = button;
				go.SetActive(true);
			}
			s_Taps[button] = target;
		}
		Tap(target.GetComponent<Button>());
	}

	/// <summary>A racer (the player by default) enters the finish line's trigger, as the physics would when it gets there (the stand-in moves no rigidbody).</summary>
	public static void CrossFinishLine(Enums.eAIPlayers racer = Enums.eAIPlayers.NOT_SET)
	{
		GameObject line = new GameObject("FinishLine", typeof(BoxCollider));
		line.tag = "Collision_FinishLine";
		cPlayerController controller = racer == Enums.eAIPlayers.NOT_SET ? Main.RaceManager.m_PlayerController : Main.AIManager.GetAIPlayerController(racer);
		EngineStandIn.TriggerEnter(controller.gameObject, line.GetComponent<Collider>());
	}

	/// <summary>
	/// The player's jetski goes along the track to the nearest pickup the track spawned ahead of it (a coin or a power-up)
	/// and enters its trigger, as the physics would when it gets there (the stand-in moves no rigidbody); false when none is left.
	/// </summary>
	public static bool ReachNextPickup()
	{
		Transform player = Main.RaceManager.m_PlayerController.transform;
		cSpawnableObject next = null;
		foreach (cSpawnableObject o in Main.TrackManager.m_ActiveFurnitureObjects)
			if ((o.gameObject.layer == cGlobalData.Layer_Reward || o.m_Coin != null) && o.transform.position.z > player.position.z
				&& (next == null || o.transform.position.z < next.transform.position.z))
				next = o;
		if (next == null)
			return false;
		player.position = new Vector3(player.position.x, player.position.y, next.transform.position.z);
		EngineStandIn.TriggerEnter(player.gameObject, next.GetComponent<Collider>());
		return true;
	}

	/// <summary>One touch of the screen's middle: down for a frame, then up for a frame.</summary>
	public static void TouchScreen()
	{
		Vector2 middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.SetTouches(new Touch { position = middle, phase = TouchPhase.Began });
		EngineStandIn.Step();
		Input.SetTouches(new Touch { position = middle, phase = TouchPhase.Ended });
		EngineStandIn.Step();
		Input.SetTouches();
	}

	/// <summary>Types text into the open on-screen keyboard, a character a frame into the emptied field, then presses done; false when none is open.</summary>
	public static bool TypeText(string text)
	{
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.LastOpened;
		if (keyboard == null || !keyboard.active)
			return false;
		for (int i = 1; i <= text.Length; i++)
		{
			keyboard.text = text.Substring(0, i);
			EngineStandIn.Step();
		}
		keyboard.done = true;
		return true;
	}

	/// <summary>
	/// A tap on a UI Button the player can tap (active, enabled, interactable), by its GameObject's name or the end of its
	/// path ("m_ChestSlots0/m_OpenButton"), for buttons with no eButton of their own or several sharing one; of several,
	/// the nth (from 1) in scene order. False when there is none.
	/// </summary>
	public static bool TapNamed(string name, int nth)
	{
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
		{
			string path = b.name;
			for (Transform t = b.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			if (b.isActiveAndEnabled && b.interactable && ("/" + path).EndsWith("/" + name) && --nth == 0)
			{
				Tap(b);
				return true;
			}
		}
		return false;
	}
}
