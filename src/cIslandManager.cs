/*
 * Manages the island environment the player sees. It preloads one island object per enum value and
 * keeps only the selected one active. It applies that island's fog, skybox and world-curve
 * settings. Title-screen move methods store a target index, and TransitionTitleScreenIsland saves
 * it and calls SetIslandSelected to swap the island, pages, character and jetski. House and props
 * upgrades are bought with coins or granted as rewards, and both paths meet in a Perform method
 * that saves the level, starts the upgrade on the active island and records events.
 */
using UnityEngine;
using System.Collections.Generic;
using VacuumShaders.CurvedWorld;
using I2.Loc;

/// <summary>
/// Registers itself as Main.IslandManager in Awake. Most methods dereference m_CurrentIsland, so
/// they assume SetIslandSelected has already run.
/// </summary>
public class cIslandManager : MonoBehaviour
{
	/// <summary>
	/// One entry per island, matched to the player's selection by m_Island in UpdateSettings. The
	/// bend and bias pairs are the resting curve that the boss transition lerps away from and back
	/// to.
	/// </summary>
	[System.Serializable]
	public struct sIslandSettings
	{
		public Enums.eIsland m_Island;

		public Material m_SkyboxMaterial;
		public Material m_ShorelineMaterial;
		public Material m_WaterMaterial;
		public Color m_FogColor;
		public Vector2 m_CurveWorldBendSize;
		public Vector2 m_CurveWorldBias;
	}

	public CurvedWorld_Controller m_CurveWorld;

	/// <summary>
	/// Searched in order by UpdateSettings; if two entries share an m_Island, only the first is
	/// used.
	/// </summary>
	public List<sIslandSettings> m_IslandSettings = new List<sIslandSettings>();
	/// <summary>
	/// Copy of the matched entry, read by SetWorldCurve and both lerp methods. It stays at its
	/// default until UpdateSettings finds a match.
	/// </summary>
	sIslandSettings m_CurrentIslandSettings;

	public cIsland m_CurrentIsland;

	public cIslandUpgradesScreen m_IslandsUpgradeScreen;

	/// <summary>
	/// World-curve values reached at parameter 1 in LerpWorldCurveToTransitionCurve and left from
	/// at 0 in LerpWorldCurveFromTransitionCurve.
	/// </summary>
	[Header("Boss Transition")]
	public Vector2 m_BossTransitionCurveWorldBendSize;
	public Vector2 m_BossTransitionCurveWorldBias;

	/// <summary>
	/// Scratch values holding the interpolated curve; each lerp call overwrites them.
	/// </summary>
	Vector2 m_CurveWorldBendSizeLerp;
	Vector2 m_CurveWorldBiasLerp;

	[Header("Customisation Scene")]
	public cCustomisationScreen3D m_CustomisationScene;
	public cCustomisationScreen3D m_CustomisationSceneInstance;

	Dictionary<Enums.eIsland, string> m_IslandNames;

	/// <summary>
	/// Index of the island a title-screen move is heading to. -1 means no move is pending, and
	/// TransitionTitleScreenIsland resets it to -1 after use.
	/// </summary>
	int m_TransitioningToTitleScreenIsland = -1;

	cShuffleBag<Enums.eIsland> m_Bag = new cShuffleBag<Enums.eIsland>();

	/// <summary>
	/// Direction the character enters from when the next island is shown. It is kept between calls,
	/// so a selection made with no current island reuses the previous value, which starts as true.
	/// </summary>
	bool m_bCharacterAppearsFromLeft = true;

