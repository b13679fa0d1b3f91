using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the computer opponents: each frame it gathers the hazard and reward bounds near the
/// track, then lets every active AI pick a steering target. Slots 0 and 1 are opponents and slot 2
/// is the autoplay rider.
/// </summary>
public class cAIManager : MonoBehaviour
{
    #region Public Customisation Parameters
    public bool m_bAutoPlay = false;
    public bool m_bNoRandomness = false;

    public sAIData m_AutoplayAIData;
    public sAIData m_TutorialAIData;

    public float m_fMaxDistanceAheadOfHuman = 90.0f;
    public float[] m_StartingXPositions = new float[] { -2.0f, 2.0f, 0.0f };

    public float m_fMaxTiltDistance = 1.0f;

    public float m_fSmoothingSpeed = 15.0f;
    #endregion

    #region Private Variables
    private bool m_bRacing = false;

    /// <summary>
    /// Indexed by the player's eAIPlayers value, so RegisterAIPlayer fills these arrays at the slot
    /// that enum gives.
    /// </summary>
    private cAI[] m_AIPlayers = new cAI[3];
    private cPlayerController[] m_PlayerControllers = new cPlayerController[3];

    /// <summary>
    /// Each AI's data as it was at registration, put back by ResetAI so that a race using tutorial
    /// data does not carry it into the next race.
    /// </summary>
    private sAIData[] m_AIData = new sAIData[3];
    #endregion

    #region Public Variables
    public int m_nActivePlayers;
    #endregion

    // The traffic cones and Grims Reaper
    private List<sFastBounds> m_OnscreenHazards = new List<sFastBounds>(64);

    // The gold and the Speed Ramps
    private List<sFastBounds> m_OnscreenRewards = new List<sFastBounds>(64);

    // speed start probability
    private cShuffleBag<int> m_SpeedStartShuffleBag = new cShuffleBag<int>();

    // Use this for initialization
    private void Awake()
    {
        // link to main:
        Main.AIManager = this;

        Main.ClassInitialised(this);

        // speed start probs
        m_SpeedStartShuffleBag.Add( 1, 5 ); //Great
        m_SpeedStartShuffleBag.Add( 2, 5 ); //Good
        m_SpeedStartShuffleBag.Add( 3, 5 ); //Bad
    }

    // Update is called once per frame
    private void Update()
    {
        if( !m_bRacing )
        {
            return;
        }

        GetFurnitureBounds();

        // The AI needs to proceed independently for PVP
        for( int i = 0; i < m_nActivePlayers; i++ )
        {
            float fAICurrenthorizontalSpeed = m_PlayerControllers[i].m_RigidbodyVelocity.z;

            // The forward (z) speed is passed in so the AI can judge how soon it reaches upcoming
            // objects.
            Vector3 targetPosition = m_AIPlayers[i].DecideTarget( fAICurrenthorizontalSpeed );
            m_PlayerControllers[i].SetTarget( targetPosition );

            // The second argument is always "the other AI": slot 1 for slot 0 and slot 0 for slot
            // 1. This assumes both slots 0 and 1 are registered even when only one is active.
            m_PlayerControllers[i].CalculateDistanceFromOtherPlayers( Main.RaceManager.m_PlayerController, i == 0 ? m_PlayerControllers[1] : m_PlayerControllers[0] );
        }

        // Used to send data from the human player... Terrible naming...
        Main.RaceManager.m_PlayerController.CalculateDistanceFromOtherPlayers( m_PlayerControllers[0], m_PlayerControllers[1] );

        // Activate the extra AI player (for autoplay observation testing)
        if( m_bAutoPlay )
        {
            // Slot 2 only steers. It skips the distance tracking because it is not part of the
            // race standings.
            int i = 2;
            float fAICurrenthorizontalSpeed = m_PlayerControllers[i].m_RigidbodyVelocity.z;

            Vector3 targetPosition = m_AIPlayers[i].DecideTarget( fAICurrenthorizontalSpeed );
            m_PlayerControllers[i].SetTarget( targetPosition );
        }
    }

