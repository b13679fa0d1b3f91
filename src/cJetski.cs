/*
 * Attaches pooled particle effects and a few instantiated gadgets to a jetski and switches them on
 * and off during play. Awake caches shader property IDs, and Initialise must run before any Play,
 * Open or Close call, because those methods index arrays and references that only the Init methods
 * fill. Each Init method pops an effect from Main.EffectsManager, parents it to a holder transform
 * with an inspector offset, caches its ParticleSystems or emission modules, and then forces it
 * into a known off state. ReturnEffects pushes every pooled effect back to the pool and nulls its
 * field; the glider, submarine and magnet objects are instantiated rather than popped, so
 * ReturnEffects leaves them alone. The ability effect is not set up by Initialise and is built on
 * demand by InitAbilityEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

public class cJetski : MonoBehaviour
{
	public Animator m_Animator;
	public Transform m_CharacterHolder;
	public RuntimeAnimatorController m_HomeAnimator;
	public RuntimeAnimatorController m_RaceAnimator;
    public Renderer m_Renderer;

	[HideInInspector] public Enums.eJetski m_Type;
    /// <summary>
    /// Filled once in Awake so each opacity or whiteness change can skip the shader string lookup.
    /// </summary>
    private int m_OpacityPropertyID;
    private int m_WhitenessPropertyID;

	// Glider
	[Header("Object: Glider")]
	public Transform m_GliderHolder;
	[HideInInspector] public cGlider m_Glider;

    // Submarine
    [Header("Object: Submarine")]
	public Transform m_SubmarineObjectHolder;
    [HideInInspector] public cSubmarine m_SubmarineObject;

    // Magnet
    [Header("Object: Magnet")]
	public Transform m_MagnetObjectHolder;
    [HideInInspector] public cMagnetEffect m_MagnetObject;

    // Biplane
    [Header("Biplane")]
    public cBiplaneWings m_BiplaneWings;
    
	// Wake
	[Header("Effects: Wake")]
	public Transform m_WakeHolder;
	private cEffect m_WakeEffect;
	public Vector3 m_WakePositionOffset;
	public Vector3 m_WakeRotationOffset;
	/// <summary>
	/// Mirrors whether the wake emission is on, so PlayWakeEffect returns early when the state
	/// would not change; every other m_b...Playing flag here works the same way for its own effect.
	/// </summary>
	private bool m_bWakePlaying = true;
	/// <summary>
	/// Unity emission modules are handles onto their particle system, so setting enabled on these
	/// cached copies changes the live systems without calling .emission again each toggle.
	/// </summary>
	private ParticleSystem.EmissionModule[] m_ParticleSystem_WakeEmission;
	/// <summary>
	/// Count of wake particle systems, cached at init so the toggle loops need no array length
	/// lookup.
	/// </summary>
	private int m_nWakeLength;

	// StartLine
	[Header("Effects: Start Line")]
	public Transform m_StartLineHolder;
	private cEffect m_StartLineEffect;
	public Vector3 m_StartLinePositionOffset;
	public Vector3 m_StartLineRotationOffset;
	private bool m_bStartLinePlaying = true;
	private ParticleSystem.EmissionModule[] m_ParticleSystem_StartLineEmission;
	private int m_nStartLineLength;

    // Land
	[Header("Effects: Land")]
	public Transform m_LandHolder;
	private cEffect m_LandEffect;
	public Vector3 m_LandPositionOffset;
	public Vector3 m_LandRotationOffset;
	private ParticleSystem m_ParticleSystem_Land;
	
	// Spray
	[Header("Effects: Spray Left")]
	public Transform m_SprayLeftHolder;
	private cEffect m_SprayLeftEffect;
	public Vector3 m_SprayLeftPositionOffset;
	public Vector3 m_SprayLeftRotationOffset;
	private bool m_bSprayLeftPlaying = true;
	private ParticleSystem.EmissionModule[] m_ParticleSystem_SprayLeftEmission;
	private int m_nSprayLeftLength;
	
	[Header("Effects: Spray Right")]
	public Transform m_SprayRightHolder;
	private cEffect m_SprayRightEffect;
	public Vector3 m_SprayRightPositionOffset;
	public Vector3 m_SprayRightRotationOffset;
	private bool m_bSprayRightPlaying = true;
	private ParticleSystem.EmissionModule[] m_ParticleSystem_SprayRightEmission;
	private int m_nSprayRightLength;
	
	// Speedboost
	[Header("Effects: Speedboost")]
	public Transform m_SpeedboostHolder;
	private cEffect m_SpeedboostEffect;
	public Vector3 m_SpeedboostPositionOffset;
	public Vector3 m_SpeedboostRotationOffset;
	private bool m_bSpeedboostPlaying = true;
	/// <summary>
	/// A single module rather than an array, because the speedboost effect only drives its first
	/// particle system.
	/// </summary>
	private ParticleSystem.EmissionModule m_ParticleSystem_SpeedboostEmission;

	// Coin pickup
	[Header("Effects: Coin pickup")]
	public Transform m_CoinHolder;
	private cEffect m_CoinEffect;
	public Vector3 m_CoinPositionOffset;
	public Vector3 m_CoinRotationOffset;
	private ParticleSystem m_ParticleSystem_Coin;

	// Finish line
	[Header("Effects: Finish Line")]
	public Transform m_FinishLineHolder;
	private cEffect m_FinishLineEffect;
	public Vector3 m_FinishLinePositionOffset;
	public Vector3 m_FinishLineRotationOffset;
	private bool m_bFinishLinePlaying = true;
	private ParticleSystem.EmissionModule[] m_ParticleSystem_FinishLineEmission;
	private int m_nFinishLineLength;

    // Finish line 2
    [Header("Effects: Finish Line 2")]
	private cEffect m_FinishLine2Effect;
	private bool m_bFinishLine2Playing = true;
	private ParticleSystem[] m_ParticleSystem_FinishLine2;
	private ParticleSystem.EmissionModule[] m_ParticleSystem_FinishLine2Emission;
	private int m_nFinishLine2Length;
 
    // Finish line 3
    [Header("Effects: Finish Line 3")]
	private cEffect m_FinishLine3Effect;
	private bool m_bFinishLine3Playing = true;
	private ParticleSystem[] m_ParticleSystem_FinishLine3;
	private ParticleSystem.EmissionModule[] m_ParticleSystem_FinishLine3Emission;
	private int m_nFinishLine3Length;
	
	// Spawn
	[Header("Effects: Spawn")]
	public Transform m_SpawnHolder;
	private cEffect m_SpawnEffect;
	public Vector3 m_SpawnPositionOffset;
	public Vector3 m_SpawnRotationOffset;
	private bool m_bSpawnPlaying = true;
	private ParticleSystem.EmissionModule[] m_ParticleSystem_SpawnEmission;
	private int m_nSpawnLength;
    
	// Dizzy
	[Header("Effects: Dizzy")]
	public Transform m_DizzyHolder;
	private cEffect m_DizzyEffect;
	public Vector3 m_DizzyPositionOffset;
	public Vector3 m_DizzyRotationOffset;
	private bool m_bDizzyPlaying = true;
	private ParticleSystem.EmissionModule[] m_ParticleSystem_DizzyEmission;
	private int m_nDizzyLength;
	
	// Trampoline
	[Header("Effects: Trampoline")]
	public Transform m_TrampolineHolder;
	private cEffect m_TrampolineEffect;
	public Vector3 m_TrampolinePositionOffset;
	public Vector3 m_TrampolineRotationOffset;
	private ParticleSystem m_ParticleSystem_Trampoline;

	// Shrink
	[Header("Effects: Shrink")]
	public Transform m_ShrinkHolder;
	private cEffect m_ShrinkEffect;
	public Vector3 m_ShrinkPositionOffset;
	public Vector3 m_ShrinkRotationOffset;
	private ParticleSystem[] m_ParticleSystem_Shrink;
	private int m_nShrinkLength;
	
	// Grow
	[Header("Effects: Grow")]
	public Transform m_GrowHolder;
	private cEffect m_GrowEffect;
	public Vector3 m_GrowPositionOffset;
	public Vector3 m_GrowRotationOffset;
	private ParticleSystem[] m_ParticleSystem_Grow;
	private int m_nGrowLength;

	// Jouster
	[Header("Effects: Jouster Impact")]
	public Transform m_JousterHolder;
	private cEffect m_JousterEffect;
	public Vector3 m_JousterPositionOffset;
	public Vector3 m_JousterRotationOffset;
	private ParticleSystem m_ParticleSystem_Jouster;

    // Ability effect
    [Header("Effects: Ability")]
    public Transform m_AbilityHolder;
	private cEffect m_AbilityEffect;
	private Enums.eJetskiAbilities m_AbilityEffectType;
	public Vector3 m_AbilityPositionOffset;
	public Vector3 m_AbilityRotationOffset;
    private bool m_bAbilityPlaying = true;
	/// <summary>
	/// Chooses how PlayAbilityEffect drives the current ability: EMISSION toggles the emission
	/// modules, ONE_SHOT calls Play on each system when asked to play and never stops them, and
	/// TRAIL ramps TrailRenderer width over time.
	/// </summary>
	private enum eAbilityEffectPlayTypes
	{
		EMISSION,
		ONE_SHOT,
		TRAIL
	}
	private eAbilityEffectPlayTypes m_AbilityEffectPlayType;
 	/// <summary>
 	/// Holds the ability's particle systems for EMISSION and ONE_SHOT, and is set to an empty array
 	/// for TRAIL.
 	/// </summary>
 	private ParticleSystem[] m_ParticleSystem_Ability;
 	private ParticleSystem.EmissionModule[] m_ParticleSystem_AbilityEmission;
    /// <summary>
    /// Filled only for TRAIL abilities; m_nAbilityLength then counts these renderers instead of
    /// particle systems.
    /// </summary>
    private TrailRenderer[] m_TrailRenderer_Ability;
    /// <summary>
    /// Starts at 1.0 and is overwritten by the first trail's width in InitAbilityEffect;
    /// ReturnEffects writes it back to every trail so the pooled effect goes back at its full
    /// width.
    /// </summary>
    private float m_fMaxTrailWidth = 1.0f;
	/// <summary>
	/// Current trail width, ramped between 0 and m_fMaxTrailWidth by PlayAbilityEffect.
	/// </summary>
	private float m_fCurrentTrailWidth;
	private int m_nAbilityLength;
    
    // =========================================
	// =========================================

    public void ReturnEffects()
    {
        // Each field is nulled right after its push, so a second ReturnEffects call pushes nothing
        // twice (PushEffect skips null) and SetEffectsScale skips returned effects.
        PushEffect( m_WakeEffect );                 m_WakeEffect = null;
        PushEffect( m_StartLineEffect );            m_StartLineEffect = null;
        PushEffect( m_LandEffect );                 m_LandEffect = null;
        PushEffect( m_SprayLeftEffect );            m_SprayLeftEffect = null;
        PushEffect( m_SprayRightEffect );           m_SprayRightEffect = null;
	    PushEffect( m_SpeedboostEffect );           m_SpeedboostEffect = null;
	    PushEffect( m_CoinEffect );                 m_CoinEffect = null;
	    PushEffect( m_FinishLineEffect );           m_FinishLineEffect = null;
	    PushEffect( m_FinishLine2Effect );          m_FinishLine2Effect = null;
	    PushEffect( m_FinishLine3Effect );          m_FinishLine3Effect = null;
	    PushEffect( m_SpawnEffect );                m_SpawnEffect = null;
	    PushEffect( m_DizzyEffect );                m_DizzyEffect = null;
	    PushEffect( m_TrampolineEffect );           m_TrampolineEffect = null;
	    PushEffect( m_ShrinkEffect );               m_ShrinkEffect = null;
	    PushEffect( m_GrowEffect );                 m_GrowEffect = null;
	    PushEffect( m_JousterEffect );              m_JousterEffect = null;

		// InitAbilityEffect set the trail widths to 0, and the ramp may have left them anywhere in
		// between, so they are put back to the width read at init before the effect rejoins the
		// pool.
		if( m_AbilityEffectType != Enums.eJetskiAbilities.NONE && m_AbilityEffectPlayType == eAbilityEffectPlayTypes.TRAIL )
		{
			for( int a = 0; a < m_nAbilityLength; ++a )
				m_TrailRenderer_Ability[ a ].widthMultiplier = m_fMaxTrailWidth;
		}
	    PushEffect( m_AbilityEffect );              m_AbilityEffect = null;
	    // Resetting to NONE makes PlayAbilityEffect a no-op, and lets the next InitAbilityEffect
	    // pop a new effect even when it is the same ability as before.
	    m_AbilityEffectType = Enums.eJetskiAbilities.NONE;
    }
    
    // -------------------

    private void PushEffect( cEffect effect )
    {
        // Null is skipped, which covers effects never popped, such as the ability effect when no
        // ability was set.
        if( effect != null ) Main.EffectsManager.Push( effect );
    }
    

    // =========================================
	// =========================================

    private void Awake()
    {
        m_OpacityPropertyID = Shader.PropertyToID( "_Opacity" );
        m_WhitenessPropertyID = Shader.PropertyToID( "_WhiteOut" );
    }
    
	/// <summary>
	/// Glider, submarine and magnet are instantiated first, then each pooled effect is popped in
	/// turn. InitSpawn reads a cPlayerController from the parents, so the jetski should already sit
	/// under its player when this runs.
	/// </summary>
	public void Initialise()
	{
	    InitGlider();
	    InitSubmarineObject();
	    InitMagnetObject();
	    InitWake();
	    InitStartLine();
	    InitLand();
	    InitSpray();
	    InitSpeedboost();
	    InitCoin();
	    InitFinishLine();
	    InitFinishLine2();
	    InitFinishLine3();
	    InitSpawn();
	    InitDizzy();
	    InitTrampoline();
	    InitShrinkGrow();
	    InitJouster();
	}
	
    public void SetMaterialOpacity( float fOpacity )
    {
        // Reading Renderer.material gives this renderer its own material instance, so the change
        // affects only this jetski; the biplane wings, when assigned, get the same value.
        m_Renderer.material.SetFloat( m_OpacityPropertyID, fOpacity );
        if( m_BiplaneWings != null ) m_BiplaneWings.SetMaterialOpacity( fOpacity );
    }
    
    public void SetMaterialWhiteness( float fWhiteness )
    {
        m_Renderer.material.SetFloat( m_WhitenessPropertyID, fWhiteness );
        if( m_BiplaneWings != null ) m_BiplaneWings.SetMaterialWhiteness( fWhiteness );
    }
    
	//=================================
	// Glider
    public void InitGlider()
	{
		// Instantiated as a child of m_GliderHolder rather than taken from the pool, so calling
		// Initialise again adds another glider instance.
		m_Glider = Instantiate( Main.EffectsManager.m_GliderPrefab, m_GliderHolder ).GetComponent<cGlider>();
	}

	public void OpenGlider()
	{
		m_Glider.Open();
	}

	public void CloseGlider()
	{
		m_Glider.Close();
	}

	public void ForceCloseGlider()
	{
		m_Glider.ForceClose();
	}

	//=================================
	// SubmarineObject
    public void InitSubmarineObject()
    {
		// Same pattern as the glider: a fresh instance parented under its holder, which
		// ReturnEffects does not touch.
		m_SubmarineObject = Instantiate( Main.EffectsManager.m_SubmarinePrefab, m_SubmarineObjectHolder ).GetComponent<cSubmarine>();
    }

	public void OpenSubmarine()
	{
		m_SubmarineObject.Open();
	}

	public void CloseSubmarine()
	{
		m_SubmarineObject.Close();
	}

	public void ForceCloseSubmarine()
	{
		m_SubmarineObject.Close();
	}

	//=================================
	// MagnetObject
    public void InitMagnetObject()
    {
		m_MagnetObject = Instantiate( Main.EffectsManager.m_MagnetPrefab, m_MagnetObjectHolder ).GetComponent<cMagnetEffect>();
    }

	public void OpenMagnet()
	{
		m_MagnetObject.Open();
	}

	public void MagnetRunningOut()
	{
		m_MagnetObject.RunningOut();
	}

	public void CloseMagnet()
	{
		m_MagnetObject.Close();
	}

	//=================================
	//Wake
    private void InitWake()
    {
        // The popped effect is reparented and placed by local offsets, so it follows the holder as
        // the jetski moves.
        m_WakeEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_WAKE );
        m_WakeEffect.m_Transform.parent = m_WakeHolder;
        m_WakeEffect.m_Transform.localPosition = m_WakePositionOffset;
        m_WakeEffect.m_Transform.localEulerAngles = m_WakeRotationOffset;
        
        // Emission modules are cached per system so later toggles do not rebuild them.
        ParticleSystem[] partSys = m_WakeEffect.m_ParticleSystems;
        m_nWakeLength = partSys.Length;
        m_ParticleSystem_WakeEmission = new ParticleSystem.EmissionModule[ m_nWakeLength ];
        for( int a = 0; a < m_nWakeLength; ++a )
        {
            m_ParticleSystem_WakeEmission[ a ] = partSys[ a ].emission;
        }
        
        // The flag is set to true first so the following PlayWakeEffect(false) passes its guard
        // and really disables emission, whatever state the pooled effect came back in.
        m_bWakePlaying = true;
        PlayWakeEffect( false );
    }
    
    public void PlayWakeEffect( bool play )
    {
        // Skipping unchanged states avoids rewriting every emission module on repeated calls with
        // the same value.
        if( m_bWakePlaying == play ) return;
        
        m_bWakePlaying = play;
        
        for( int a = 0; a < m_nWakeLength; ++a )
        {
            m_ParticleSystem_WakeEmission[ a ].enabled = play;
        }
    }
    
    public void PlayWakeEffect_Event( int nPlay )
    {
        // An nPlay of 1 turns the wake on; 0 or any other value turns it off.
        PlayWakeEffect( nPlay == 1 ? true : false );
    }

	//=================================
	//Start Line
    private void InitStartLine()
    {
        m_StartLineEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_STARTLINE );
        m_StartLineEffect.m_Transform.parent = m_StartLineHolder;
        m_StartLineEffect.m_Transform.localPosition = m_StartLinePositionOffset;
        m_StartLineEffect.m_Transform.localEulerAngles = m_StartLineRotationOffset;
        
        ParticleSystem[] partSys = m_StartLineEffect.m_ParticleSystems;
        m_nStartLineLength = partSys.Length;
        m_ParticleSystem_StartLineEmission = new ParticleSystem.EmissionModule[ m_nStartLineLength ];
        for( int a = 0; a < m_nStartLineLength; ++a )
        {
            m_ParticleSystem_StartLineEmission[ a ] = partSys[ a ].emission;
        }
        
        // Same forced-off start as the wake: flag true, then a play(false) call that passes the
        // guard.
        m_bStartLinePlaying = true;
        PlayStartLineEffect( false );
    }
    
    public void PlayStartLineEffect( bool play )
    {
        if( m_bStartLinePlaying == play ) return;
        
        m_bStartLinePlaying = play;
        
        for( int a = 0; a < m_nStartLineLength; ++a )
        {
            m_ParticleSystem_StartLineEmission[ a ].enabled = play;
        }
    }
    
	//=================================
	//Land
    private void InitLand()
    {
        m_LandEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_LAND );
        m_LandEffect.m_Transform.parent = m_LandHolder;
        m_LandEffect.m_Transform.localPosition = m_LandPositionOffset;
        m_LandEffect.m_Transform.localEulerAngles = m_LandRotationOffset;
        
        // Only the first particle system is kept, and PlayLandEffect restarts it with Play rather
        // than toggling emission, so each landing replays it from the start.
        m_ParticleSystem_Land = m_LandEffect.m_ParticleSystems[0];
    }
    
    public void PlayLandEffect()
    {
        m_ParticleSystem_Land.Play();
    }
    
	//=================================
	//Spray
	private void InitSpray()
	{
		m_SprayLeftEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_SPRAY_LEFT );
		m_SprayLeftEffect.m_Transform.parent = m_SprayLeftHolder;
		m_SprayLeftEffect.m_Transform.localPosition = m_SprayLeftPositionOffset;
		m_SprayLeftEffect.m_Transform.localEulerAngles = m_SprayLeftRotationOffset;
        
		m_SprayRightEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_SPRAY_RIGHT );
		m_SprayRightEffect.m_Transform.parent = m_SprayRightHolder;
		m_SprayRightEffect.m_Transform.localPosition = m_SprayRightPositionOffset;
		m_SprayRightEffect.m_Transform.localEulerAngles = m_SprayRightRotationOffset;
        
		ParticleSystem[] partSys = m_SprayLeftEffect.m_ParticleSystems;
        m_nSprayLeftLength = partSys.Length;
		m_ParticleSystem_SprayLeftEmission = new ParticleSystem.EmissionModule[ m_nSprayLeftLength ];
		for( int a = 0; a < m_nSprayLeftLength; ++a )
		{
			m_ParticleSystem_SprayLeftEmission[ a ] = partSys[ a ].emission;
		}
        
		partSys = m_SprayRightEffect.m_ParticleSystems;
        m_nSprayRightLength = partSys.Length;
		m_ParticleSystem_SprayRightEmission = new ParticleSystem.EmissionModule[ m_nSprayRightLength ];
		for( int a = 0; a < m_nSprayRightLength; ++a )
		{
			m_ParticleSystem_SprayRightEmission[ a ] = partSys[ a ].emission;
		}
		
		// Both flags start true so PlaySprayEffect(0.0f), which falls in the dead zone, really
		// turns both sides off.
		m_bSprayLeftPlaying = true;
		m_bSprayRightPlaying = true;
		PlaySprayEffect( 0.0f );
	}
	
	/// <summary>
	/// A steering value in the open range (-0.25, 0.25) turns both sprays off; a value at or above
	/// 0.25 shows only the right spray, and a value at or below -0.25 shows only the left. For
	/// example 0.1 turns both off, 0.6 gives right only, -0.4 gives left only, and exactly -0.25
	/// falls to the last branch and gives left only.
	/// </summary>
	public void PlaySprayEffect( float direction )
	{
		if( direction < 0.25f && direction > -0.25f )
		{
			if( m_bSprayLeftPlaying )
			{
				for( int a = 0; a < m_nSprayLeftLength; ++a )
					m_ParticleSystem_SprayLeftEmission[ a ].enabled = false;
				m_bSprayLeftPlaying = false;
			}
			
			if( m_bSprayRightPlaying == true )
			{
				for( int a = 0; a < m_nSprayRightLength; ++a )
					m_ParticleSystem_SprayRightEmission[ a ].enabled = false;
				m_bSprayRightPlaying = false;
			}
		}
		else if( direction > 0.0f )
		{
			if( m_bSprayLeftPlaying == true )
			{
				for( int a = 0; a < m_nSprayLeftLength; ++a )
					m_ParticleSystem_SprayLeftEmission[ a ].enabled = false;
				m_bSprayLeftPlaying = false;
			}
			
			if( m_bSprayRightPlaying == false )
			{
				for( int a = 0; a < m_nSprayRightLength; ++a )
					m_ParticleSystem_SprayRightEmission[ a ].enabled = true;
				m_bSprayRightPlaying = true;
			}
		}
		else
		{
			if( m_bSprayLeftPlaying == false  )
			{
				for( int a = 0; a < m_nSprayLeftLength; ++a )
					m_ParticleSystem_SprayLeftEmission[ a ].enabled = true;
				m_bSprayLeftPlaying = true;
			}
			
			if( m_bSprayRightPlaying == true )
			{
				for( int a = 0; a < m_nSprayRightLength; ++a )
					m_ParticleSystem_SprayRightEmission[ a ].enabled = false;
				m_bSprayRightPlaying = false;
			}
		}
	}
	
	//=========================================
	// SPEEDBOOST
	private void InitSpeedboost()
	{
		m_SpeedboostEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_SPEEDBOOST );
		m_SpeedboostEffect.m_Transform.parent = m_SpeedboostHolder;
		m_SpeedboostEffect.m_Transform.localPosition = m_SpeedboostPositionOffset;
		m_SpeedboostEffect.m_Transform.localEulerAngles = m_SpeedboostRotationOffset;
	
		// Only the first particle system of the speedboost effect is driven.
		ParticleSystem partSys = m_SpeedboostEffect.m_ParticleSystems[ 0 ];
		m_ParticleSystem_SpeedboostEmission = partSys.emission;
	
		m_bSpeedboostPlaying = true;
		PlaySpeedboostEffect( false );
	}
	
	/// <summary>
	/// Returns true only when the state actually changed, so a caller can react to the on or off
	/// transition itself and ignore repeated requests.
	/// </summary>
	public bool PlaySpeedboostEffect( bool play )
	{
		if( m_bSpeedboostPlaying == play )
			return false;
	
		m_bSpeedboostPlaying = play;
		m_ParticleSystem_SpeedboostEmission.enabled = play;
		return true;
	}
	
	//=========================================
	// PICKUPS
	private void InitCoin()
	{
		m_CoinEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_SPEEDBOOST_COIN );
		m_CoinEffect.m_Transform.parent = m_CoinHolder;
		m_CoinEffect.m_Transform.localPosition = m_CoinPositionOffset;
		m_CoinEffect.m_Transform.localEulerAngles = m_CoinRotationOffset;
	
		// Like the land effect, only the first system is kept and each pickup replays it with
		// Play.
		m_ParticleSystem_Coin = m_CoinEffect.m_ParticleSystems[ 0 ];
	}
	
	public void PlayCoinEffect()
	{
		m_ParticleSystem_Coin.Play();
	}

	//=========================================
	// Finish Line
	private void InitFinishLine()
	{
		m_FinishLineEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_FINISHLINE );
		m_FinishLineEffect.m_Transform.parent = m_FinishLineHolder;
		m_FinishLineEffect.m_Transform.localPosition = m_FinishLinePositionOffset;
		m_FinishLineEffect.m_Transform.localEulerAngles = m_FinishLineRotationOffset;
	
		ParticleSystem[] partSys = m_FinishLineEffect.m_ParticleSystems;
		m_nFinishLineLength = partSys.Length;
		m_ParticleSystem_FinishLineEmission = new ParticleSystem.EmissionModule[ m_nFinishLineLength ];
		for( int a = 0; a < m_nFinishLineLength; ++a )
		{
			m_ParticleSystem_FinishLineEmission[ a ] = partSys[ a ].emission;
		}
	
		// Flag true, then play(false), so the finish line effect starts with emission off.
		m_bFinishLinePlaying = true;
		PlayFinishLineEffect( false );
	}
    
	public void PlayFinishLineEffect( bool play )
	{
		if( m_bFinishLinePlaying == play )
			return;
	
		m_bFinishLinePlaying = play;
	
		for( int a = 0; a < m_nFinishLineLength; ++a )
		{
			m_ParticleSystem_FinishLineEmission[ a ].enabled = play;
		}
	}
	
	public void PlayFinishLineEffect_Event( int nPlay )
	{
		// An nPlay of 1 turns it on; any other value turns it off.
		PlayFinishLineEffect( nPlay == 1 ? true : false );
	}
    
    //=========================================
    // Finish Line 2
	private void InitFinishLine2()
	{
		// Parented to the finish line holder with the finish line offsets, because this effect has
		// no holder or offsets of its own.
		m_FinishLine2Effect = Main.EffectsManager.Pop( eEffectsType.JETSKI_FINISHLINE2 );
		m_FinishLine2Effect.m_Transform.parent = m_FinishLineHolder;
		m_FinishLine2Effect.m_Transform.localPosition = m_FinishLinePositionOffset;
		m_FinishLine2Effect.m_Transform.localEulerAngles = m_FinishLineRotationOffset;
		
		// The systems themselves are kept as well as their emission modules, because
		// PlayFinishLine2Effect also calls Play and Stop on them.
		m_ParticleSystem_FinishLine2 = m_FinishLine2Effect.m_ParticleSystems;
		m_nFinishLine2Length = m_ParticleSystem_FinishLine2.Length;
		m_ParticleSystem_FinishLine2Emission = new ParticleSystem.EmissionModule[ m_nFinishLine2Length ];
		for( int a = 0; a < m_nFinishLine2Length; ++a )
			m_ParticleSystem_FinishLine2Emission[ a ] = m_ParticleSystem_FinishLine2[ a ].emission;
	
		m_bFinishLine2Playing = true;
		PlayFinishLine2Effect( false );
	}
    
	/// <summary>
	/// Besides toggling emission, each system is started or stopped, so a system whose playback had
	/// ended is restarted when turned on.
	/// </summary>
	public void PlayFinishLine2Effect( bool play )
	{
		if( m_bFinishLine2Playing == play )
			return;
	
		m_bFinishLine2Playing = play;
	
		for( int a = 0; a < m_nFinishLine2Length; ++a )
		{
			if( play )
				m_ParticleSystem_FinishLine2[ a ].Play();
			else
				m_ParticleSystem_FinishLine2[ a ].Stop();
			m_ParticleSystem_FinishLine2Emission[ a ].enabled = play;
		}
	}
	
	public void PlayFinishLine2Effect_Event( int nPlay )
	{
		PlayFinishLine2Effect( nPlay == 1 ? true : false );
	}
    
	//=========================================
    // Finish Line 3
	private void InitFinishLine3()
	{
		m_FinishLine3Effect = Main.EffectsManager.Pop( eEffectsType.JETSKI_FINISHLINE3 );
		m_FinishLine3Effect.m_Transform.parent = m_FinishLineHolder;
		m_FinishLine3Effect.m_Transform.localPosition = m_FinishLinePositionOffset;
		m_FinishLine3Effect.m_Transform.localEulerAngles = m_FinishLineRotationOffset;
		
		m_ParticleSystem_FinishLine3 = m_FinishLine3Effect.m_ParticleSystems;
		m_nFinishLine3Length = m_ParticleSystem_FinishLine3.Length;
		m_ParticleSystem_FinishLine3Emission = new ParticleSystem.EmissionModule[ m_nFinishLine3Length ];
		for( int a = 0; a < m_nFinishLine3Length; ++a )
			m_ParticleSystem_FinishLine3Emission[ a ] = m_ParticleSystem_FinishLine3[ a ].emission;
	
		m_bFinishLine3Playing = true;
		PlayFinishLine3Effect( false );
	}
    
	/// <summary>
	/// Works like PlayFinishLine2Effect: Play or Stop on each system plus the emission toggle,
	/// guarded by its own flag.
	/// </summary>
	public void PlayFinishLine3Effect( bool play )
	{
		if( m_bFinishLine3Playing == play )
			return;
	
		m_bFinishLine3Playing = play;
	
		for( int a = 0; a < m_nFinishLine3Length; ++a )
		{
			if( play )
				m_ParticleSystem_FinishLine3[ a ].Play();
			else
				m_ParticleSystem_FinishLine3[ a ].Stop();
			m_ParticleSystem_FinishLine3Emission[ a ].enabled = play;
		}
	}
	
	public void PlayFinishLine3Effect_Event( int nPlay )
	{
		PlayFinishLine3Effect( nPlay == 1 ? true : false );
	}
    
	//=========================================
	// SPAWN
	private void InitSpawn()
	{
		m_SpawnEffect = Main.EffectsManager.Pop( eEffectsType.AI_SPAWN );
		m_SpawnEffect.m_Transform.parent = m_SpawnHolder;
		m_SpawnEffect.m_Transform.localPosition = m_SpawnPositionOffset;
		m_SpawnEffect.m_Transform.localEulerAngles = m_SpawnRotationOffset;
	
		ParticleSystem[] partSys = m_SpawnEffect.m_ParticleSystems;
		m_nSpawnLength = partSys.Length;
		m_ParticleSystem_SpawnEmission = new ParticleSystem.EmissionModule[ m_nSpawnLength ];
		for( int a = 0; a < m_nSpawnLength; ++a )
		{
			m_ParticleSystem_SpawnEmission[ a ] = partSys[ a ].emission;
		}
	
		// Unlike the other effects, the spawn effect does not always start off; the player check
		// below decides.
		m_bSpawnPlaying = true;
        
        cPlayerController playerController = GetComponentInParent<cPlayerController>();
        // True only when a cPlayerController exists above this object and its m_AIPlayer is
        // NOT_SET or AI_2. When true, the guard in PlaySpawnEffect returns at once and the
        // emission is left as the popped effect had it; when false, which includes having no
        // controller, emission is turned off.
        bool bHuman = playerController != null &&
                ( playerController.m_AIPlayer == Enums.eAIPlayers.NOT_SET || playerController.m_AIPlayer == Enums.eAIPlayers.AI_2 );
		PlaySpawnEffect( bHuman );
	}
    
	public void PlaySpawnEffect( bool play )
	{
		if( m_bSpawnPlaying == play )
			return;
	
		m_bSpawnPlaying = play;
        
		for( int a = 0; a < m_nSpawnLength; ++a )
		{
			m_ParticleSystem_SpawnEmission[ a ].enabled = play;
		}
	}
	
	//=================================
	// Dizzy Stars
	void InitDizzy()
	{
		m_DizzyEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_DIZZY );
		m_DizzyEffect.m_Transform.parent = m_DizzyHolder;
		m_DizzyEffect.m_Transform.localPosition = m_DizzyPositionOffset;
		m_DizzyEffect.m_Transform.localEulerAngles = m_DizzyRotationOffset;
	
		ParticleSystem[] partSys = m_DizzyEffect.m_ParticleSystems;
		m_nDizzyLength = partSys.Length;
		m_ParticleSystem_DizzyEmission = new ParticleSystem.EmissionModule[ m_nDizzyLength ];
		for( int a = 0; a < m_nDizzyLength; ++a )
		{
			m_ParticleSystem_DizzyEmission[ a ] = partSys[ a ].emission;
		}
	
		// Flag true, then play(false), so the dizzy effect starts hidden.
		m_bDizzyPlaying = true;
		PlayDizzyEffect( false );
	}
    
	public void PlayDizzyEffect( bool play )
	{
		if( m_bDizzyPlaying == play )
			return;
	
		m_bDizzyPlaying = play;
	
		for( int a = 0; a < m_nDizzyLength; ++a )
		{
			m_ParticleSystem_DizzyEmission[ a ].enabled = play;
		}
	}

	//=================================
	// Trampoline Sparks
	private void InitTrampoline()
	{
		m_TrampolineEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_TRAMPOLINE );
		m_TrampolineEffect.m_Transform.parent = m_TrampolineHolder;
		m_TrampolineEffect.m_Transform.localPosition = m_TrampolinePositionOffset;
		m_TrampolineEffect.m_Transform.localEulerAngles = m_TrampolineRotationOffset;
	
		// Only the first system is kept; each call to PlayTrampolineEffect replays it with Play.
		m_ParticleSystem_Trampoline = m_TrampolineEffect.m_ParticleSystems[0];
	}
    
	public void PlayTrampolineEffect( bool play )
	{
		m_ParticleSystem_Trampoline.Play();
	}

	//=================================
	// Shrink
	private void InitShrinkGrow()
	{
		m_ShrinkEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_SHRINK );
		m_ShrinkEffect.m_Transform.parent = m_ShrinkHolder;
		m_ShrinkEffect.m_Transform.localPosition = m_ShrinkPositionOffset;
		m_ShrinkEffect.m_Transform.localEulerAngles = m_ShrinkRotationOffset;
	
		// Shrink and grow keep whole system arrays and have no playing flags, so every call to
		// their Play methods issues Play or Stop to each system.
		m_ParticleSystem_Shrink = m_ShrinkEffect.m_ParticleSystems;
		m_nShrinkLength = m_ParticleSystem_Shrink.Length;
       	       		
		m_GrowEffect = Main.EffectsManager.Pop( eEffectsType.JETSKI_GROW );
		m_GrowEffect.m_Transform.parent = m_GrowHolder;
		m_GrowEffect.m_Transform.localPosition = m_GrowPositionOffset;
		m_GrowEffect.m_Transform.localEulerAngles = m_GrowRotationOffset;
	
		m_ParticleSystem_Grow = m_GrowEffect.m_ParticleSystems;
		m_nGrowLength = m_ParticleSystem_Grow.Length;
		
		// Both are stopped after popping, so neither plays until asked.
		PlayShrinkEffect( false );
		PlayGrowEffect( false );
	}
	
	/// <summary>
	/// Has no state guard: play true restarts every shrink system on each call, and false stops
	/// them all.
	/// </summary>
	public void PlayShrinkEffect( bool play )
	{
		for( int a = 0; a < m_nShrinkLength; ++a )
		{
			if( play ) 
				m_ParticleSystem_Shrink[ a ].Play();
			else 
				m_ParticleSystem_Shrink[ a ].Stop();
		}
	}

	/// <summary>
	/// Same as PlayShrinkEffect, applied to the grow systems.
	/// </summary>
	public void PlayGrowEffect( bool play )
	{
		for( int a = 0; a < m_nGrowLength; ++a )
		{
			if( play ) 
				m_ParticleSystem_Grow[ a ].Play();
			else 
				m_ParticleSystem_Grow[ a ].Stop();
		}
	}
	
	//=================================
	// Jouster
	private void InitJouster()
	{
		m_JousterEffect = Main.EffectsManager.Pop( eEffectsType.JOUSTER_IMPACT );
		m_JousterEffect.m_Transform.parent = m_JousterHolder;
		m_JousterEffect.m_Transform.localPosition = m_JousterPositionOffset;
		m_JousterEffect.m_Transform.localEulerAngles = m_JousterRotationOffset;
	
		// Only the first system is used, and PlayJouster replays it with Play on each impact.
		m_ParticleSystem_Jouster = m_JousterEffect.m_ParticleSystems[0];
	}
    
	public void PlayJouster()
	{
		m_ParticleSystem_Jouster.Play();
	}

	//=================================
	// ABILITIES
    public void InitAbilityEffect( Enums.eJetskiAbilities ability )
    {
    	// Asking for the ability that is already set up returns at once, so no second effect is
    	// popped from the pool.
    	if( m_AbilityEffectType == ability )
    		return;
    	
    	// Each known ability pops its own effect type and chooses how PlayAbilityEffect will drive
    	// it.
    	switch( ability )
    	{
    	case Enums.eJetskiAbilities.DRAGSTER:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.DRAGSTER );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.EMISSION;
    		break;

    	case Enums.eJetskiAbilities.PREDATOR:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.PREDATOR );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.EMISSION;
    		break;

    	case Enums.eJetskiAbilities.PETALS:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.PETALS );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.EMISSION;
    		break;

    	case Enums.eJetskiAbilities.RAINBOW_POWER:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.RAINBOW_POWER );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.TRAIL;
    		break;

    	case Enums.eJetskiAbilities.BOOSTER_ROCKETS:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.BOOSTER_ROCKETS );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.EMISSION;
    		break;

    	case Enums.eJetskiAbilities.MELON_LOVER:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.MELON_LOVER );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.ONE_SHOT;
    		break;

    	case Enums.eJetskiAbilities.INFLATABLE_LOVER:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.INFLATABLE_LOVER );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.ONE_SHOT;
    		break;

    	case Enums.eJetskiAbilities.SUITCASE_LOVER:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.SUITCASE_LOVER );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.ONE_SHOT;
    		break;

    	case Enums.eJetskiAbilities.PADDED:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.PADDED );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.ONE_SHOT;
    		break;

    	case Enums.eJetskiAbilities.DODGEM:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.DODGEM );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.ONE_SHOT;
    		break;

    	case Enums.eJetskiAbilities.JOUSTER:
			m_AbilityEffect = Main.EffectsManager.Pop( eEffectsType.JOUSTER_READY );
			m_AbilityEffectPlayType = eAbilityEffectPlayTypes.EMISSION;
    		break;

    	default:
    	    // Any ability not listed, NONE included, leaves no ability set up and returns before
    	    // the transform and cache steps, so PlayAbilityEffect does nothing afterwards.
    	    m_AbilityEffectType = Enums.eJetskiAbilities.NONE;
    		return;
    	}

    	// Stored only after a successful pop, so m_AbilityEffectType is NONE whenever
    	// m_AbilityEffect was not set up here.
    	m_AbilityEffectType = ability;
        m_AbilityEffect.m_Transform.parent = m_AbilityHolder;
        m_AbilityEffect.m_Transform.localPosition = m_AbilityPositionOffset;
        m_AbilityEffect.m_Transform.localEulerAngles = m_AbilityRotationOffset;
    	
		if( m_AbilityEffectPlayType == eAbilityEffectPlayTypes.EMISSION || m_AbilityEffectPlayType == eAbilityEffectPlayTypes.ONE_SHOT )
		{
			// EMISSION and ONE_SHOT both keep the particle array, but only EMISSION builds
			// emission modules, since ONE_SHOT uses Play alone.
			m_ParticleSystem_Ability = m_AbilityEffect.m_ParticleSystems;
			m_nAbilityLength = m_ParticleSystem_Ability.Length;
			if( m_AbilityEffectPlayType == eAbilityEffectPlayTypes.EMISSION )
			{
				m_ParticleSystem_AbilityEmission = new ParticleSystem.EmissionModule[ m_nAbilityLength ];
				for( int a = 0; a < m_nAbilityLength; ++a )
				{
					m_ParticleSystem_AbilityEmission[ a ] = m_ParticleSystem_Ability[ a ].emission;
				}
			}
		}
		else if( m_AbilityEffectPlayType == eAbilityEffectPlayTypes.TRAIL )
		{
			// Empty particle arrays replace those of any earlier ability, and m_nAbilityLength is
			// reset below to the trail count, so the particle loops cannot run on old data.
			m_ParticleSystem_Ability = new ParticleSystem[ 0 ];
			m_ParticleSystem_AbilityEmission = new ParticleSystem.EmissionModule[ 0 ];
			
			m_TrailRenderer_Ability = m_AbilityEffect.GetComponentsInChildren<TrailRenderer>();
			m_nAbilityLength = m_TrailRenderer_Ability.Length;
			
			m_fCurrentTrailWidth = 0.0f;
			// The full width is read from the first trail only and assumed for all of them, so a
			// TRAIL effect needs at least one TrailRenderer. Every trail then starts at width 0
			// and grows as PlayAbilityEffect(true) is called.
			m_fMaxTrailWidth = m_TrailRenderer_Ability[ 0 ].widthMultiplier;
			for( int a = 0; a < m_nAbilityLength; ++a )
			{
			    m_TrailRenderer_Ability[ a ].widthMultiplier = 0.0f;
			}
		}
		
    	// Flag true, then play(false). For EMISSION this turns emission off, for ONE_SHOT nothing
    	// plays, and for TRAIL the width is already 0 so it returns early.
    	m_bAbilityPlaying = true;
    	PlayAbilityEffect( false );
    }
    
    /// <summary>
    /// For TRAIL this is meant to be called every frame: each call moves the width by 2 × deltaTime
    /// toward full or zero. At 60 fps a call adds about 0.033, so a max width of 1.0 is reached
    /// after about 30 calls, or half a second.
    /// </summary>
    public void PlayAbilityEffect( bool play )
    {
    	if( m_AbilityEffectType == Enums.eJetskiAbilities.NONE )
    		return;
    		
		if( m_AbilityEffectPlayType == eAbilityEffectPlayTypes.ONE_SHOT )
		{
			if( play )
				for( int a = 0; a < m_nAbilityLength; ++a )
				{
					m_ParticleSystem_Ability[ a ].Play();
				}
			// A one-shot burst is never stopped, so the flag is always left false.
			m_bAbilityPlaying = false;
		}
		else if( m_AbilityEffectPlayType == eAbilityEffectPlayTypes.TRAIL )
		{
			// Clamp lands exactly on 0 or the max, which lets these exact float comparisons stop
			// the ramp once it reaches either end.
			if( ( play && m_fCurrentTrailWidth == m_fMaxTrailWidth ) ||
				( !play && m_fCurrentTrailWidth == 0.0f ) )
			    return;
			
			m_fCurrentTrailWidth = Mathf.Clamp( m_fCurrentTrailWidth + Time.deltaTime * ( play ? 2 : -2 ), 0.0f, m_fMaxTrailWidth );
			
			for( int a = 0; a < m_nAbilityLength; ++a )
			{
			    m_TrailRenderer_Ability[ a ].widthMultiplier = m_fCurrentTrailWidth;
			}
			
			// For TRAIL the flag only records the last request; the width field is what holds the
			// real state.
			m_bAbilityPlaying = play;
		}
    	else
    	{
    		// EMISSION abilities use the same guarded toggle as the other looping effects.
    		if( m_bAbilityPlaying == play )
    			return;
    	
    		m_bAbilityPlaying = play;
    	
    		for( int a = 0; a < m_nAbilityLength; ++a )
    		{
    			m_ParticleSystem_AbilityEmission[ a ].enabled = play;
    		}
		}
    }
    
	//=================================
	// Animations
	public void SetHomeAnimator()
	{
		// Swaps the whole controller on the shared animator; SetRaceAnimator does the same with
		// the race controller.
		m_Animator.runtimeAnimatorController = m_HomeAnimator;
	}
    
	public void SetRaceAnimator()
	{
		m_Animator.runtimeAnimatorController = m_RaceAnimator;
	}

   // =================================
	// Scale
   public void SetEffectsScale( float scale )
   {
        // Each effect is null-checked, so effects already returned by ReturnEffects, or an ability
        // that was never set up, are skipped.
        if( m_WakeEffect != null ) m_WakeEffect.SetScale( scale );
        if( m_StartLineEffect != null ) m_StartLineEffect.SetScale( scale );
        if( m_LandEffect != null ) m_LandEffect.SetScale( scale );
        if( m_SprayLeftEffect != null ) m_SprayLeftEffect.SetScale( scale );
        if( m_SprayRightEffect != null ) m_SprayRightEffect.SetScale( scale );
	    if( m_SpeedboostEffect != null ) m_SpeedboostEffect.SetScale( scale );
	    if( m_CoinEffect != null ) m_CoinEffect.SetScale( scale );
	    if( m_FinishLineEffect != null ) m_FinishLineEffect.SetScale( scale );
	    if( m_FinishLine2Effect != null ) m_FinishLine2Effect.SetScale( scale );
	    if( m_FinishLine3Effect != null ) m_FinishLine3Effect.SetScale( scale );
	    if( m_SpawnEffect != null ) m_SpawnEffect.SetScale( scale );
	    if( m_DizzyEffect != null ) m_DizzyEffect.SetScale( scale );
	    if( m_TrampolineEffect != null ) m_TrampolineEffect.SetScale( scale );
	    if( m_JousterEffect != null ) m_JousterEffect.SetScale( scale );
	    if( m_AbilityEffect != null ) m_AbilityEffect.SetScale( scale );
   }

}