	/// <summary>
	/// Field initialisers run before Awake, so m_ResourcePath and m_IslandInstances already exist
	/// when the preload loop runs. Names are localised once here and cached, so GetIslandName
	/// returns the text fetched at Awake time.
	/// </summary>
	void Awake()
	{
		Main.IslandManager = this;

		Main.ClassInitialised( this );

		m_IslandNames = new Dictionary<Enums.eIsland, string>( new Enums.sIslandComparer() )
		{
			{ Enums.eIsland.TOM, ScriptLocalization.Get( "Island Names/tom" ) },
			{ Enums.eIsland.ANGELA, ScriptLocalization.Get( "Island Names/angela" ) },
			{ Enums.eIsland.HANK, ScriptLocalization.Get( "Island Names/hank" ) },
			{ Enums.eIsland.GINGER, ScriptLocalization.Get( "Island Names/ginger" ) },
			{ Enums.eIsland.BEN, ScriptLocalization.Get( "Island Names/ben" ) },
		};
        // Each island prefab is loaded, instantiated and hidden up front, so switching islands
        // later only toggles active state.
        for (int i = 0; i < (int)Enums.eIsland.COUNT; i++)
        {
            m_IslandInstances[i] = Instantiate(Resources.Load<GameObject>(m_ResourcePath[(Enums.eIsland)i])).GetComponent<cIsland>();
            m_IslandInstances[i].gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Looks up the cached name; an island missing from the dictionary logs an error and returns an
	/// empty string. With FixForRTL true the text goes through LocalizationManager.FixRTL_IfNeeded;
	/// pass false to get the raw stored string.
	/// </summary>
	public string GetIslandName( Enums.eIsland island, bool FixForRTL = true )
	{
		if ( m_IslandNames.ContainsKey( island ) )
		{
			if ( FixForRTL )
			{
				return LocalizationManager.FixRTL_IfNeeded(m_IslandNames[ island ]);
			}
			else
			{
				return m_IslandNames[ island ];
			}
		}
		else
		{
			Debug.LogError( "Unknown island " + island.ToString() );
			return string.Empty;
		}
	}

	void Start()
	{
		UpdateSettings();
	}

	/// <summary>
	/// Applies the settings for Main.SaveDataPlayer.IslandSelected, not TitleIslandSelected,
	/// stopping at the first matching entry. If nothing matches, it logs an error and leaves the
	/// fog, skybox, curve and cached settings as they were.
	/// </summary>
	public void UpdateSettings()
	{
		Enums.eIsland currentIsland = Main.SaveDataPlayer.IslandSelected;

		int numSettings = m_IslandSettings.Count;
		for ( int i = 0; i < numSettings; i++ )
		{
			if ( m_IslandSettings[ i ].m_Island == currentIsland )
			{
				RenderSettings.fogColor = m_IslandSettings[ i ].m_FogColor;
                Main.Camera.m_Skybox.sharedMaterial = m_IslandSettings[i].m_SkyboxMaterial;
				m_CurveWorld.SetBend( m_IslandSettings[ i ].m_CurveWorldBendSize );
				m_CurveWorld.SetBias( m_IslandSettings[ i ].m_CurveWorldBias );

				// Cached so later curve resets and boss-transition lerps use this island's values.
				m_CurrentIslandSettings = m_IslandSettings[ i ];

				return;
			}
		}

		Debug.LogError( "Failed to find Island Settings for " + currentIsland.ToString() + ". Please add this island to the IslandManager" );
	}

	/// <summary>
	/// Only the fog changes here; UpdateSettings puts back the island's fog colour.
	/// </summary>
	public void SetTransitionFog()
	{
		RenderSettings.fogColor = Color.black;
	}

	/// <summary>
	/// Restores the cached island curve, for example after a boss-transition lerp has moved it.
	/// </summary>
	public void SetWorldCurve()
	{
		m_CurveWorld.SetBend( m_CurrentIslandSettings.m_CurveWorldBendSize );
		m_CurveWorld.SetBias( m_CurrentIslandSettings.m_CurveWorldBias );
	}

	/// <summary>
	/// fInverseLerp 0 gives the island curve and 1 gives the boss-transition curve; Mathf.Lerp
	/// clamps values outside 0..1. Example: island bend x 2, boss bend x 10 and fInverseLerp 0.25
	/// give 2 + 0.25 * 8 = 4.
	/// </summary>
	public void LerpWorldCurveToTransitionCurve( float fInverseLerp )
	{
		m_CurveWorldBendSizeLerp.x = Mathf.Lerp( m_CurrentIslandSettings.m_CurveWorldBendSize.x, m_BossTransitionCurveWorldBendSize.x, fInverseLerp );
		m_CurveWorldBendSizeLerp.y = Mathf.Lerp( m_CurrentIslandSettings.m_CurveWorldBendSize.y, m_BossTransitionCurveWorldBendSize.y, fInverseLerp );

		m_CurveWorldBiasLerp.x = Mathf.Lerp( m_CurrentIslandSettings.m_CurveWorldBias.x, m_BossTransitionCurveWorldBias.x, fInverseLerp );
		m_CurveWorldBiasLerp.y = Mathf.Lerp( m_CurrentIslandSettings.m_CurveWorldBias.y, m_BossTransitionCurveWorldBias.y, fInverseLerp );

		m_CurveWorld.SetBend( m_CurveWorldBendSizeLerp );
		m_CurveWorld.SetBias( m_CurveWorldBiasLerp );
	}

	/// <summary>
	/// Mirror of the method above: 0 gives the boss-transition curve and 1 the island curve.
	/// Driving the parameter from 0 to 1 ends where SetWorldCurve would.
	/// </summary>
	public void LerpWorldCurveFromTransitionCurve( float fInverseLerp )
	{
		m_CurveWorldBendSizeLerp.x = Mathf.Lerp( m_BossTransitionCurveWorldBendSize.x, m_CurrentIslandSettings.m_CurveWorldBendSize.x, fInverseLerp );
		m_CurveWorldBendSizeLerp.y = Mathf.Lerp( m_BossTransitionCurveWorldBendSize.y, m_CurrentIslandSettings.m_CurveWorldBendSize.y, fInverseLerp );

		m_CurveWorldBiasLerp.x = Mathf.Lerp( m_BossTransitionCurveWorldBias.x, m_CurrentIslandSettings.m_CurveWorldBias.x, fInverseLerp );
		m_CurveWorldBiasLerp.y = Mathf.Lerp( m_BossTransitionCurveWorldBias.y, m_CurrentIslandSettings.m_CurveWorldBias.y, fInverseLerp );

		m_CurveWorld.SetBend( m_CurveWorldBendSizeLerp );
		m_CurveWorld.SetBias( m_CurveWorldBiasLerp );
	}

    /// <summary>
    /// m_ResourcePath must hold a path for every index below eIsland.COUNT. A missing key throws in
    /// Awake.
    /// </summary>
    Dictionary<Enums.eIsland, string> m_ResourcePath = new Dictionary<Enums.eIsland, string>()
    {
        { Enums.eIsland.TOM, "Houses/Tom_Home" },
        { Enums.eIsland.ANGELA, "Houses/Angela_Home" },
        { Enums.eIsland.HANK, "Houses/Hank_Home" },
        { Enums.eIsland.GINGER, "Houses/Ginger_Home" },
        { Enums.eIsland.BEN, "Houses/Ben_Home" }
    };
    /// <summary>
    /// This array is fixed at five slots and must be at least eIsland.COUNT long.
    /// </summary>
    cIsland[] m_IslandInstances = new cIsland[5];

    /// <summary>
    /// Hides the old character and island, activates newIsland's preloaded instance, then shows
    /// either the owned-island pages with jetski and character or the locked-island page. newIsland
    /// must be below eIsland.COUNT, because m_CurrentIsland is only assigned inside the loop and is
    /// used straight after it.
    /// </summary>
    public void SetIslandSelected( Enums.eIsland newIsland, bool justUnlocked = false )
    {
        if (m_CurrentIsland != null && m_CurrentIsland.m_IslandType != Enums.eIsland.NONE)
        {
            // Entering a higher-numbered island brings the character in from the left. The two
            // checks below treat TOM and BEN as neighbours across the wrap, matching the camera
            // wrap cases in TransitionTitleScreenIsland.
            m_bCharacterAppearsFromLeft = newIsland > m_CurrentIsland.m_IslandType;
            if (m_CurrentIsland.m_IslandType == Enums.eIsland.BEN && newIsland == Enums.eIsland.TOM)
            {
                m_bCharacterAppearsFromLeft = true;
            }
            else if (m_CurrentIsland.m_IslandType == Enums.eIsland.TOM && newIsland == Enums.eIsland.BEN)
            {
                m_bCharacterAppearsFromLeft = false;
            }
            m_CurrentIsland.ToggleCharacter(false, true, false);
            m_CurrentIsland.gameObject.SetActive(false);
            m_CurrentIsland = null;
        }
        // Every other preloaded island is deactivated, so only the selected one stays active. The
        // index matches newIsland's enum value, which assumes the enum is ordered from 0 to
        // eIsland.COUNT-1.
        for (int i = 0; i < (int)Enums.eIsland.COUNT; i++)
        {
            if (i == (int)newIsland)
            {
                m_CurrentIsland = m_IslandInstances[i];
            }
            else if (m_IslandInstances[i].gameObject.activeSelf)
            {
                m_IslandInstances[i].gameObject.SetActive(false);
            }
        }
        // Enabling the island also starts its ambient audio through SetIslandEnabled.
        SetIslandEnabled(true);

        if ( Main.SaveDataPlayer.GetIslandOwned( newIsland ) )
        {
            Main.UIManager.HidePage(cPage.ePage.LOCKED_ENVIRONMENT_SCREEN);

            // The title and boss bar pages are shown only outside the intro, when the island was
            // not just bought, and once the UPGRADE_JETSKI FTUE is complete. Otherwise those pages
            // keep whatever state they had.
            if (!Main.IntroScene.ShouldShow() && !justUnlocked && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.UPGRADE_JETSKI))
            {
                Main.TitleScreen.Refresh();
                Main.BossBarScreen.Refresh();
                Main.UIManager.ShowPage(cPage.ePage.TITLE_SCREEN);
                Main.UIManager.ShowPage(cPage.ePage.BOSS_BAR_SCREEN);
            }

            m_CurrentIsland.ToggleJetski(true);
            // A just-unlocked island keeps its character hidden.
            m_CurrentIsland.ToggleCharacter(!justUnlocked, m_bCharacterAppearsFromLeft, true);
        }
        else
        {
            Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
            Main.UIManager.HidePage(cPage.ePage.BOSS_BAR_SCREEN);
            m_CurrentIsland.ToggleCharacter(false, true, false);
            m_CurrentIsland.ToggleJetski(false);
            Main.UIManager.ShowPage(cPage.ePage.LOCKED_ENVIRONMENT_SCREEN);
            Main.LockedIslandScreen.Refresh();
        }

        // In the intro scene the setup above still runs, but the island ends up disabled.
        if ( Main.GameManager.m_State == cGameManager.eState.INTRO_SCENE )
        {
            SetIslandEnabled( false );
        }
    }

	/// <summary>
	/// Requires m_CurrentIsland to be set. Only enabling touches audio: it fades in the ambient
	/// track for the island type, while disabling leaves audio unchanged here.
	/// </summary>
	public void SetIslandEnabled( bool bEnabled )
	{
		m_CurrentIsland.SetIslandEnabled( bEnabled );

		if ( bEnabled )
		{
			Main.AudioManager.ChangeAmbient( Main.AudioManager.GetAmbient( m_CurrentIsland.m_IslandType ), 0, cAudioManager.eAmbientTransitionType.FADE_IN_OUT );
		}
	}

	/// <summary>
	/// Buys the next house level for the current island with coins. The price index works out to
	/// the current level: for level value 2, priceLevel is 1 and the price is looked up at 1 + 1 =
	/// 2. Coins are taken before PerformHouseUpgrade, so its SaveGame stores both the spend and the
	/// new level.
	/// </summary>
	public void TryPurchaseHouseUpgrade()
	{
		Enums.eIsland currentIslandType = m_CurrentIsland.m_IslandType;
		Enums.eIslandUpgrade currentLevel = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( currentIslandType );
		if ( currentLevel < Enums.eIslandUpgrade.UPGRADE_5 )
		{
			int priceLevel = (int)currentLevel - 1;
			int price = GetHouseUpgradePrice( currentIslandType, (Enums.eIslandUpgrade)priceLevel + 1 );
			// Example: 300 coins and a price of 500 give a balance of -200. The popup is then told
			// 200 more coins are needed and is given this method to retry.
			int balance = Main.SaveDataPlayer.Coins - price;
			if ( balance >= 0 )
			{
				++currentLevel;

				Main.SaveDataPlayer.Coins = balance;
				Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_COINS, Main.SaveDataPlayer.Coins );

				// The callback captures price and the post-purchase balance, adding a coin-spend
				// event after the build event.
				PerformHouseUpgrade( currentIslandType, currentLevel, ( string islandID, string upgradeID ) =>
				{
					VALVATOR.addEvent( "building", "gc", "coins", upgradeID, price, balance, islandID );
				} );
			}
			else
			{
				Main.NotEnoughCoinsPopup.Show( -balance, TryPurchaseHouseUpgrade );
			}
		}
		else
		{
			Debug.LogError( "Trying to upgrade island house to level " + (int)currentLevel + ", when max level is: " + (int)Enums.eIslandUpgrade.UPGRADE_5 );
		}
	}

