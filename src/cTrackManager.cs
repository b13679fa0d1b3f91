/*
 * Builds and streams an endless-looking race track around the player. At race start it plans an
 * ordered list of track sets, each holding a set index, a bitmask of enabled object groups and an
 * ending Z. The sets come from per-difficulty shuffle bags, FTUE run lists or a boss run list, and
 * coin and powerup groups are then switched on set by set. Each frame, Update pops environment
 * sections and set furniture from the object pool until they reach m_fTrackLengthTarget ahead of
 * the player, hides furniture the player has passed and returns it to the pool once the last alive
 * player is past it. m_LastEnvironmentEndNode, m_LastSetEndNode and m_NextTrackSetIndex are the
 * shared cursors; boss races add a staged tunnel transition that switches pools and lerps world
 * curve, screen fade and tunnel opacity by player Z.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Registers itself as Main.TrackManager in Awake; PopulateSetBags must have run (Start does it)
/// before GenerateInitialTrack plans a race, and Update spawns nothing until GenerateInitialTrack
/// sets the generating flags.
/// </summary>
public class cTrackManager : MonoBehaviour
{

    //*** Constants

    //*** Variables
    private cObjectPooling				m_Pooling;
    /// <summary>
    /// Only localPosition.z is read; every spawn, ghost, despawn and boss lerp threshold in this
    /// class compares against it.
    /// </summary>
    private Transform					m_PlayerTransform;        //The Player is always in the centre of our infinite track

    /// <summary>
    /// Drawn by ChooseEnvironmentToSpawn; refilled per island by PopulateEnvironmentBag.
    /// </summary>
    private cShuffleBag<eObjectTypes>	m_EnvironmentBag = new cShuffleBag<eObjectTypes>();
    /// <summary>
    /// Sections in spawn (Z) order, so the front of the queue is always the next one to despawn.
    /// </summary>
    private Queue<cSpawnableObject>		m_ActiveEnvironmentObjects = new Queue<cSpawnableObject>();
    /// <summary>
    /// Z of the far edge of the last spawned section; SpawnEnvironment advances it by each
    /// section's full length.
    /// </summary>
    private Vector3						m_LastEnvironmentEndNode = new Vector3();
    /// <summary>
    /// Cached m_DespawnZ of the queue's front section, refreshed whenever the front changes.
    /// </summary>
    private float						m_fNextEnvironmentDespawnZ;
    private eObjectTypes				m_LastEnvironmentType;
    /// <summary>
    /// Counts down once per non-06 environment chosen; ENVIRONMENT_06 is accepted only after it
    /// reaches 0 and then resets it to 10, so at least 10 other sections separate two 06 sections.
    /// </summary>
    private int							m_Environment6SpawnLimit = 10;
    [HideInInspector]
    public	float						m_fTrackWidth = 9;//Each track section is designed to fit into m_fTrackWidth, by default this is the lane width * 3
    public	float						m_fTrackLengthTarget = 160f; //The Track will always look this far ahead *** v3: beware that this value cannot be too big, otherwise the ending sections of the track can be despawned before the game results screen appears, causing weird glitches!! ***
    public	bool						m_bInfiniteTrack;
    /// <summary>
    /// Gate for the whole Update spawning pass; cleared by StopGeneratingTrack.
    /// </summary>
    private bool						m_bGeneratingTrack;
    /// <summary>
    /// Cleared when a non-survival track runs out of planned sets, which stops furniture spawning
    /// while environment continues.
    /// </summary>
    private bool						m_bGeneratingFurniture;
    public	cSetData					m_SetData;				//This object reads the CSV file into a shareable class without INT/FLOAT conversion issues

    //*** Boss Race
    public MeshRenderer m_BossTransitionTunnelFade;
    /// <summary>
    /// Reused to write _Opacity on the tunnel fade renderer without creating a material instance.
    /// </summary>
    private MaterialPropertyBlock m_BossTransitionTunnelFadePropertyBlock;

    /// <summary>
    /// Ending Z of the boss run's split set; once the look-ahead passes it, the transition tunnel
    /// is spawned.
    /// </summary>
    private int m_nBossTransitionSplitDistance;
    private float m_fBossTransitionMaxFadeEnd;
    private eBossTransitionStages m_CurrentBossStage;
    private Enums.eIsland m_BossIsland = Enums.eIsland.NONE;

    /// <summary>
    /// x = start Z, y = end Z of the world-curve lerp; reused in reverse during FADING.
    /// </summary>
    private Vector2 m_BossTransitionCurveLerpBetween = new Vector2();
    private Vector2 m_BossTransitionDarkenLerpBetween = new Vector2();
    /// <summary>
    /// OnBossTransitionTrigger01 darkens over half of this distance, OnBossTransitionTrigger02
    /// brightens back over all of it.
    /// </summary>
    private float m_fBossTransitionDarkenLerpDistance = 40f;
    private Vector2 m_BossTransitionFadeLerpBetween = new Vector2();
    private float m_fBossTransitionFadeLerpDistance = 25f;

    /// <summary>
    /// Stages advance NONE -&gt; WAITING_TO_SPAWN (split found while planning) -&gt; APPROACHING
    /// (tunnel spawned, spawning paused) -&gt; RESPAWNING (trigger 01) -&gt; FADING (trigger 02)
    /// -&gt; DONE.
    /// </summary>
    private enum eBossTransitionStages {NONE, WAITING_TO_SPAWN, APPROACHING, RESPAWNING, FADING, DONE }

    [Serializable]
    private struct sTrackSet { public int m_nSetIndex; public int m_nSetGroups; public int m_nSetEndingZ; public override string ToString() { StringBuilder builder = new StringBuilder(32); builder.Append(m_nSetIndex); return builder.ToString(); } }
    /// <summary>
    /// Scratch value filled before each Add; being a struct, the list stores a copy, so reusing it
    /// is harmless, but edits to a listed entry must be written back by index.
    /// </summary>
    private sTrackSet m_NewTrackSet = new sTrackSet();
    private List<sTrackSet> m_TrackSets = new List<sTrackSet>();

    /// <summary>
    /// Keys are difficulty ratings 1 to 5; values are shuffle bags of indexes into
    /// m_SetData.m_Sets.
    /// </summary>
    private Dictionary<int, cShuffleBag<int>> m_SetBags = new Dictionary<int, cShuffleBag<int>>();
    /// <summary>
    /// x = index into m_TrackSets, y = coin group number (1 to 3), z = object count of that group.
    /// </summary>
    private cShuffleBag<Point3> m_CoinGroups = new cShuffleBag<Point3>();
    /// <summary>
    /// x = index into m_TrackSets, y = powerup group number, z = that set's ending Z.
    /// </summary>
    private List<Point3> m_PowerupGroups = new List<Point3>();

    private Vector3 m_LastSetEndNode = new Vector3();
    /// <summary>
    /// Indexes of every finish-line set allowed on this island; DetermineTrackSets picks one at
    /// random.
    /// </summary>
    private List<int> m_nFinishLineIndex = new List<int>();

    [HideInInspector]
    public List<cSpawnableObject> m_ActiveFurnitureObjects = new List<cSpawnableObject>();
    /// <summary>
    /// Furniture behind the player: hidden but not yet pooled, so players further back can still
    /// meet it.
    /// </summary>
    public List<cSpawnableObject> m_GhostFurnitureObjects = new List<cSpawnableObject>();
    /// <summary>
    /// Indexes into m_ActiveFurnitureObjects of objects that have a m_MovingObject; they must be
    /// fixed up whenever that list shifts.
    /// </summary>
    public List<int> m_ActiveMovingObjectsIndexes = new List<int>();
    private float m_fNextFurnitureGhostZ;
    private float m_fNextFurnitureDespawnZ;

    private int m_nStartLineIndex;
    private int m_nFinishLineCount;
    /// <summary>
    /// Length of the last chosen finish set; the planning loop subtracts it from the target so the
    /// finish fits inside the target length.
    /// </summary>
    private int m_nFinishLineLength;

    [HideInInspector]
    public bool m_bInvestorAbilityEnabled = false;
    private bool m_bDoubleCoinsEnabled = false;
    /// <summary>
    /// Slalom gates spawned since the last slalom finish gate, carried across set boundaries.
    /// </summary>
    private int m_nSlalomGateCount;

    /// <summary>
    /// Index into Main.TweakablesManager.m_TrackDifficultyPatterns.
    /// </summary>
    private int m_TrackDifficulty;
    [Serializable] public struct sTrackDifficultyPattern { public List<int> m_Pattern; }
    /// <summary>
    /// Sequence of difficulty ratings cycled through, one entry per randomly chosen set.
    /// </summary>
    private sTrackDifficultyPattern m_CurrentDifficultyPattern;
    private int m_nDifficultyPatternIndex;
    private int m_nDefaultSetGroups;
    private int m_nFTUESetGroups;
    /// <summary>
    /// Next entry of m_TrackSets whose furniture TrySpawnFurniture will spawn.
    /// </summary>
    private int m_NextTrackSetIndex;

    private enum eRacingIntroFTUEStages { NONE, INIT, WAIT_FOR_INPUT, PLAYING, COMPLETE }
    private eRacingIntroFTUEStages m_RacingIntroFTUEStage;
    /// <summary>
    /// Range of m_FTUERunIndexes replayed until FTUEInputReceived; -1 while no intro FTUE is
    /// running.
    /// </summary>
    private int m_FTUELoopingStartIndex = -1;
    private int m_FTUELoopingLastIndex = -1;

    /// <summary>
    /// While true, each spawn loop stops after one piece and Update only runs the spawn pass every
    /// m_fAsyncRespawnIntervalTime seconds, spreading the boss respawn over several frames.
    /// </summary>
    private bool m_bAsyncRespawnEnabled;
    private float m_fAsyncRespawnIntervalTimer;
    private float m_fAsyncRespawnIntervalTime = 0.1f;

    /// <summary>
    /// Selects which pool every Pop and Push uses; set on boss trigger 01 and cleared by the next
    /// GenerateInitialTrack.
    /// </summary>
    private bool m_bUseBossPool;
    /// <summary>
    /// One-shot flag: the next environment section pushed back goes to the pool opposite
    /// m_bUseBossPool.
    /// </summary>
    private bool m_bPushToOppositeEnvironmentPool;



    //*** Unity methods
    private void Awake()
    {
        // Registered in Awake so other classes can reach it from their Start.
        Main.TrackManager = this;
        Main.ClassInitialised(this);
    }

    private void Start()
    {
        // Read in Start rather than Awake because these come from other classes' registrations.
        m_Pooling = Main.ObjectPooling;
        m_PlayerTransform = Main.RaceManager.m_PlayerController.transform;
        // Enables groups 0 and 6 to 15 (1 + 64 + ... + 32768 = 65473); coin groups 1 to 3, group 4
        // and powerup group 5 stay off so DetermineCoinGroups and DeterminePowerups can switch
        // them on per set.
        m_nDefaultSetGroups = (1 << 0) + (1 << 6) + (1 << 7) + (1 << 8) + (1 << 9) + (1 << 10) + (1 << 11) + (1 << 12) + (1 << 13) + (1 << 14) + (1 << 15); //Also add 16 if you want to spawn finish pickups within a track
        // Groups 0 and 6 only (65), used for the FTUE runs.
        m_nFTUESetGroups = (1 << 0) + (1 << 6);
        PopulateSetBags();

        m_BossTransitionTunnelFadePropertyBlock = new MaterialPropertyBlock();
    }

    public void PopulateSetBags()
    {
        // Both lists are cleared because this is public and is re-run, for example when the island
        // changes.
        m_SetBags.Clear();
        m_nFinishLineIndex.Clear();
        Enums.eIsland currentIsland = Main.SaveDataPlayer.IslandSelected;

        // Only ratings 1 to 5 have bags; a pooled set with any other m_nDifficultyRating makes the
        // indexer below throw KeyNotFoundException.
        m_SetBags.Add(1, new cShuffleBag<int>());
        m_SetBags.Add(2, new cShuffleBag<int>());
        m_SetBags.Add(3, new cShuffleBag<int>());
        m_SetBags.Add(4, new cShuffleBag<int>());
        m_SetBags.Add(5, new cShuffleBag<int>()); //Shrink and Grow sets(stunt tricks before transform) are Stage 5 difficulty
        for (int i = 0; i < m_SetData.m_Sets.Count; i++)
        {
            if (m_SetData.m_Sets[i].m_bIncludeSetInGame == false)
            {
                continue;
            }
            if (m_SetData.m_Sets[i].m_bIncludeSetInPools == false)
            {
                continue;
            }
            // One bit per island; for example an island with enum value 2 is excluded when bit 4
            // is set.
            if ((m_SetData.m_Sets[i].m_nExcludedIslands & (1 << (int)currentIsland)) > 0)
            {
                continue;
            }
            // Finish and start sets never enter the bags: finish sets are collected for random
            // choice, and if several start sets qualify the last one wins.
            if (m_SetData.m_Sets[i].ContainsObject(eObjectTypes.FINISH_LINE_01) == true)
            {
                m_nFinishLineIndex.Add(i);
            }
            else if (m_SetData.m_Sets[i].ContainsObject(eObjectTypes.START_LINE_01) == true)
            {
                m_nStartLineIndex = i;
            }
            else
            {
                m_SetBags[m_SetData.m_Sets[i].m_nDifficultyRating].Add(i);
            }
        }
        m_nFinishLineCount = m_nFinishLineIndex.Count;

        // The environment mix depends on the island too, so it is rebuilt alongside the set bags.
        PopulateEnvironmentBag();
    }

    private void PopulateEnvironmentBag()
    {
        m_EnvironmentBag.Clear();
        Enums.eIsland currentIsland = Main.SaveDataPlayer.IslandSelected;

        m_EnvironmentBag.Add(eObjectTypes.ENVIRONMENT_01);
        m_EnvironmentBag.Add(eObjectTypes.ENVIRONMENT_02);
        m_EnvironmentBag.Add(eObjectTypes.ENVIRONMENT_03);
        m_EnvironmentBag.Add(eObjectTypes.ENVIRONMENT_04);
        m_EnvironmentBag.Add(eObjectTypes.ENVIRONMENT_05);
        if (currentIsland == Enums.eIsland.GINGER || currentIsland == Enums.eIsland.HANK)
        {
            m_EnvironmentBag.Add(eObjectTypes.ENVIRONMENT_06);
        }
    }

    public void GenerateInitialTrack()
    {
        // After a boss race everything was spawned from the boss pool, so it is despawned while
        // the flag is still true, sending it back to the boss pool, before the flag is cleared.
        if (m_bUseBossPool == true)
        {
            DespawnEverything();
            m_bUseBossPool = false;

            PopulateEnvironmentBag();
        }

        m_CurrentBossStage = eBossTransitionStages.NONE;
        m_BossIsland = Enums.eIsland.NONE;
        m_bAsyncRespawnEnabled = false;

        // Intro not done yet: marks the FTUE for planning and copies the loop range from the set
        // data.
        if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION) == false)
        {
            m_RacingIntroFTUEStage = eRacingIntroFTUEStages.INIT;
            m_FTUELoopingStartIndex = m_SetData.m_nFTUERunLoopingStartIndex;
            m_FTUELoopingLastIndex = m_SetData.m_nFTUERunLoopingLastIndex;
        }

        // Despawns everything and resets m_TrackSets and m_NextTrackSetIndex before any planning.
        ClearTrack();
        m_LastEnvironmentEndNode = new Vector3(0, 0, -20); //The first environment section will be spawned slightly behind the track start to make Despawning/Spawning neater
        // Fills environment out to the player's Z plus m_fTrackLengthTarget.
        TrySpawnEnvironment();

        //When generating initial track it's important to reset the pattern or we could end up repeating the same level of difficulty (last from previous day)
        DetermineTrackDifficultyPattern(true);

        if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION) == false)
        {
            // The intro FTUE has no start-line set; its sets begin 20 units ahead.
            m_LastSetEndNode = new Vector3(0, 0, 20);
        }
        else
        {
            m_LastSetEndNode = new Vector3(0, 0, 0);
            SpawnFurniture(m_nStartLineIndex); //The first furniture section will be spawned directly behind the player which is why we don't take TrackWidth + filler pieces into account; we spawn a predetermined level start piece instead
        }

        // Runs after the start line has been spawned, so m_LastSetEndNode.z already includes its
        // length and the planned ending Z values are absolute positions.
        DetermineTrackSets(m_LastSetEndNode.z);
        if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION) == true)
        {
            // FTUE intro sets carry no coin groups yet; FTUEInputReceived runs DetermineCoinGroups
            // once the real track is appended.
            DetermineCoinGroups();
        }
        if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02) == true && Main.SaveDataPlayer.CurrentRaceType != Enums.eRaceTypes.HARDCORE_MODE)
        {
            // Needs m_nTrackLength, which DetermineTrackSets has just set.
            DeterminePowerups();
        }
        m_nSlalomGateCount = 0;

        // Both flags let Update start streaming the planned track.
        m_bGeneratingTrack = true;
        m_bGeneratingFurniture = true;
    }

    private void DetermineTrackDifficultyPattern(bool start)
    {
        // Until the second competitive FTUE is complete the pattern is just [1], so every random
        // set comes from the rating-1 bag.
        if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02) == false)
        {
            sTrackDifficultyPattern newPattern = new sTrackDifficultyPattern();
            newPattern.m_Pattern = new List<int>();
            newPattern.m_Pattern.Add(1);
            m_CurrentDifficultyPattern = newPattern;
        }
        else
        {
            List<sTrackDifficultyPattern> trackDifficultyPatterns = Main.TweakablesManager.m_TrackDifficultyPatterns;

            // On a fresh track the starting pattern depends on race type; otherwise (a survival
            // extension) it steps one pattern harder.
            if (start == true)
            {
                switch (Main.SaveDataPlayer.CurrentRaceType)
                {
                    case Enums.eRaceTypes.SURVIVAL_RACE:
                        {
                            m_TrackDifficulty = 0;
                            break;
                        }
                    case Enums.eRaceTypes.HARDCORE_MODE:
                        {
                            m_TrackDifficulty = trackDifficultyPatterns.Count - 1;
                            break;
                        }
                    default:
                        {
                            m_TrackDifficulty = Main.SaveDataPlayer.TrackDifficulty;
                            break;
                        }
                }
            }
            else
            {
                m_TrackDifficulty++;
            }

            // Only a bad starting value is logged; later increments are silently clamped, so with
            // 5 patterns a survival race at 4 goes to 5 and is clamped back to 4, staying at the
            // hardest.
            if (m_TrackDifficulty < 0 || m_TrackDifficulty >= trackDifficultyPatterns.Count)
            {
                if (start == true)
                {
                    Debug.LogError("m_TrackDifficulty out of bounds [0," + trackDifficultyPatterns.Count + "] -> " + m_TrackDifficulty, this);
                }

                m_TrackDifficulty = Mathf.Clamp(m_TrackDifficulty, 0, trackDifficultyPatterns.Count - 1);
            }

            m_CurrentDifficultyPattern = trackDifficultyPatterns[m_TrackDifficulty];
        }
    }

    private void DetermineTrackSets(float nodePosition)
    {
        // Accumulates set lengths from the given start Z; each set's m_nSetEndingZ is this running
        // total.
        int endingPosition = (int)nodePosition;
        // Target length is the tweakable length times the race-type multiplier, truncated to an
        // int.
        int targetTrackLength = (int)(Main.TweakablesManager.m_nTargetTrackLength * Main.RaceTypeManager.GetTargetTrackLengthMultiplier(Main.SaveDataPlayer.CurrentRaceType));

        // A boss race ignores bags, difficulty and intros and lays out the island's fixed run.
        m_BossIsland = Main.RaceManager.m_ActiveBossRace;
        if (m_BossIsland != Enums.eIsland.NONE)
        {
            List<int> bossIndexes = new List<int>();
            bossIndexes = m_SetData.GetBossRaceRunIndexes(m_BossIsland);
            int bossSplitIndex = -1;
            if (m_BossIsland != Enums.eIsland.NONE)
            {
                bossSplitIndex = m_SetData.GetBossRaceSplitIndex(m_BossIsland);
            }
            for (int i = 0, length = bossIndexes.Count; i < length; i++)
            {
                //Generate the required sets
                m_NewTrackSet.m_nSetIndex = bossIndexes[i];
                m_NewTrackSet.m_nSetGroups = m_nDefaultSetGroups;
                endingPosition += m_SetData.m_Sets[bossIndexes[i]].m_nSetLength;
                m_NewTrackSet.m_nSetEndingZ = endingPosition;
                m_TrackSets.Add(m_NewTrackSet);

                //If there is a split point we need to do some setup to start the transition triggering detection
                if (i == bossSplitIndex)
                {
                    m_nBossTransitionSplitDistance = endingPosition;
                    m_CurrentBossStage = eBossTransitionStages.WAITING_TO_SPAWN;
                    m_BossTransitionCurveLerpBetween.y = (endingPosition - m_fTrackLengthTarget);
                    m_BossTransitionCurveLerpBetween.x = m_PlayerTransform.localPosition.z + 1f;
                }
            }
        }
        else if (m_RacingIntroFTUEStage == eRacingIntroFTUEStages.INIT)
        {
            // Adds the FTUE run only up to the end of its loop range; the rest is appended in
            // FTUEInputReceived.
            List<int> ftueIndexes = m_SetData.m_FTUERunIndexes;
            for (int i = 0; i <= m_FTUELoopingLastIndex; i++)
            {
                if (m_SetData.m_Sets[ftueIndexes[i]].m_bIncludeSetInGame == false)
                {
                    Debug.LogError("The set: " + m_SetData.m_Sets[ftueIndexes[i]].m_Name + " has been included in FTUE track but is marked as Excluded From The Game!");
                }

                m_NewTrackSet.m_nSetIndex = ftueIndexes[i];
                m_NewTrackSet.m_nSetGroups = m_nFTUESetGroups;
                m_NewTrackSet.m_nSetEndingZ = endingPosition;
                m_TrackSets.Add(m_NewTrackSet);
            }
            // Makes TrySpawnFurniture jump back to m_FTUELoopingStartIndex when it reaches the end
            // of the list.
            m_RacingIntroFTUEStage = eRacingIntroFTUEStages.WAIT_FOR_INPUT;
        }
        else if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01) == false)
        {
            // Competitive FTUE 01 uses the FTUE group mask; 02 below uses the default mask, which
            // allows powerups.
            List<int> ftueIndexes = m_SetData.m_FTUECompetitiveRun01Indexes;
            for (int i = 0, length = ftueIndexes.Count; i < length; i++)
            {
                if (m_SetData.m_Sets[ftueIndexes[i]].m_bIncludeSetInGame == false)
                {
                    Debug.LogError("The set: " + m_SetData.m_Sets[ftueIndexes[i]].m_Name + " has been included in " + m_BossIsland.ToString() + "'s Boss Race but is marked as Excluded From The Game!");
                }
                m_NewTrackSet.m_nSetIndex = ftueIndexes[i];
                m_NewTrackSet.m_nSetGroups = m_nFTUESetGroups;
                endingPosition += m_SetData.m_Sets[ftueIndexes[i]].m_nSetLength;
                m_NewTrackSet.m_nSetEndingZ = endingPosition;
                m_TrackSets.Add(m_NewTrackSet);
            }
        }
        else if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02) == false)
        {
            List<int> ftueIndexes = m_SetData.m_FTUECompetitiveRun02Indexes;
            for (int i = 0, length = ftueIndexes.Count; i < length; i++)
            {
                if (m_SetData.m_Sets[ftueIndexes[i]].m_bIncludeSetInGame == false)
                {
                    Debug.LogError("The set: " + m_SetData.m_Sets[ftueIndexes[i]].m_Name + " has been included in " + m_BossIsland.ToString() + "'s Boss Race but is marked as Excluded From The Game!");
                }
                m_NewTrackSet.m_nSetIndex = ftueIndexes[i];
                m_NewTrackSet.m_nSetGroups = m_nDefaultSetGroups;
                endingPosition += m_SetData.m_Sets[ftueIndexes[i]].m_nSetLength;
                m_NewTrackSet.m_nSetEndingZ = endingPosition;
                m_TrackSets.Add(m_NewTrackSet);
            }
        }
        else
        {
            Enums.eRaceObjective raceObjective = Main.RaceManager.GetRaceObjective();
            int sameGroupGap = -1;
            // For objective races a set containing the objective's group is forced after at most 4
            // sets without one; -1 disables this.
            if (raceObjective == Enums.eRaceObjective.AIR_TIME || raceObjective == Enums.eRaceObjective.FRUIT_PUNCH || raceObjective == Enums.eRaceObjective.LUGGAGE_LIFTERS ||
                raceObjective == Enums.eRaceObjective.RUBBER_RAMPAGE || raceObjective == Enums.eRaceObjective.STUNT_CONTEST)
            {
                sameGroupGap = 4;
            }
            int setIndex = -1;
            // Each planning call restarts the difficulty pattern from its first entry.
            m_nDifficultyPatternIndex = 0;

            //Force intro tracks
            int numberOfRaceSuccess = Main.SaveDataPlayer.NumberOfRaceSuccess;
            string introSectionID = string.Empty;
            int introSectionIndex = -1;
            int introSectionPosition = -1;

            // Each flag is true while the success count is at or below its threshold; while true,
            // sets containing that feature's group are rejected below.
            bool hasToSpawnPowerupIntro = numberOfRaceSuccess <= Main.TweakablesManager.m_nSuccessfulRacesToPowerup;
            bool hasToSpawnWaterSlideIntro = numberOfRaceSuccess <= Main.TweakablesManager.m_nSuccessfulRacesToWaterslide;
            bool hasToSpawnPinballIntro = numberOfRaceSuccess <= Main.TweakablesManager.m_nSuccessfulRacesToPinball;
            bool hasToSpawnTrampolineIntro = numberOfRaceSuccess <= Main.TweakablesManager.m_nSuccessfulRacesToTrampoline;
            bool hasToSpawnSlalomIntro = numberOfRaceSuccess <= Main.TweakablesManager.m_nSuccessfulRacesToSlalom;
            bool hasToSpawnShrinkGrowIntro = numberOfRaceSuccess <= Main.TweakablesManager.m_nSuccessfulRacesToShrinkGrow;
            bool hasToSpawnDiveRampIntro = numberOfRaceSuccess <= Main.TweakablesManager.m_nSuccessfulRacesToDiveRamp;
            // Small races always block shrink and grow sets.
            if (Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SMALL)
            {
                // Small races always reject shrink and grow sets (group 14).
                hasToSpawnShrinkGrowIntro = true;
            }
            // On a count exactly equal to a threshold that feature's intro set is placed; only the
            // first match in this order is used.
            if (hasToSpawnPowerupIntro == true && numberOfRaceSuccess == Main.TweakablesManager.m_nSuccessfulRacesToPowerup)
            {
                introSectionID = Main.TweakablesManager.m_TrackIDForPowerupIntro;
            }
            else if (hasToSpawnWaterSlideIntro == true && numberOfRaceSuccess == Main.TweakablesManager.m_nSuccessfulRacesToWaterslide)
            {
                introSectionID = Main.TweakablesManager.m_TrackIDForWaterslideIntro;
            }
            else if (hasToSpawnPinballIntro == true && numberOfRaceSuccess == Main.TweakablesManager.m_nSuccessfulRacesToPinball)
            {
                introSectionID = Main.TweakablesManager.m_TrackIDForPinballIntro;
            }
            else if (hasToSpawnTrampolineIntro == true && numberOfRaceSuccess == Main.TweakablesManager.m_nSuccessfulRacesToTrampoline)
            {
                introSectionID = Main.TweakablesManager.m_TrackIDForTrampolineIntro;
            }
            else if (hasToSpawnSlalomIntro == true && numberOfRaceSuccess == Main.TweakablesManager.m_nSuccessfulRacesToSlalom)
            {
                introSectionID = Main.TweakablesManager.m_TrackIDForSlalomIntro;
            }
            else if (hasToSpawnShrinkGrowIntro == true && numberOfRaceSuccess == Main.TweakablesManager.m_nSuccessfulRacesToShrinkGrow)
            {
                introSectionID = Main.TweakablesManager.m_TrackIDForShrinkGrowIntro;
            }
            else if (hasToSpawnDiveRampIntro == true && numberOfRaceSuccess == Main.TweakablesManager.m_nSuccessfulRacesToDiveRamp)
            {
                introSectionID = Main.TweakablesManager.m_TrackIDForDiveRampIntro;
            }
            if (string.IsNullOrEmpty(introSectionID) == false)
            {
                // Looks the intro set up by ID; if no ID matches, index and position stay -1 and
                // no intro is placed.
                for (int i = 0; i < m_SetData.m_Sets.Count; i++)
                {
                    if (string.Compare(introSectionID, m_SetData.m_Sets[i].m_ID) == 0)
                    {
                        introSectionIndex = i;
                        // The int overload excludes the max, so the intro becomes the 2nd, 3rd or
                        // 4th planned set.
                        introSectionPosition = UnityEngine.Random.Range(1, 4);
                        break;
                    }
                }
            }

            // Stops once the running length reaches the target minus the reserved finish length.
            while (endingPosition < targetTrackLength - m_nFinishLineLength)
            {
                // The intro slot bypasses the bag and every check below.
                if (m_TrackSets.Count == introSectionPosition)
                {
                    setIndex = introSectionIndex;
                }
                else
                {
                    // Draws from the bag whose rating is the current pattern entry.
                    setIndex = m_SetBags[m_CurrentDifficultyPattern.m_Pattern[m_nDifficultyPatternIndex]].GetNext();

                    //Do Powerups check
                    if (hasToSpawnPowerupIntro == true || (introSectionPosition != -1 && m_TrackSets.Count < introSectionPosition))
                    {
                        if ((m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 5)) > 0)
                        {
                            Debug.Log("Blocked powerup set. " + hasToSpawnPowerupIntro + "  " + (introSectionPosition != -1 && m_TrackSets.Count < introSectionPosition));
                            // Each continue redraws without adding a set or advancing the pattern
                            // index.
                            continue;
                        }
                    }

                    //Do Water Slide check
                    if (hasToSpawnWaterSlideIntro == true)
                    {
                        if ((m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 10)) > 0)
                        {
                            continue;
                        }
                    }

                    //Do Pinball check
                    if (hasToSpawnPinballIntro == true)
                    {
                        if ((m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 11)) > 0)
                        {
                            continue;
                        }
                    }

                    //Do Trampoline check
                    if (hasToSpawnTrampolineIntro == true)
                    {
                        if ((m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 12)) > 0)
                        {
                            continue;
                        }
                    }

                    //Do Slalom check
                    if (hasToSpawnSlalomIntro == true)
                    {
                        if ((m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 13)) > 0)
                        {
                            continue;
                        }
                    }

                    //Do Shrink Grow check
                    if (hasToSpawnShrinkGrowIntro == true)
                    {
                        if ((m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 14)) > 0)
                        {
                            continue;
                        }
                    }

                    //Do Dive Ramp check
                    if (hasToSpawnDiveRampIntro == true)
                    {
                        if ((m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 15)) > 0)
                        {
                            continue;
                        }
                    }

                    //To save more problems, choose another set if the current one has at least one speedboat and the player is on a 'Low Quality' track distance
                    if (endingPosition < Main.QualityManager.m_LowQualityTrackDistance && m_SetData.m_Sets[setIndex].ContainsObject(eObjectTypes.SPEEDBOAT_01) == true)
                    {
                        continue;
                    }

                    // With the gap used up, only a set containing the objective's group is
                    // accepted, which resets the gap to 4.
                    if (sameGroupGap == 0)
                    {
                        if ((raceObjective == Enums.eRaceObjective.FRUIT_PUNCH && (m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 7)) == 0) ||
                            (raceObjective == Enums.eRaceObjective.LUGGAGE_LIFTERS && (m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 9)) == 0) ||
                            (raceObjective == Enums.eRaceObjective.RUBBER_RAMPAGE && (m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 8)) == 0) ||
                           ((raceObjective == Enums.eRaceObjective.AIR_TIME || raceObjective == Enums.eRaceObjective.STUNT_CONTEST) && (m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 6)) == 0))
                        {
                            continue;
                        }
                        sameGroupGap = 4;
                    }
                    else if (sameGroupGap > 0)
                    {
                        // A set that already contains the objective's group resets the gap; any
                        // other counts it down.
                        if ((raceObjective == Enums.eRaceObjective.FRUIT_PUNCH && (m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 7)) > 0) ||
                            (raceObjective == Enums.eRaceObjective.LUGGAGE_LIFTERS && (m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 9)) > 0) ||
                            (raceObjective == Enums.eRaceObjective.RUBBER_RAMPAGE && (m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 8)) > 0) ||
                           ((raceObjective == Enums.eRaceObjective.AIR_TIME || raceObjective == Enums.eRaceObjective.STUNT_CONTEST) && (m_SetData.m_Sets[setIndex].m_nGroupsContained & (1 << 6)) > 0))
                        {
                            sameGroupGap = 4;
                        }
                        else
                        {
                            sameGroupGap--;
                        }
                    }
                }

                // The pattern cycles; with [1,2,2] the sets use ratings 1,2,2,1,2,2 and so on.
                m_nDifficultyPatternIndex++;
                if (m_nDifficultyPatternIndex == m_CurrentDifficultyPattern.m_Pattern.Count)
                {
                    m_nDifficultyPatternIndex = 0;
                }
                m_NewTrackSet.m_nSetIndex = setIndex;
                m_NewTrackSet.m_nSetGroups = m_nDefaultSetGroups;
                endingPosition += m_SetData.m_Sets[setIndex].m_nSetLength;
                m_NewTrackSet.m_nSetEndingZ = endingPosition;
                m_TrackSets.Add(m_NewTrackSet);
            }
            // The int overload excludes the max, so any of the collected finish sets can be
            // chosen.
            int finishIndex = UnityEngine.Random.Range(0, m_nFinishLineCount);
            // Kept so the next planning call (a survival extension) reserves room for a finish
            // set.
            m_nFinishLineLength = m_SetData.m_Sets[m_nFinishLineIndex[finishIndex]].m_nSetLength;
            endingPosition += m_nFinishLineLength;
            m_NewTrackSet.m_nSetIndex = m_nFinishLineIndex[finishIndex];
            m_TrackSets.Add(m_NewTrackSet);
        }

        // Published total length; DeterminePowerups reads it to bound powerup placement.
        Main.RaceManager.m_nTrackLength = endingPosition;
    }

    private void DetermineCoinGroups()
    {
        m_CoinGroups.Clear();
        // Per set, gathers which coin groups 1 to 3 it contains and picks one at random as that
        // set's single candidate.
        cShuffleBag<int> groups = new cShuffleBag<int>();
        Point3 group = new Point3();

        int currentCoinCount = 0;
        for (int i = 0, length = m_TrackSets.Count; i < length; i++)
        {
            groups.Clear();

            // Group-0 coins spawn under every mask, so they count toward the total before any
            // group is enabled.
            currentCoinCount += m_SetData.m_Sets[m_TrackSets[i].m_nSetIndex].GroupCount(0, eObjectTypes.PICKUP_GOLD_COIN_01);
            group.x = i;
            for (int j = 1; j < 4; j++)
            {
                if ((m_SetData.m_Sets[m_TrackSets[i].m_nSetIndex].m_nGroupsContained & (1 << j)) > 0)
                {
                    groups.Add(j);
                }
            }
            if (groups.GetNumberOfElements() > 0)
            {
                group.y = groups.GetNext();
                group.z = m_SetData.m_Sets[m_TrackSets[i].m_nSetIndex].GroupCount(group.y, eObjectTypes.SELECT);
                m_CoinGroups.Add(group);
            }
        }

        // Target scales by race type and again for the GOLD_CROWN ability.
        float targetCoinCount = Main.TweakablesManager.m_nTargetCoinCount * Main.RaceTypeManager.GetTargetCoinCountMultiplier(Main.SaveDataPlayer.CurrentRaceType);
        if (Main.RaceManager.m_PlayerController.m_Character.m_Ability == Enums.eCharacterAbilities.GOLD_CROWN)
        {
            targetCoinCount *= Main.TweakablesManager.m_fGoldCrownCoinMultiplier;
        }
        int targetTotal = (int)targetCoinCount;
        if (m_CoinGroups.GetNumberOfElements() > 0)
        {
            int bitmask = 0;
            //Keep Shuffling Coin Groups until we reach a certain number
            while (currentCoinCount < targetTotal)
            {
                group = m_CoinGroups.GetNext();
                bitmask = (1 << group.y);
                // m_NewTrackSet is a copy, so the OR'd mask must be written back into the list.
                m_NewTrackSet = m_TrackSets[group.x];
                if (currentCoinCount + group.z > targetTotal)
                {
                    // An overshooting group is taken only if more than half of it is still needed:
                    // target 100, count 90, group of 15 needs 10 > 7.5 and is enabled (105); a
                    // group of 25 needs 10 > 12.5 and is skipped.
                    if (targetTotal - currentCoinCount > group.z * 0.5f)
                    {
                        m_NewTrackSet.m_nSetGroups = m_NewTrackSet.m_nSetGroups | bitmask;
                        m_TrackSets[group.x] = m_NewTrackSet;
                        currentCoinCount += group.z;
                    }
                }
                else
                {
                    m_NewTrackSet.m_nSetGroups = m_NewTrackSet.m_nSetGroups | bitmask;
                    m_TrackSets[group.x] = m_NewTrackSet;
                    currentCoinCount += group.z;
                }
                if (m_CoinGroups.HasFinished() == true)
                {
                    break;
                }
            }
        }
    }

    private void DeterminePowerups()
    {
        m_PowerupGroups.Clear();
        Point3 group = new Point3();

        // Collects every planned set containing group 5, in track order, with its ending Z.
        for (int i = 0, length = m_TrackSets.Count; i < length; i++)
        {
            group.x = i;
            for (int j = 5; j < 6; j++) //For the future we can make an additional 8 filter pieces that can contain 8 different powerups
            {
                if ((m_SetData.m_Sets[m_TrackSets[i].m_nSetIndex].m_nGroupsContained & (1 << j)) > 0)
                {
                    group.y = j;
                    group.z = m_TrackSets[i].m_nSetEndingZ;
                    m_PowerupGroups.Add(group);
                }
            }
        }

        //Shuffle powerup groups evenly across the track
        if (m_PowerupGroups.Count > 0)
        {
            int unitsBetweenPowerups = Main.RaceManager.m_nMinimumUnitsBetweenPowerups;
            // Start is shifted back by one gap so the first test below is simply ending Z >= the
            // minimum starting units.
            int powerupEndingPosition = Main.RaceManager.m_nMinimumPowerupStartingUnits - unitsBetweenPowerups;
            int powerupEligibleEnd = Main.RaceManager.m_nTrackLength - Main.RaceManager.m_nMaximumPowerupUnitsFromFinish;
            for (int i = 0; i < m_PowerupGroups.Count; i++)
            {
                // Enables a set only if it ends at least the minimum gap after the last enabled
                // one and no later than the allowed distance before the finish; with start 200 and
                // gap 300, a first set ending at 240 is enabled and the next must end at 540 or
                // later.
                if (m_PowerupGroups[i].z >= powerupEndingPosition + unitsBetweenPowerups)
                {
                    if (m_PowerupGroups[i].z <= powerupEligibleEnd)
                    {
                        m_NewTrackSet = m_TrackSets[m_PowerupGroups[i].x];
                        m_NewTrackSet.m_nSetGroups = m_NewTrackSet.m_nSetGroups | (1 << m_PowerupGroups[i].y);
                        m_TrackSets[m_PowerupGroups[i].x] = m_NewTrackSet;
                        powerupEndingPosition = m_PowerupGroups[i].z;
                    }
                }
            }
        }
    }

    public void StopGeneratingTrack()
    {
        // Stops the whole Update pass; nothing is despawned here.
        m_bGeneratingTrack = false;
    }

    public void ClearTrack()
    {
        // Disables the prerendered ocean before the environment it belongs to is despawned.
        Main.PhasedRender.SetPrerenderedOceanEnable(false);

        DespawnAllEnvironment();
        DespawnAllFurniture();
        m_TrackSets.Clear();
        m_NextTrackSetIndex = 0;
    }

    private void Update()
    {
        if (m_bGeneratingTrack == true)
        {
            // Normal per-frame pass; despawning runs before spawning, and ghosting before
            // despawning, so the cached thresholds refer to the current list fronts.
            if (m_bAsyncRespawnEnabled == false)
            {
                TryDespawnEnvironment();
                TrySpawnEnvironment();
                TryGhostFurniture();
                TryDespawnFurniture();
                TrySpawnFurniture();
                UpdateMovingObjectIndexes();
            }

            if (m_BossIsland != Enums.eIsland.NONE)
            {
                if(m_CurrentBossStage == eBossTransitionStages.WAITING_TO_SPAWN)
                {
                    // Blends the world curve toward the transition curve while the player is
                    // inside the approach range.
                    if(m_PlayerTransform.localPosition.z > m_BossTransitionCurveLerpBetween.x && m_PlayerTransform.localPosition.z < m_BossTransitionCurveLerpBetween.y)
                    {
                        float lerp = Mathf.InverseLerp(m_BossTransitionCurveLerpBetween.x, m_BossTransitionCurveLerpBetween.y, m_PlayerTransform.localPosition.z);
                        Main.IslandManager.LerpWorldCurveToTransitionCurve(lerp);
                    }
                }

                if (m_CurrentBossStage == eBossTransitionStages.APPROACHING)
                {
                    //Do nothing, just wait for the transition island to fully spawn
                }
                else if (m_CurrentBossStage == eBossTransitionStages.RESPAWNING)
                {
                    // Darkens the screen over the half-distance range set by trigger 01.
                    float fadeLerp = Mathf.InverseLerp(m_BossTransitionDarkenLerpBetween.x, m_BossTransitionDarkenLerpBetween.y, m_PlayerTransform.localPosition.z);
                    Main.GameplayScreen.SetBossTransitionScreenFadeAlpha(fadeLerp);

                    // Runs the spawn pass on a timer; with async enabled each loop adds one piece
                    // per pass.
                    m_fAsyncRespawnIntervalTimer += Time.deltaTime;
                    if (m_fAsyncRespawnIntervalTimer >= m_fAsyncRespawnIntervalTime)
                    {
                        TryDespawnEnvironment();
                        TrySpawnEnvironment();
                        TryGhostFurniture();
                        TryDespawnFurniture();
                        TrySpawnFurniture();
                        m_fAsyncRespawnIntervalTimer = 0f;
                    }
                }
                else if (m_CurrentBossStage == eBossTransitionStages.FADING)
                {
                    // Min and max are swapped so opacity goes from 1 at the trigger to 0 after the
                    // fade distance.
                    float tunnelFadeLerp = Mathf.InverseLerp(m_BossTransitionFadeLerpBetween.y, m_BossTransitionFadeLerpBetween.x, m_PlayerTransform.localPosition.z);
                    m_BossTransitionTunnelFadePropertyBlock.SetFloat("_Opacity", tunnelFadeLerp);
                    m_BossTransitionTunnelFade.SetPropertyBlock(m_BossTransitionTunnelFadePropertyBlock);

                    float curveReverseLerp = Mathf.InverseLerp(m_BossTransitionCurveLerpBetween.x, m_BossTransitionCurveLerpBetween.y, m_PlayerTransform.localPosition.z);
                    Main.IslandManager.LerpWorldCurveFromTransitionCurve(curveReverseLerp);

                    float fadeLerp = Mathf.InverseLerp(m_BossTransitionDarkenLerpBetween.y, m_BossTransitionDarkenLerpBetween.x, m_PlayerTransform.localPosition.z);
                    Main.GameplayScreen.SetBossTransitionScreenFadeAlpha(fadeLerp);

                    // InverseLerp clamps to 0 and 1 beyond its range, so these exact comparisons
                    // become true once the player passes both ranges.
                    if (tunnelFadeLerp == 0f && curveReverseLerp == 1f && fadeLerp == 0f)
                    {
                        m_CurrentBossStage = eBossTransitionStages.DONE;
                    }
                }
            }
        }
    }

    private void TryDespawnEnvironment()
    {
        if (m_ActiveEnvironmentObjects.Count > 0)
        {
            //Determine if we need to despawn the last environment section
            if (m_PlayerTransform.localPosition.z > m_fNextEnvironmentDespawnZ)
            {
                cSpawnableObject lastZone = m_ActiveEnvironmentObjects.Dequeue();
                Main.PhasedRender.OnDespawnEnvironment(lastZone);
                // After trigger 01 switches pools, the one section pushed next goes to the other
                // pool; that push also snaps the transition visuals to their final state if FADING
                // had not finished.
                if (m_bPushToOppositeEnvironmentPool == false)
                {
                    m_Pooling.Push(lastZone, m_bUseBossPool);
                }
                else
                {
                    m_Pooling.Push(lastZone, !m_bUseBossPool);
                    m_bPushToOppositeEnvironmentPool = false;

                    if (m_CurrentBossStage != eBossTransitionStages.DONE)
                    {
                        m_BossTransitionTunnelFadePropertyBlock.SetFloat("_Opacity", 0f);
                        m_BossTransitionTunnelFade.SetPropertyBlock(m_BossTransitionTunnelFadePropertyBlock);

                        Main.IslandManager.LerpWorldCurveFromTransitionCurve(1f);
                        Main.GameplayScreen.SetBossTransitionScreenFadeAlpha(0f);

                        m_CurrentBossStage = eBossTransitionStages.DONE;
                    }
                }

                // Refreshes the cached threshold from the new front, or leaves it when the queue
                // is empty.
                if (m_ActiveEnvironmentObjects.Count > 0)
                {
                    cSpawnableObject nextZone = m_ActiveEnvironmentObjects.Peek();
                    m_fNextEnvironmentDespawnZ = nextZone.m_DespawnZ;
                }
            }
        }
    }

    private void TrySpawnEnvironment()
    {
        // While APPROACHING, no environment spawns until trigger 01 moves the stage on.
        if (m_BossIsland != Enums.eIsland.NONE)
        {
            if (m_CurrentBossStage == eBossTransitionStages.APPROACHING)
            {
                return;
            }
        }

        // Keeps spawning until the far edge lies beyond the player plus the look-ahead.
        while (m_PlayerTransform.localPosition.z + m_fTrackLengthTarget > m_LastEnvironmentEndNode.z)
        {
            if (m_BossIsland != Enums.eIsland.NONE)
            {
                if (m_CurrentBossStage == eBossTransitionStages.WAITING_TO_SPAWN)
                {
                    // Once the look-ahead reaches the split Z, the two tunnel pieces are spawned
                    // instead and spawning pauses.
                    if (m_PlayerTransform.localPosition.z + m_fTrackLengthTarget > m_nBossTransitionSplitDistance)
                    {
                        //We have to spawn the transition island, and then wait for that to be complete before loading the rest of the track
                        SpawnEnvironment(eObjectTypes.ENVIRONMENT_TUNNEL_01);
                        SpawnEnvironment(eObjectTypes.ENVIRONMENT_TUNNEL_02);
                        m_CurrentBossStage = eBossTransitionStages.APPROACHING;

                        break; //Go back to the main update so that the transition tunnel can be spawned, then the rest of the track can continue generating
                    }
                }

            }

            // In the WAITING_TO_SPAWN stage this still runs on the iteration that spawns the
            // tunnel only if the split is not yet in range.
            SpawnEnvironment(ChooseEnvironmentToSpawn());
            // In async mode one section per call keeps the respawn spread over frames.
            if (m_bAsyncRespawnEnabled == true)
            {
                break;
            }
        }
    }

    private void SpawnEnvironment(eObjectTypes environmentType)
    {
        cSpawnableObject newZone = m_Pooling.Pop(environmentType, m_bUseBossPool);

        // Pieces are centred: with the end node at 0 and a length of 40, the section spawns at 20
        // and the end node moves to 40.
        m_LastEnvironmentEndNode.z += newZone.m_ObjectLength * 0.5f;
        newZone.Spawn(m_LastEnvironmentEndNode);
        m_ActiveEnvironmentObjects.Enqueue(newZone);
        m_LastEnvironmentEndNode.z += newZone.m_ObjectLength * 0.5f;
        Main.PhasedRender.OnSpawnEnvironment(newZone);

        // The first section in an empty queue sets the despawn threshold; later ones are picked up
        // as the front advances.
        if (m_ActiveEnvironmentObjects.Count == 1)
        {
            m_fNextEnvironmentDespawnZ = newZone.m_DespawnZ;
        }
    }

    private eObjectTypes ChooseEnvironmentToSpawn()
    {
        eObjectTypes randomEnvironment = eObjectTypes.SELECT;
        bool chosen = false;
        // Redraws until the type differs from the last one and any ENVIRONMENT_06 has waited out
        // its limit.
        while (chosen == false)
        {
            randomEnvironment = m_EnvironmentBag.GetNext();
            if (randomEnvironment != m_LastEnvironmentType)
            {
                if (randomEnvironment == eObjectTypes.ENVIRONMENT_06)
                {
                    if (m_Environment6SpawnLimit <= 0)
                    {
                        chosen = true;
                        m_Environment6SpawnLimit = 10;
                    }
                }
                else
                {
                    chosen = true;
                    m_Environment6SpawnLimit--;
                }
            }
        }
        m_LastEnvironmentType = randomEnvironment;
        return randomEnvironment;
    }

    private void TryGhostFurniture()
    {
        if (m_ActiveFurnitureObjects.Count > 0)
        {
            //Determine if we need to despawn the last furniture object
            if (m_PlayerTransform.localPosition.z > m_fNextFurnitureGhostZ)
            {
                cSpawnableObject furnitureToGhost = m_ActiveFurnitureObjects[0];
                m_GhostFurnitureObjects.Add(furnitureToGhost);
                m_ActiveFurnitureObjects.RemoveAt(0);
                // Powerup types in this enum range are reported to the stats.
                if (furnitureToGhost.m_Type >= eObjectTypes.POWERUP_RANDOM_01 && furnitureToGhost.m_Type <= eObjectTypes.POWERUP_SUBMARINE_01)
                {
                    Main.SaveDataStats.PowerupAvailable(furnitureToGhost.m_Type);
                }
                furnitureToGhost.SetRenderers(false);
                //Because an object has been removed from this list we need to roll each index back one
                int count = m_ActiveMovingObjectsIndexes.Count;
                // Index 0 was the removed object, so its entry is dropped and the rest shift down:
                // [0,3,5] becomes [2,4].
                for (int i = count - 1; i >= 0; i--)
                {
                    if (m_ActiveMovingObjectsIndexes[i] == 0)
                    {
                        m_ActiveMovingObjectsIndexes.RemoveAt(i);
                    }
                    else
                    {
                        m_ActiveMovingObjectsIndexes[i]--;
                    }
                }

                if (m_ActiveFurnitureObjects.Count > 0)
                {
                    cSpawnableObject nextActiveFurniture = m_ActiveFurnitureObjects[0];
                    // Next ghost threshold comes from the new front of the active list.
                    m_fNextFurnitureGhostZ = nextActiveFurniture.m_DespawnZ;
                }

                //If the newly ghosted furniture is the only ghosted furniture the handle further ghosting
                //- this should only be at the race start
                if (m_GhostFurnitureObjects.Count == 1)
                {
                    cSpawnableObject nextGhostFurniture = m_GhostFurnitureObjects[0];
                    m_fNextFurnitureDespawnZ = nextGhostFurniture.m_DespawnZ;
                }
            }
        }
    }

    private void TryDespawnFurniture()
    {
        if (m_GhostFurnitureObjects.Count > 0)
        {
            //Determine if we need to despawn the last furniture object
            if (Main.RaceManager.GetLastAlivePlayerPosition().z > m_fNextFurnitureDespawnZ)
            {
                cSpawnableObject furnitureToDespawn = m_GhostFurnitureObjects[0];
                m_GhostFurnitureObjects.RemoveAt(0);
                if (furnitureToDespawn.m_Type >= eObjectTypes.POWERUP_RANDOM_01 && furnitureToDespawn.m_Type <= eObjectTypes.POWERUP_SUBMARINE_01)
                {
                    Main.SaveDataStats.PowerupAvailable(furnitureToDespawn.m_Type);
                }
                furnitureToDespawn.Despawn();
                // Despawned and returned to whichever pool is current.
                m_Pooling.Push(furnitureToDespawn, m_bUseBossPool);

                if (m_GhostFurnitureObjects.Count > 0)
                {
                    cSpawnableObject nextGhostFurniture = m_GhostFurnitureObjects[0];
                    m_fNextFurnitureDespawnZ = nextGhostFurniture.m_DespawnZ;
                }
            }
        }
    }

    private void TrySpawnFurniture()
    {
        // Stops for good once a non-survival track has no planned sets left.
        if (m_bGeneratingFurniture == false)
        {
            return;
        }

        if (m_BossIsland != Enums.eIsland.NONE)
        {
            if (m_CurrentBossStage == eBossTransitionStages.APPROACHING)
            {
                return;
            }
        }

        int setIndex = -1;
        int groupFilter = -1;
        // Adds whole sets until the furniture reaches the player plus the look-ahead.
        while (m_PlayerTransform.localPosition.z + m_fTrackLengthTarget > m_LastSetEndNode.z)
        {
            setIndex = m_TrackSets[m_NextTrackSetIndex].m_nSetIndex;
            groupFilter = m_TrackSets[m_NextTrackSetIndex].m_nSetGroups;

            // Reaching the end of the list: the intro FTUE loops, survival plans a new block, any
            // other race stops after spawning this last set.
            m_NextTrackSetIndex++;
            if (m_NextTrackSetIndex == m_TrackSets.Count)
            {
                if (m_RacingIntroFTUEStage == eRacingIntroFTUEStages.WAIT_FOR_INPUT)
                {
                    m_NextTrackSetIndex = m_FTUELoopingStartIndex;
                }
                else if (Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SURVIVAL_RACE)
                {
                    m_NextTrackSetIndex = 0;
                    // The new block is planned from Z 0, so its m_nSetEndingZ values and
                    // m_nTrackLength restart at 0 while m_LastSetEndNode keeps counting.
                    m_TrackSets.Clear();
                    DetermineTrackDifficultyPattern(false);
                    DetermineTrackSets(0);
                    DetermineCoinGroups();
                    DeterminePowerups();
                    // The cursor points past the set fetched above, so the first set of the new
                    // block is taken instead.
                    setIndex = m_TrackSets[m_NextTrackSetIndex].m_nSetIndex;
                    groupFilter = m_TrackSets[m_NextTrackSetIndex].m_nSetGroups;
                    m_NextTrackSetIndex++;

                    Main.AIManager.OnRaceExtended();

                    Debug.Log("Generating more track");
                }
                else
                {
                    m_bGeneratingFurniture = false;
                }
            }
            // The set fetched before furniture generation stopped is still spawned.
            SpawnFurniture(setIndex, groupFilter);

            if (m_bGeneratingFurniture == false)
            {
                break;
            }
            if (m_bAsyncRespawnEnabled == true)
            {
                break;
            }
        }
    }

    //Pass -1 into groupFilter to not filter group dependent furniture out
    private void SpawnFurniture(int setIndex, int groupFilter = 0)
    {
        cSetData.cSet set = m_SetData.m_Sets[setIndex];
        int objectsGroupMask = 0;
        // Object positions in the set data are relative to the set's centre, half a set length
        // past the current end node.
        Vector3 setEndNode = m_LastSetEndNode + new Vector3(0, 0, set.m_nSetLength * 0.5f);

        for (int i = 0; i < set.m_SetObjects.Count; i++)
        {
            cSetData.cSetObject setObject = set.m_SetObjects[i];
            // Group-0 objects bypass the filter, so the default of 0 spawns only those and -1
            // spawns every group.
            if (setObject.m_nGroup > 0)
            {
                objectsGroupMask = (1 << setObject.m_nGroup);
                if ((groupFilter & objectsGroupMask) == 0)
                {
                    continue;
                }
            }

            cSpawnableObject newFurniture = m_Pooling.Pop(setObject.m_Type, m_bUseBossPool);
            newFurniture.Spawn(setEndNode + setObject.m_Position, setObject.m_MissChanceType);
            // Rotation and scale are applied after Spawn places the object.
            newFurniture.m_Transform.localEulerAngles = setObject.m_Rotation;
            newFurniture.m_Transform.localScale = setObject.m_Scale;

            m_ActiveFurnitureObjects.Add(newFurniture);
            if (newFurniture.m_MovingObject != null)
            {
                // Stored as an index into the active list for UpdateMovingObjectIndexes and
                // MovingObjects.
                m_ActiveMovingObjectsIndexes.Add(m_ActiveFurnitureObjects.Count - 1);
            }
            // Each new coin picks up the current double-coins and investor state.
            if (setObject.m_Type == eObjectTypes.PICKUP_GOLD_COIN_01)
            {
                newFurniture.m_Coin.SetCoinValue(m_bDoubleCoinsEnabled, m_bInvestorAbilityEnabled);
            }
            else if (setObject.m_Type == eObjectTypes.SLALOM_GATE_01 || setObject.m_Type == eObjectTypes.SLALOM_GATE_02)
            {
                // Gate counts run across set boundaries; the finish gate receives the total since
                // the previous finish gate and resets it.
                m_nSlalomGateCount++;
            }
            else if (setObject.m_Type == eObjectTypes.SLALOM_FINISH_GATE_01)
            {
                newFurniture.m_SlalomGate.m_nGatesInSlalomRun = m_nSlalomGateCount;
                m_nSlalomGateCount = 0;
            }

            // An object landing in an empty active list sets the ghost threshold.
            if (m_ActiveFurnitureObjects.Count == 1)
            {
                m_fNextFurnitureGhostZ = newFurniture.m_DespawnZ;
            }
            newFurniture.m_nAdditionalInfo = setObject.m_nAdditionalInfo;
        }
        // The cursor moves by the full set length whether or not any object spawned.
        m_LastSetEndNode.z += set.m_nSetLength;
    }

    public cSpawnableObject SpawnFurniturePiece(eObjectTypes type, Vector3 position)
    {
        // Places one pooled object at an arbitrary position outside any set.
        cSpawnableObject newFurniture = m_Pooling.Pop(type, m_bUseBossPool);

        newFurniture.Spawn(position);

        // Appended at the end of the active list, so it is ghosted only after everything spawned
        // before it.
        m_ActiveFurnitureObjects.Add(newFurniture);
        if (newFurniture.m_MovingObject != null)
        {
            m_ActiveMovingObjectsIndexes.Add(m_ActiveFurnitureObjects.Count - 1);
        }
        if (type == eObjectTypes.PICKUP_GOLD_COIN_01)
        {
            newFurniture.m_Coin.SetCoinValue(m_bDoubleCoinsEnabled, m_bInvestorAbilityEnabled);
        }

        if (m_ActiveFurnitureObjects.Count == 1)
        {
            m_fNextFurnitureGhostZ = newFurniture.m_DespawnZ;
        }

        return newFurniture;
    }

    private bool IsFinishLineSet(int index)
    {
        // Linear search over the finish indexes collected by PopulateSetBags.
        for (int i = 0; i < m_nFinishLineCount; i++)
        {
            if (m_nFinishLineIndex[i] == index)
            {
                return true;
            }
        }

        return false;
    }

    private void DespawnAllEnvironment()
    {
        // The length is captured first because Dequeue shrinks the queue while looping.
        for (int i = 0, length = m_ActiveEnvironmentObjects.Count; i < length; i++)
        {
            cSpawnableObject lastZone = m_ActiveEnvironmentObjects.Dequeue();
            Main.PhasedRender.OnDespawnEnvironment(lastZone);
            // As in TryDespawnEnvironment, only the first section returned after a pool switch
            // goes to the opposite pool.
            if (m_bPushToOppositeEnvironmentPool == false)
            {
                m_Pooling.Push(lastZone, m_bUseBossPool);
            }
            else
            {
                m_Pooling.Push(lastZone, !m_bUseBossPool);
                m_bPushToOppositeEnvironmentPool = false;
            }
        }
    }

    private void DespawnAllFurniture()
    {
        // Active and ghost furniture both go back to the current pool; the moving-object indexes
        // are cleared because they point into the emptied list.
        int count = m_ActiveFurnitureObjects.Count;
        for (int i = 0; i < count; i++)
        {
            cSpawnableObject fur = m_ActiveFurnitureObjects[i];
            fur.Despawn();
            m_Pooling.Push(fur, m_bUseBossPool);
        }
        count = m_GhostFurnitureObjects.Count;
        for (int i = 0; i < count; i++)
        {
            cSpawnableObject fur = m_GhostFurnitureObjects[i];
            fur.Despawn();
            m_Pooling.Push(fur, m_bUseBossPool);
        }
        m_ActiveFurnitureObjects.Clear();
        m_GhostFurnitureObjects.Clear();
        m_ActiveMovingObjectsIndexes.Clear();
    }

    public void DespawnEverything()
    {
        DespawnAllEnvironment();
        DespawnAllFurniture();
    }

    //*** Useful Getters
    public int GetLastSetEndPosition()
    {
        // Truncated to an int.
        return (int)m_LastSetEndNode.z;
    }

    private void UpdateMovingObjectIndexes()
    {
        int count = m_ActiveMovingObjectsIndexes.Count;
        //We need to keep m_ActiveMovingObjectsIndexes sorted based on the order  of the spawned StopGo objects
        for (int i = 0; i < count; i++)
        {
            if (m_ActiveMovingObjectsIndexes[i] == 0)
            {
                continue;
            }
            int index = m_ActiveMovingObjectsIndexes[i];
            float otherMinZ = m_ActiveFurnitureObjects[index].GetMinZBound();
            int previousIndex = index - 1;
            // For example a moving object at index 5 with min Z 100 and a neighbour at 4 with min
            // Z 110 swap, its index becomes 4, and it is then compared with index 3.
            while (otherMinZ <= m_ActiveFurnitureObjects[previousIndex].GetMinZBound())
            {
                cSpawnableObject temp = m_ActiveFurnitureObjects[index];
                m_ActiveFurnitureObjects[index] = m_ActiveFurnitureObjects[previousIndex];
                m_ActiveFurnitureObjects[previousIndex] = temp;
                m_ActiveMovingObjectsIndexes[i] = previousIndex;

                // Stops at the front of the list, where there is no earlier object to compare.
                if (previousIndex == 0)
                {
                    break;
                }
                index--;
                previousIndex--;
            }
        }
    }

    public void MovingObjects(bool enable)
    {
        int count = m_ActiveMovingObjectsIndexes.Count;
        for (int i = 0; i < count; i++)
        {
            // Turns every tracked moving object on or off.
            m_ActiveFurnitureObjects[m_ActiveMovingObjectsIndexes[i]].m_MovingObject.m_bActive = enable;
        }
    }

    public void DoubleCoins(bool enable)
    {
        // Stored for coins spawned later; the loop updates coins already on the track.
        m_bDoubleCoinsEnabled = enable;
        int count = m_ActiveFurnitureObjects.Count;
        for (int i = 0; i < count; i++)
        {
            // Only active coins are updated; ghosted coins keep their value.
            if (m_ActiveFurnitureObjects[i].m_Type == eObjectTypes.PICKUP_GOLD_COIN_01)
            {
                m_ActiveFurnitureObjects[i].m_Coin.SetCoinValue(m_bDoubleCoinsEnabled, m_bInvestorAbilityEnabled, false);
            }
        }
    }

    public List<cSpawnableObject> GetActiveFurnitureObjects(params eObjectTypes[] types)
    {
        // Active objects come first, then ghosted ones; a type listed twice adds each match twice.
        List<cSpawnableObject> furnitureObjects = new List<cSpawnableObject>();
        for (int i = 0; i < m_ActiveFurnitureObjects.Count; i++)
        {
            for (int j = 0; j < types.Length; j++)
            {
                if (m_ActiveFurnitureObjects[i].m_Type == types[j])
                {
                    furnitureObjects.Add(m_ActiveFurnitureObjects[i]);
                }
            }
        }
        for (int i = 0; i < m_GhostFurnitureObjects.Count; i++)
        {
            for (int j = 0; j < types.Length; j++)
            {
                if (m_GhostFurnitureObjects[i].m_Type == types[j])
                {
                    furnitureObjects.Add(m_GhostFurnitureObjects[i]);
                }
            }
        }
        return furnitureObjects;
    }

    public void OnBossTransitionTrigger01()
    {
        //Islands have to be in order
        Main.SaveDataPlayer.IslandSelected++;
        // Moves to respawning before the old island's furniture is cleared.
        m_CurrentBossStage = eBossTransitionStages.RESPAWNING;

        DespawnAllFurniture();
        //Get the tunnel segment, and despawn everything from when tunnel segment was spawned
        cSpawnableObject tunnel1 = m_ActiveEnvironmentObjects.Dequeue();
        cSpawnableObject tunnel2 = m_ActiveEnvironmentObjects.Dequeue();
        Main.PhasedRender.OnDespawnEnvironment(tunnel2);
        m_Pooling.Push(tunnel2, false);
        m_ActiveEnvironmentObjects.Enqueue(tunnel1);

        // The end node is pulled back by that piece's length, so new environment starts where it
        // began.
        m_LastEnvironmentEndNode.z -= tunnel2.m_ObjectLength;

        Main.IslandManager.SetTransitionFog();

        // Darkening runs over half the darken distance: a trigger at Z 1000 with distance 40
        // covers 1000 to 1020.
        m_BossTransitionDarkenLerpBetween.x = m_PlayerTransform.localPosition.z;
        m_BossTransitionDarkenLerpBetween.y = m_BossTransitionDarkenLerpBetween.x + (m_fBossTransitionDarkenLerpDistance * 0.5f);
        m_bAsyncRespawnEnabled = true;
        m_fAsyncRespawnIntervalTimer = 0f;

        // New pieces now come from the boss pool, while the next section returned goes back to the
        // normal pool.
        m_bUseBossPool = true;
        m_bPushToOppositeEnvironmentPool = true;

        // Furniture resumes a full look-ahead in front of the player, so nothing spawns close to
        // them.
        m_LastSetEndNode.z = m_PlayerTransform.localPosition.z + m_fTrackLengthTarget;

        // Rebuilt for the island selected above.
        PopulateEnvironmentBag();
    }

    public void OnBossTransitionTrigger02()
    {
        Main.IslandManager.UpdateSettings();
        m_CurrentBossStage = eBossTransitionStages.FADING;

        // Turning async off returns Update to its normal per-frame spawn pass.
        m_bAsyncRespawnEnabled = false;

        // Tunnel opacity fades over m_fBossTransitionFadeLerpDistance from here; brightening uses
        // the full darken distance.
        m_BossTransitionFadeLerpBetween.x = m_PlayerTransform.localPosition.z;
        m_BossTransitionFadeLerpBetween.y = m_PlayerTransform.localPosition.z + m_fBossTransitionFadeLerpDistance;

        m_BossTransitionDarkenLerpBetween.x = m_PlayerTransform.localPosition.z;
        m_BossTransitionDarkenLerpBetween.y = m_BossTransitionDarkenLerpBetween.x + m_fBossTransitionDarkenLerpDistance;
    }

    public void SetBossTransitionTunnelFadeRenderer(MeshRenderer fadeRenderer)
    {
        m_BossTransitionTunnelFade = fadeRenderer;
        // Starts fully opaque; FADING later lowers it by player Z.
        m_BossTransitionTunnelFadePropertyBlock.SetFloat("_Opacity", 1f);
        m_BossTransitionTunnelFade.SetPropertyBlock(m_BossTransitionTunnelFadePropertyBlock);
    }

    public void FTUEInputReceived()
    {
        // Ignored unless the intro FTUE is waiting in its loop.
        if (m_RacingIntroFTUEStage != eRacingIntroFTUEStages.WAIT_FOR_INPUT)
        {
            return;
        }

        List<int> ftueIndexes = m_SetData.m_FTUERunIndexes;
        // Appends the rest of the FTUE run after the loop range.
        for (int i = m_FTUELoopingLastIndex + 1, length = ftueIndexes.Count; i < length; i++)
        {
            m_NewTrackSet.m_nSetIndex = ftueIndexes[i];
            m_NewTrackSet.m_nSetGroups = m_nDefaultSetGroups; //m_nFTUESetGroups doesn't include powerups which would not work in the rest of the game
            m_TrackSets.Add(m_NewTrackSet);
        }
        // Coins are planned now that the full FTUE track exists.
        DetermineCoinGroups();
        // Jumps the cursor past the loop so the appended sets spawn next.
        m_NextTrackSetIndex = m_FTUELoopingLastIndex + 1;

        m_RacingIntroFTUEStage = eRacingIntroFTUEStages.PLAYING;
    }
}