    public void StartRace( int numberOfEnemies )
    {
        m_nActivePlayers = numberOfEnemies;

        // Initialize and activate the active AI players
        for( var i = 0; i < 2; i++ )
        {
            // Only slots 0 and 1 are toggled here. The autoplay slot is driven separately in
            // Update.
            m_AIPlayers[i].SetAIActive( i < m_nActivePlayers );
        }

        // Must run after SetAIActive so the reset sees the active state. It also restores the
        // cached AI data, so the tutorial data is set after it.
        ResetAI();

        // change AI Data if player has not finished FTUE type
        if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.COMPETITIVE_RACING_02 ) && Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.RACING_INTRODUCTION ) )
        {
            // Applies only between the two tutorials (introduction done, competitive racing 02 not
            // yet). ResetAI above restores the cached data, but this is set after its last call,
            // so it holds for this race.
            m_AIPlayers[0].m_AIData = m_TutorialAIData;
        }
    }

    public void ResetAI()
    {
        m_OnscreenHazards.Clear();
        m_OnscreenRewards.Clear();

        for( var i = 0; i < 3; i++ )
        {
            if( m_AIPlayers[i] != null )
            {
                // Restores the data cached in RegisterAIPlayer, which undoes any tutorial override
                // from an earlier race; Reset then applies the downloaded tuning on top of it.
                m_AIPlayers[i].m_AIData = m_AIData[i];

                m_AIPlayers[i].Reset( m_StartingXPositions[i], 
                                        Main.AIDifficultyManager.m_fDestructibleHazardDifference, 
                                        Main.AIDifficultyManager.m_fIndestructibleHazardDifference, 
                                        Main.AIDifficultyManager.m_fSlowdownHazardDifference,
                                        Main.AIDifficultyManager.m_fWobbleHazardDifference,
                                        Main.AIDifficultyManager.m_fRewardDifference, 
                                        Main.AIDifficultyManager.m_fPowerupDifference ); 

                // Starting X positions are cast to int, so fractional starting offsets get
                // truncated for the controller.
                m_PlayerControllers[i].ResetPlayer( (int)m_StartingXPositions[i] );
            }
        }
    }

    public void StartRacing()
    {
        m_bRacing = true;
        
        // Tell the players that they can run...
        for( var i = 0; i < m_nActivePlayers; i++ )
        {
            m_PlayerControllers[i].StartRacing();
        }

        // Called after the controllers start racing so the boost applies on top of the running
        // state.
        ApplySpeedStart();
    }

    public void StopRacing()
    {
        m_bRacing = false;

        for( var i = 0; i < m_nActivePlayers; i++ )
        {
            m_PlayerControllers[i].StopRacing();
        }
    }

    public void OnRaceExtended()
    {
        // increse the indestructible difference by some amount
        if( Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SURVIVAL_RACE )
        {
            for( int i = 0; i < 3; ++i )
            {
                if( m_AIPlayers[i] != null )
                {
                    // Each extension of a survival race raises the offset, capped at 1.0. For
                    // example, an offset of 0.8 plus a step of 0.3 gives 1.0, not 1.1.
                    m_AIPlayers[i].m_fIndestructibleHazardIgnoreOffset = Mathf.Min( m_AIPlayers[i].m_fIndestructibleHazardIgnoreOffset + Main.TweakablesManager.m_fIndestructibleHazardDifferenceAfterRaceExtended, 1.0f );
                }
            }
        }
    }

    public cAI GetAIPlayer( Enums.eAIPlayers player )
    {
        return m_AIPlayers[(int)player];
    }

    public cPlayerController GetAIPlayerController( Enums.eAIPlayers player )
    {
        return m_PlayerControllers[(int)player];
    }

    public void RegisterAIPlayer( cAI player )
    {
        cPlayerController pC = player.GetComponent<cPlayerController>();

        // The controller's own enum decides the slot. Two riders with the same value would
        // overwrite each other.
        int playerIndex = (int)pC.m_AIPlayer;

        // add AI controller
        m_AIPlayers[playerIndex] = player;

        // add player controller
        m_PlayerControllers[playerIndex] = pC;

        // if it's autoplay then update this data
        if( pC.m_AIPlayer == Enums.eAIPlayers.AI_3 )
        {
            // The autoplay rider always uses the autoplay data, whatever is set on its prefab. It
            // is cached just below, so resets keep it.
            player.m_AIData = m_AutoplayAIData;
        }

        // cache the AIData
        m_AIData[playerIndex] = player.m_AIData;

        // initialize the AI with various parameters that won't change
         sAIInitializationInfo initInfo = new sAIInitializationInfo
                                          {
                                            noMiss = m_bNoRandomness,

                                            trackLength = Main.RaceManager.m_nTrackLength,
                                            trackWidth = Main.TrackManager.m_fTrackWidth,

                                            horizontalSpeed = Main.MetagameManager.GetJetskiData().m_JetskiMovement_Standard.m_fMaxHorizontalSpeed,

                                            smoothingSpeed = m_fSmoothingSpeed,

                                            onscreenHazards = m_OnscreenHazards,
                                            onscreenRewards = m_OnscreenRewards
                                          };

        player.Initialize( initInfo );
    }

    private void GetFurnitureBounds()
    {
        // Rebuilt from scratch every frame. Because the AIs hold these same list objects,
        // replacing them with new lists would cut the AIs off.
        m_OnscreenHazards.Clear();
        m_OnscreenRewards.Clear();

        List<cSpawnableObject> ghostList = Main.TrackManager.m_GhostFurnitureObjects;
        List<cSpawnableObject> actualList = Main.TrackManager.m_ActiveFurnitureObjects;

        // Ghost objects are added first, then active ones. An object in both lists is added twice.
        int activeFurniture = ghostList.Count;

        //  - Tunnelling effect
        //  - Navigating nearby obstacles
        for( int a = 0; a < activeFurniture; a++ )
        {
            ClassifyObject( ghostList[a], m_OnscreenHazards, m_OnscreenRewards );
        }

        activeFurniture = actualList.Count;

        //  - View distance
        for( int a = 0; a < activeFurniture; a++ )
        {
            ClassifyObject( actualList[a], m_OnscreenHazards, m_OnscreenRewards );
        }
    }

    private void ClassifyObject( cSpawnableObject obj, List<sFastBounds> hazards, List<sFastBounds> rewards )
    {
        if( !obj.IsActive() )
        {
            return;
        }

        Bounds[] bounds = obj.bounds;
        int bCount = bounds.Length;

        // Use faster struct to avoid multiple gets
        for( int b = 0; b < bCount; b++ )
        {
            // One entry is added per bounds box. Each entry records its index and the total count,
            // so a multi-box object can be recognised across entries.
            switch( obj.m_AiNavType )
            {
                default:
                break;

                case cSpawnableObject.eAINav.HAZARD_INDESTRUCTIBLE:
                case cSpawnableObject.eAINav.HAZARD_DESTRUCTABLE:
                case cSpawnableObject.eAINav.HAZARD_SLOWDOWN:
                case cSpawnableObject.eAINav.HAZARD_WOBBLE:
                // The finish line is treated as a hazard, so the AI steers relative to it like an
                // obstacle.
                case cSpawnableObject.eAINav.FINISH_LINE:
                {
                    hazards.Add( new sFastBounds( bounds[b].min, bounds[b].max, obj, b, bCount ) );
                    break;
                }

                case cSpawnableObject.eAINav.REWARD:
                case cSpawnableObject.eAINav.POWERUP:
                {
                    rewards.Add( new sFastBounds( bounds[b].min, bounds[b].max, obj, b, bCount ) );
                    break;
                }

                // Ramps go into both lists: the AI can seek one as a speed boost and also has to
                // account for it as an obstacle.
                case cSpawnableObject.eAINav.RAMP:
                {
                    hazards.Add( new sFastBounds( bounds[b].min, bounds[b].max, obj, b, bCount ) );
                    rewards.Add( new sFastBounds( bounds[b].min, bounds[b].max, obj, b, bCount ) );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Picks start boosts for the human (controller 0) and the first opponent (controller 1).
    /// Results are 1 = great, 2 = good, 3 = late.
    /// </summary>
    private void ApplySpeedStart()
    {
        // don't temper with speed start until the player has complete the very first tutorial
        if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.RACING_INTRODUCTION ) )
        {
            return;
        }

        // give good speed starts until player has speed start tip complete
        if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.SPEED_START ) 
            || !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.COMPETITIVE_RACING_02 ) ) // hack for current build, don't allow great speed starts until competitive racing 02 complete
        {
            // During the tutorial phase both the player and the opponent get a plain good start,
            // so neither is ahead.
            m_PlayerControllers[0].SpeedStart_Good();
            m_PlayerControllers[1].SpeedStart_Good();
        }
        else 
        {
            // player speed start
            int playerResult = m_SpeedStartShuffleBag.GetNext();

            // opponent speed start
            int opponentResult = m_SpeedStartShuffleBag.GetNext();

            // no more than one great speed start per race
            while( playerResult == 1 && opponentResult == 1 )
            {
                playerResult = m_SpeedStartShuffleBag.GetNext();
                opponentResult = m_SpeedStartShuffleBag.GetNext();
            }

            //apply grate played speed start
            if( playerResult == 1 )
            {
                m_PlayerControllers[0].SpeedStart_Great();
            }
            else if( playerResult == 2 )  //apply good played speed start
            {
                m_PlayerControllers[0].SpeedStart_Good();
            }
            else if( playerResult == 3 ) //apply late played speed start
            {
                m_PlayerControllers[0].SpeedStart_Late();
            }

            //apply great AI speed start
            if( opponentResult == 1 )
            {
                m_PlayerControllers[1].SpeedStart_Great();
            }
            else if( opponentResult == 2 )  //apply good AI speed start
            {
                m_PlayerControllers[1].SpeedStart_Good();
            }
            else if( opponentResult == 3 ) //apply late AI speed start
            {
                m_PlayerControllers[1].SpeedStart_Late();
            }
        }

        // extra player for autoplay observation testing
        if( m_bAutoPlay && m_PlayerControllers[2] != null )
        {
            m_PlayerControllers[2].SpeedStart_Great();
        }
    }
}