	/// <summary>
	/// Grants the next house level free. It passes no callback, so only the build event is
	/// recorded.
	/// </summary>
	public void RewardWithHouseUpgrade()
	{
		Enums.eIsland currentIslandType = m_CurrentIsland.m_IslandType;
		Enums.eIslandUpgrade currentLevel = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( currentIslandType );
		if ( currentLevel < Enums.eIslandUpgrade.UPGRADE_5 )
		{
			++currentLevel;

			PerformHouseUpgrade( currentIslandType, currentLevel, null );
		}
		else
		{
			Debug.LogError( "Trying to upgrade island house to level " + (int)currentLevel + ", when max level is: " + (int)Enums.eIslandUpgrade.UPGRADE_5 );
		}
	}

	/// <summary>
	/// Shared tail for bought and rewarded house upgrades. island should be the active island's
	/// type, because the upgrade always starts on m_CurrentIsland whatever island is passed.
	/// </summary>
	void PerformHouseUpgrade( Enums.eIsland island, Enums.eIslandUpgrade upgradeLevel, System.Action<string, string> finalTelemetry )
	{
		Main.SaveDataPlayer.SetIslandHouseUpgrade( island, upgradeLevel );
		Main.SaveDataManager.SaveGame();

		m_CurrentIsland.StartHouseUpgrade( upgradeLevel );

		m_IslandsUpgradeScreen.FTUEComplete();
		m_IslandsUpgradeScreen.m_bCurrentlyUpgrading = true;

		// Recalculated before GetScoreMultiplier below, so the event reports the multiplier after
		// this upgrade.
		Main.MetagameManager.RecalculateScoreMultiplier();
		Main.UIManager.HidePage( cPage.ePage.BUILD_SCREEN );
		if ( !Main.UIManager.IsPageActive( cPage.ePage.BOSS_BAR_SCREEN ) )
		{
			Main.UIManager.ShowPage( cPage.ePage.BOSS_BAR_SCREEN );
		}
		TryPlayBossUnlockAnimation( island );

		int newBossMulti = Main.MetagameManager.GetScoreMultiplier();

		string bossNext = null;

		// Once house and props are both at UPGRADE_5, bossNext names the following island; for the
		// last island it stays null.
		bool bHouseFinalUpgrade = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( island ) == Enums.eIslandUpgrade.UPGRADE_5;
		bool bPropsFinalUpgrade = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( island ) == Enums.eIslandUpgrade.UPGRADE_5;
		if ( bHouseFinalUpgrade && bPropsFinalUpgrade && (int)island + 1 < (int)Enums.eIsland.COUNT )
		{
			bossNext = ( ( Enums.eIsland )( ( int )island + 1 ) ).ToString();
		}

		string islandID = island.ToString();
		// Uses the level before the upgrade: moving to level value 3 puts enum value 2 after the
		// HOUSE_ prefix.
		string upgradeID = "HOUSE_" + ( Enums.eIslandUpgrade )( (int)upgradeLevel - 1 );
		VALVATOR.addEvent( "building", "build", islandID, upgradeID, (int)upgradeLevel, newBossMulti, bossNext );
		if ( finalTelemetry != null )
		{
			finalTelemetry.Invoke( islandID, upgradeID );
		}
	}

	/// <summary>
	/// Props counterpart of TryPurchaseHouseUpgrade, with the same price index, spend order and
	/// shortfall popup.
	/// </summary>
	public void TryPurchasePropsUpgrade()
	{
		Enums.eIsland currentType = m_CurrentIsland.m_IslandType;
		Enums.eIslandUpgrade currentLevel = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( currentType );
		if ( currentLevel < Enums.eIslandUpgrade.UPGRADE_5 )
		{
			int priceLevel = (int)currentLevel - 1;
			int price = GetPropsUpgradePrice( currentType, (Enums.eIslandUpgrade)priceLevel + 1 );
			int balance = Main.SaveDataPlayer.Coins - price;
			if ( balance >= 0 )
			{
				++currentLevel;
				
				Main.SaveDataPlayer.Coins = balance;
				Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_COINS, Main.SaveDataPlayer.Coins );
				
				PerformPropsUpgrade( currentType, currentLevel, ( string islandID, string upgradeID ) =>
				{
					VALVATOR.addEvent( "building", "gc", "coins", upgradeID, price, balance, islandID );
				} );
			}
			else
			{
				Main.NotEnoughCoinsPopup.Show( -balance, TryPurchasePropsUpgrade );
			}
		}
		else
		{
			Debug.LogError( "Trying to upgrade island props to level " + (int)currentLevel + ", when max level is: " + (int)Enums.eIslandUpgrade.UPGRADE_5 );
		}
	}

	/// <summary>
	/// Grants the next props level free, with no spend event.
	/// </summary>
	public void RewardWithPropsUpgrade()
	{
		Enums.eIsland currentType = m_CurrentIsland.m_IslandType;
		Enums.eIslandUpgrade currentLevel = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( currentType );
		if ( currentLevel < Enums.eIslandUpgrade.UPGRADE_5 )
		{
			++currentLevel;

			PerformPropsUpgrade( currentType, currentLevel, null );
		}
		else
		{
			Debug.LogError( "Trying to upgrade island props to level " + (int)currentLevel + ", when max level is: " + (int)Enums.eIslandUpgrade.UPGRADE_5 );
		}
	}

	/// <summary>
	/// Same flow as PerformHouseUpgrade, except the boss unlock animation is requested before the
	/// build screen is hidden and the boss bar is shown.
	/// </summary>
	void PerformPropsUpgrade( Enums.eIsland island, Enums.eIslandUpgrade upgradeLevel, System.Action<string, string> finalTelemetry )
	{
		Main.SaveDataPlayer.SetIslandPropsUpgrade( island, upgradeLevel );
		Main.SaveDataManager.SaveGame();
		
		m_CurrentIsland.StartPropsUpgrade( upgradeLevel );

		m_IslandsUpgradeScreen.FTUEComplete();
		m_IslandsUpgradeScreen.m_bCurrentlyUpgrading = true;

		Main.MetagameManager.RecalculateScoreMultiplier();
		TryPlayBossUnlockAnimation( island );
		Main.UIManager.HidePage(cPage.ePage.BUILD_SCREEN);
		if ( !Main.UIManager.IsPageActive( cPage.ePage.BOSS_BAR_SCREEN ) )
		{
			Main.UIManager.ShowPage( cPage.ePage.BOSS_BAR_SCREEN );
		}

		int newBossMulti = Main.MetagameManager.GetScoreMultiplier();

		string bossNext = null;
		
		bool bHouseFinalUpgrade = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( island ) == Enums.eIslandUpgrade.UPGRADE_5;
		bool bPropsFinalUpgrade = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( island ) == Enums.eIslandUpgrade.UPGRADE_5;
		if ( bHouseFinalUpgrade && bPropsFinalUpgrade && (int)island + 1 < (int)Enums.eIsland.COUNT )
		{
			bossNext = ( ( Enums.eIsland )( ( int )island + 1 ) ).ToString();
		}
		
		string islandID = island.ToString();
		// As with houses, the ID uses the level before the upgrade, here with a PROPS_ prefix.
		string upgradeID = "PROPS_" + ( Enums.eIslandUpgrade )( ( int )upgradeLevel - 1 );
		VALVATOR.addEvent( "building", "build", islandID, upgradeID, (int)upgradeLevel, newBossMulti, bossNext );
		if ( finalTelemetry != null )
		{
			finalTelemetry.Invoke( islandID, upgradeID );
		}
	}

	/// <summary>
	/// Returns 0 for UPGRADE_5 without indexing any table, and 0 with an error for an island
	/// outside the five cases. Otherwise it indexes the island's tweakable array by the level's
	/// integer value, so each array must be longer than the largest level passed.
	/// </summary>
	public int GetHouseUpgradePrice( Enums.eIsland island, Enums.eIslandUpgrade upgradeLevel )
	{
		int price = 0;

		if ( upgradeLevel != Enums.eIslandUpgrade.UPGRADE_5 )
		{
			switch ( island )
			{
				case Enums.eIsland.TOM:
				{
					price = Main.TweakablesManager.m_TomIslandHousePrice[ (int)upgradeLevel ];
				}
				break;
				case Enums.eIsland.ANGELA:
				{
					price = Main.TweakablesManager.m_AngelaIslandHousePrice[ (int)upgradeLevel ];
				}
				break;
				case Enums.eIsland.HANK:
				{
					price = Main.TweakablesManager.m_HankIslandHousePrice[ (int)upgradeLevel ];
				}
				break;
				case Enums.eIsland.GINGER:
				{
					price = Main.TweakablesManager.m_GingerIslandHousePrice[ (int)upgradeLevel ];
				}
				break;
				case Enums.eIsland.BEN:
				{
					price = Main.TweakablesManager.m_BenIslandHousePrice[ (int)upgradeLevel ];
				}
				break;
				default:
				{
					Debug.LogError( "Trying to get house upgrade price for unknown character -> " + island );
				}
				break;
			}
		}

		return price;
	}

	/// <summary>
	/// Props counterpart of GetHouseUpgradePrice, with the same zero results and indexing.
	/// </summary>
	public int GetPropsUpgradePrice( Enums.eIsland island, Enums.eIslandUpgrade upgradeLevel )
	{
		int price = 0;

		if ( upgradeLevel != Enums.eIslandUpgrade.UPGRADE_5 )
		{
			switch ( island )
			{
				case Enums.eIsland.TOM:
				{
					price = Main.TweakablesManager.m_TomIslandPropsPrice[ (int)upgradeLevel ];
				}
				break;
				case Enums.eIsland.ANGELA:
				{
					price = Main.TweakablesManager.m_AngelaIslandPropsPrice[ (int)upgradeLevel ];
				}
				break;
				case Enums.eIsland.HANK:
				{
					price = Main.TweakablesManager.m_HankIslandPropsPrice[ (int)upgradeLevel ];
				}
				break;
				case Enums.eIsland.GINGER:
				{
					price = Main.TweakablesManager.m_GingerIslandPropsPrice[ (int)upgradeLevel ];
				}
				break;
				case Enums.eIsland.BEN:
				{
					price = Main.TweakablesManager.m_BenIslandPropsPrice[ (int)upgradeLevel ];
				}
				break;
				default:
				{
					Debug.LogError( "Trying to get props upgrade price for unknown character -> " + island );
				}
				break;
			}
		}

		return price;
	}

	/// <summary>
	/// Checks the title-screen island, not m_CurrentIsland. It returns true when either track is
	/// below UPGRADE_5 and its price at the current level fits the coin balance.
	/// </summary>
	public bool IsCurrentIslandUpgradeAvailable()
	{
		int coins = Main.SaveDataPlayer.Coins;
		Enums.eIslandUpgrade currentHouseLevel = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( Main.SaveDataPlayer.TitleIslandSelected );
		Enums.eIslandUpgrade currentPropsLevel = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( Main.SaveDataPlayer.TitleIslandSelected );
		
		if ( ( currentHouseLevel != Enums.eIslandUpgrade.UPGRADE_5 && coins >= GetHouseUpgradePrice( Main.SaveDataPlayer.TitleIslandSelected, currentHouseLevel ) ) ||
		     ( currentPropsLevel != Enums.eIslandUpgrade.UPGRADE_5 && coins >= GetPropsUpgradePrice( Main.SaveDataPlayer.TitleIslandSelected, currentPropsLevel ) ) )
		{
		 	return true;
		}

		return false;
	}

	/// <summary>
	/// Buys the current island with gems. The price is wrapped in a Func so the not-enough-gems
	/// popup can read it, and TryPurchaseIsland is passed as the retry.
	/// </summary>
	public void TryPurchaseIsland()
	{
		Enums.eIsland island = m_CurrentIsland.m_IslandType;
		System.Func<int> getIslandPrice = () =>
		{
			return Main.TweakablesManager.m_IslandBuyPrices[(int)island];
		};
		int playerGems = Main.SaveDataPlayer.Gems;
		playerGems -= getIslandPrice.Invoke();
		if ( playerGems >= 0 )
		{
			Main.SaveDataPlayer.Gems = playerGems;

			Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_GEMS, Main.SaveDataPlayer.Gems );

			// The island value is cast straight to eCharacter, so the character marked as owned is
			// the one with the same numeric value.
			Main.SaveDataPlayer.SetCharacterOwned( true, (Enums.eCharacter)island );
			Main.SaveDataPlayer.SetIslandOwned( true, island );
			Main.SaveDataPlayer.SetIslandUnlockShown( true, island );

			// Reselecting with justUnlocked true keeps the character hidden and skips the title
			// pages while the unlock screen is shown.
			Main.IslandManager.SetIslandSelected( island, true );

			// Saved after selection, so ownership, gem spend and the unlock flag persist together.
			Main.SaveDataPlayer.LocalAndCloudSave();

			Main.UIManager.ShowPage(cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN);
			Main.UnlockedIslandScreen.Refresh();
		}
		else
		{
			Main.NotEnoughGemsPopup.Show( getIslandPrice, TryPurchaseIsland );
		}
	}

	/// <summary>
	/// Stores the next index for TransitionTitleScreenIsland and starts the reverse transition
	/// screen. It picks the locked or unlocked variant by whether the island being left is owned.
	/// </summary>
	public void MoveToNextTitleScreenIsland()
	{
		// Adding eIsland.COUNT before the modulo keeps the sum positive, so the last island wraps to
		// index 0. With five islands, going forward from 4 gives (4+5+1)%5 = 0.
		m_TransitioningToTitleScreenIsland = ( ( ( int )Main.SaveDataPlayer.TitleIslandSelected + (int)Enums.eIsland.COUNT + 1 ) % (int)Enums.eIsland.COUNT );
		if ( Main.SaveDataPlayer.GetIslandOwned( Main.SaveDataPlayer.TitleIslandSelected ) )
		{
			Main.TitleTransitionReverseScreen.TransitionFromUnlockedIsland();
		}
		else
		{
			Main.TitleTransitionReverseScreen.TransitionFromLockedIsland();
		}
	}

	/// <summary>
	/// Same as the method above, but steps back one island and uses the forward transition screen.
	/// </summary>
	public void MoveToPreviousTitleScreenIsland()
	{
		// Adding eIsland.COUNT before subtracting one stops the modulo going negative. Going back
		// from 0 gives (0+5-1)%5 = 4.
		m_TransitioningToTitleScreenIsland = ( ( ( int )Main.SaveDataPlayer.TitleIslandSelected + (int)Enums.eIsland.COUNT - 1 ) % (int)Enums.eIsland.COUNT );
		if ( Main.SaveDataPlayer.GetIslandOwned( Main.SaveDataPlayer.TitleIslandSelected ) )
		{
			Main.TitleTransitionScreen.TransitionFromUnlockedIsland();
		}
		else
		{
			Main.TitleTransitionScreen.TransitionFromLockedIsland();
		}
	}

	/// <summary>
	/// Walks down from the current title island, including it, to the first owned one. Example: at
	/// index 3 with only 0 and 1 owned, it checks 3, then 2, then stops at 1. If no island is
	/// owned, the target ends at 0.
	/// </summary>
	public void MoveToPreviousUnlockedIsland()
	{
		for ( int island = (int)Main.SaveDataPlayer.TitleIslandSelected; island >= 0; --island )
		{
			m_TransitioningToTitleScreenIsland = island;
			if ( Main.SaveDataPlayer.GetIslandOwned((Enums.eIsland)island) )
			{
				break;
			}
		}
		
		if ( Main.SaveDataPlayer.GetIslandOwned( Main.SaveDataPlayer.TitleIslandSelected ) )
		{
			Main.TitleTransitionScreen.TransitionFromUnlockedIsland();
		}
		else
		{
			Main.TitleTransitionScreen.TransitionFromLockedIsland();
		}
	}

	/// <summary>
	/// Applies the target stored by a move method; with no target it logs an error and returns. The
	/// TOM/BEN wrap checks come first, so last to first plays right-in like a forward step and
	/// first to last plays left-in. A target equal to the current island plays no camera animation
	/// but is still applied.
	/// </summary>
	public void TransitionTitleScreenIsland()
	{
		if ( m_TransitioningToTitleScreenIsland == -1 )
		{
			Debug.LogError( "TransitioningTo island has not been set" );
			return;
		}

		if ( Main.SaveDataPlayer.TitleIslandSelected == Enums.eIsland.BEN && m_TransitioningToTitleScreenIsland == (int)Enums.eIsland.TOM )
		{
			Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionRightIn();
		}
		else if ( Main.SaveDataPlayer.TitleIslandSelected == Enums.eIsland.TOM && m_TransitioningToTitleScreenIsland == (int)Enums.eIsland.BEN)
		{
			Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionLeftIn();
		}
		else if ( m_TransitioningToTitleScreenIsland > ( int )Main.SaveDataPlayer.TitleIslandSelected )
		{
			Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionRightIn();
		}
		else if ( m_TransitioningToTitleScreenIsland < ( int )Main.SaveDataPlayer.TitleIslandSelected )
		{
			Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionLeftIn();
		}

		// Saved before SetIslandSelected and reset to -1 afterwards, so a second call without a
		// new move only logs an error.
		Main.SaveDataPlayer.TitleIslandSelected = ( Enums.eIsland )m_TransitioningToTitleScreenIsland;
		SetIslandSelected( ( Enums.eIsland )m_TransitioningToTitleScreenIsland );
		m_TransitioningToTitleScreenIsland = -1;
			
		Main.AudioManager.TryPlaySound( cAudioManager.eSound.ISLAND_CHANGE, null, true, -1, true, 1, null );
	}

	/// <summary>
	/// Each enable loads and instantiates a fresh copy and moves the camera. Disabling destroys the
	/// stored copy if one is referenced.
	/// </summary>
	public void SetCustomisationSceneEnabled( bool bEnabled )
	{
		if ( bEnabled )
		{
            GameObject customisationScreenPrefab = Resources.Load<GameObject>("CustomisationScreen");
            m_CustomisationSceneInstance = Instantiate( customisationScreenPrefab ).GetComponent<cCustomisationScreen3D>();
			
			Main.Camera.MoveToCustomisation();
		}
		else if ( m_CustomisationSceneInstance != null )
		{
			Destroy( m_CustomisationSceneInstance.gameObject );
		}
	}

	/// <summary>
	/// Refills the bag with every owned island on each call, then draws one from it.
	/// </summary>
	public Enums.eIsland GetRandomUnlockedIsland()
	{
		m_Bag.Clear();

		int numIslands = ( int )Enums.eIsland.COUNT;
		for ( int islandID=0; islandID<numIslands; ++islandID )
		{
			Enums.eIsland island = ( Enums.eIsland )islandID;
			if ( Main.SaveDataPlayer.GetIslandOwned( island ) )
			{
				m_Bag.Add( island );
			}
		}
			
		return m_Bag.GetNext();
	}

	/// <summary>
	/// Requests the boss bar unlock animation only when house and props are both at UPGRADE_5.
	/// </summary>
	void TryPlayBossUnlockAnimation( Enums.eIsland island )
	{
		Enums.eIslandUpgrade houseUpgradeLevel = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( island );
		Enums.eIslandUpgrade propsUpgradeLevel = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( island );

		bool bHouseUpgradeComplete = houseUpgradeLevel == Enums.eIslandUpgrade.UPGRADE_5;
		bool bPropsUpgradeComplete = propsUpgradeLevel == Enums.eIslandUpgrade.UPGRADE_5;

		if ( bHouseUpgradeComplete && bPropsUpgradeComplete )
		{
			Main.BossBarScreen.RequestBossBarUnlockAnimation();
		}
	}
}
