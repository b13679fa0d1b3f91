/*
 * Drives one racer's jetski, whether the touch-steered human or an AI opponent, along a lane of
 * fixed width. Touch input or an AI component sets a target X, and FixedUpdate turns that target,
 * m_fSpeed, stacked timed boosts and ability modifiers into Rigidbody velocity; Update and
 * LateUpdate handle input, timers, powerup expiry and ground detection. Trigger and collision
 * callbacks feed hazards, pickups, ramps, trampolines, gates and attacks into shared state such as
 * m_fSpeed, m_TargetPosition, the powerup bitmask and the boost lists, which the movement methods
 * read on the next physics step. A race runs ResetPlayer, which rebuilds the character and jetski,
 * pulls abilities and waits on the speed start, then StartRacing, and ends in CrossFinishLine or
 * Death, both of which call StopRacing. The human's object switches between NOT_SET and AI_3 when
 * an AI component is added or removed, so human-only branches test for both values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One instance sits on each racer object. Fields are grouped by feature, and many of them are
/// reset in ResetPlayer or refilled by PullJetskiAttributes at the start of each race, so a new
/// field that must not leak between races needs a reset there.
/// </summary>
public class cPlayerController : MonoBehaviour
{
	#region Variables

	// Public Only
	[HideInInspector]
	public Transform				m_Transform;
	/// <summary>
	/// Cached in Awake. FixedUpdate copies its velocity into m_RigidbodyVelocity, edits the copy
	/// and writes it back, so the field and the body only agree right after that write.
	/// </summary>
	private Rigidbody				m_Rigidbody;
	[HideInInspector]
	public cJetski					m_Jetski;
	[HideInInspector]
	public cCharacter				m_Character;
	public Transform				m_ScaleHolder;
	public Transform				m_MeshHolder;
	public cNamePlate				m_NamePlate;
	public Renderer					m_ShadowRenderer;
	/// <summary>
	/// Shader property ID for the shadow material's height value, looked up once so
	/// ProcessAdditionalColliders can set it every frame without a string lookup.
	/// </summary>
	private int						m_nShadowRendererHeightProperty;
	/// <summary>
	/// Shadow scale captured in Awake; SetJetskiScale multiplies this base, so repeated shrinking
	/// and growing never compound.
	/// </summary>
	private Vector3					m_ShadowScale;
	/// <summary>
	/// Moved by ProcessAdditionalColliders each frame to the player's world Z, with its local X and
	/// Y held at zero.
	/// </summary>
	public Transform				m_FloorCollider;
	public Transform				m_MagnetTransform;
	public cRadialAttack			m_RadialAttack;
	/// <summary>
	/// Shown only when the JOUSTER ability is equipped; PullJetskiAttributes toggles it at the
	/// start of each race.
	/// </summary>
	public GameObject				m_Jouster;

	// Rigidbody Details
	public Vector3					m_RigidbodyVelocity = new Vector3();
	/// <summary>
	/// Used while racing: all rotations frozen so impacts never tip the body. Applied by
	/// ResetPlayer.
	/// </summary>
	private RigidbodyConstraints	m_RigidbodyRaceConstraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	/// <summary>
	/// Applied by StopRacing after a finish or death: X and Z position are also frozen, leaving
	/// only vertical motion.
	/// </summary>
	private RigidbodyConstraints	m_RigidbodyDeathConstraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

	// Physical Details
	private BoxCollider				m_MagnetCollider;
	/// <summary>
	/// Its GameObject layer is swapped to m_nSubmarineLayer during the submarine and dives, then
	/// restored to m_nLayer.
	/// </summary>
	private CapsuleCollider			m_CapsuleCollider;
	/// <summary>
	/// Layer index given to the capsule collider's object while submerged or diving.
	/// </summary>
	private int						m_nSubmarineLayer = 20;

	// Race Objective Details
	private Enums.eRaceObjective	m_ActiveRaceObjective;

	// Player Details
	private bool					m_bRacing;
	[HideInInspector]
	public bool						m_bCrossedFinishLine;
	/// <summary>
	/// -1 after ResetPlayer, 0 after a non-survival death, otherwise the place from the finish line
	/// or from survival deaths.
	/// </summary>
	private int						m_nFinishPosition;

	// Player AI Details
	public Enums.eAIPlayers			m_AIPlayer = Enums.eAIPlayers.NOT_SET;
	[HideInInspector]
	public Vector3					m_PlayerPosition = new Vector3();
	/// <summary>
	/// Only X (lane target) and Y (glider and biplane height) are used. Touch, AI SetTarget, gates,
	/// ramps and wobble impacts all write X.
	/// </summary>
	private Vector3					m_TargetPosition = new Vector3();
	private int						m_nScreenWidth;
	/// <summary>
	/// Track width read in Start; lane targets are clamped to plus or minus half of it.
	/// </summary>
	private float					m_fPlaySpace;
	private float					m_fHalfPlaySpace;
	/// <summary>
	/// True while a finger is held; on release TouchDetection stops steering near the current
	/// position.
	/// </summary>
	private bool					m_bTouchDown;
	/// <summary>
	/// Seconds the current touch has been held, compared against the racing introduction's required
	/// hold time.
	/// </summary>
	private float					m_fTouchDownSeconds;
	private float					m_fThisFrameTouchPosition_X;
	private float					m_fThisFrameTouchNormalisedPosition_X;
	private int						m_nLayer;
	/// <summary>
	/// One-bit mask (1 &lt;&lt; layer) of the surface last hit by the ground ray, so IsOnWater and
	/// IsOnRamp can compare it directly with single-layer masks.
	/// </summary>
	private int						m_HitLayer;
	private RaycastHit				m_RaycastHit;
	/// <summary>
	/// Environment plus this racer's own floor layer, so each racer's ground ray only lands on its
	/// own floor.
	/// </summary>
	private int						m_InAirLayerMask;
	/// <summary>
	/// This racer's floor layer alone; equality with m_HitLayer means the jetski is on water.
	/// </summary>
	private int						m_FloorLayerMask;
	private int						m_EnvironmentLayerMask;
	/// <summary>
	/// While true, sideways speed is scaled by the start line dampening curve; switched off once
	/// the curve reaches 1 and only turned back on by ResetPlayer.
	/// </summary>
	private bool					m_bRaceStartDampen = true;
	/// <summary>
	/// While positive, ramp collisions are ignored; set to 1 second after a ramp hit so one ramp
	/// contact is not processed repeatedly.
	/// </summary>
	private float					m_fBlockRampCollisionTimer;
	/// <summary>
	/// Same 1 second guard for solid grow and shrink gate collisions.
	/// </summary>
	private float					m_fBlockShrinkGrowCollisionTimer;
	private cJetskiData.sJetskiMovement	m_JetskiMovement;
	/// <summary>
	/// Last lane offset seen by the Slither ability; a change of direction resets
	/// m_fSlither_TimeInDirection.
	/// </summary>
	private float					m_fLastDirection;

	// Speed/Air Speed Details
	[HideInInspector]
	public float					m_fSpeed;
	/// <summary>
	/// Recomputed every physics step in MovePlayerForwards and integrated into m_fSpeed; also
	/// reported by GetDebugJetskiValues.
	/// </summary>
	private float					m_fAcceleration;
	private bool					m_bInAir;
	private bool					m_bInShrinkGrowGate;
	/// <summary>
	/// Maps an AI's lead over the human, as a 0..1 fraction of the allowed lead, to a forward
	/// velocity multiplier.
	/// </summary>
	public AnimationCurve			m_AILimitLeadCurve;
	/// <summary>
	/// Last multiplier produced by m_AILimitLeadCurve; GetSpeedForWaterslide divides by it to
	/// recover the unlimited speed.
	/// </summary>
	public float					m_fAILimitLeadEvaluation = 1.0f;

	// Wobble Details
	private bool					m_bWobbling;
	/// <summary>
	/// Signed sideways velocity added during a wobble, set from the side of impact in
	/// WobbleCollision.
	/// </summary>
	private float					m_fWobbleVelocity;
	private float					m_fWobbleTimer;

	// Speed Boost Details
	private float					m_fDefaultSpeedBoostDuration;
	/// <summary>
	/// Sum of all live boosts after their decay curves, rebuilt every physics step and added on top
	/// of m_fSpeed for forward velocity.
	/// </summary>
	private float					m_fCurrentTotalSpeedBoost;
	private AnimationCurve			m_SpeedBoostMultiplierCurve = new AnimationCurve();
	private AnimationCurve			m_PinballBumperSpeedBoostMultiplierCurve = new AnimationCurve();
	/// <summary>
	/// Parallel to m_fSpeedBoosts and m_SpeedBoostCurveTypes: X is elapsed time and Y is duration.
	/// All three lists must gain and lose entries at the same index.
	/// </summary>
	private List<Vector2>			m_SpeedBoostTimers = new List<Vector2>();
	private List<float>				m_fSpeedBoosts = new List<float>();
	private List<eSpeedBoostDecayCurves>	m_SpeedBoostCurveTypes = new List<eSpeedBoostDecayCurves>();

	// Jetski Ability Details
	[HideInInspector]
	public Enums.eJetskiAbilities	m_JetskiAbility;
	/// <summary>
	/// Default and modifier value pairs per ability; PullJetskiAttributes takes the modifier only
	/// when the matching ability is equipped.
	/// </summary>
	private cJetskiData.sAbilityModifiers m_AbilitiesModifiers;
	private float					m_fDragster_Acceleration;
	private float					m_fDragster_MaxSteeringSpeedLoss;
	private float					m_fPetals_DurationIncrease;
	private bool					m_bRubber_Enabled;
	private float					m_fBalloon_Modifier;
	private Vector3					m_Balloon_UpdateForce;
	private float					m_fMelonLover_SpeedBoost;
	private int						m_nMelonLover_Coins;
	private float					m_fSuitcaseLover_SpeedBoost;
	private int						m_nSuitcaseLover_Coins;
	private float					m_fInflatableLover_SpeedBoost;
	private int						m_nInflatableLover_Coins;
	private float					m_fRainbowPower_Acceleration;
	private int						m_nScavenger_Coins;
	private float					m_fFrictionless_Multiplier;
	private bool					m_bInvestor_Enabled;
	private float					m_fThief_CoinsPerSecond;
	private float					m_fThief_Range;
	private float					m_fThief_Time;
	/// <summary>
	/// Countdowns to the next coin stolen from each nearby rival; refilled by adding m_fThief_Time
	/// so leftover time carries into the next interval.
	/// </summary>
	private float					m_fThief_Timer_Player_1;
	private float					m_fThief_Timer_Player_2;
	private float					m_fPredator_Acceleration;
	private float					m_fPredator_Range;
	/// <summary>
	/// Extra acceleration from Predator, rebuilt by each call of CalculateDistanceFromOtherPlayers
	/// from how many rivals are in range.
	/// </summary>
	private float					m_fPredator_AppliedAcceleration;
	private float					m_fBoosterRockets_DurationIncrease;
	private float					m_fSlither_SteeringSpeedLossMultiplier;
	private float					m_fSlither_SpeedLossOnStraights;
	private float					m_fSlither_SameDirectionFadeoff_From;
	private float					m_fSlither_SameDirectionFadeoff_To;
	private float					m_fSlither_TimeInDirection;
	private bool					m_bWreckingBall_Enabled;
	private float					m_fDragon_GliderWeightingMultiplier;
	private float					m_fFish_SubmarineWeightingMultiplier;
	private float					m_fPadded_InvincibilityDuration;
	/// <summary>
	/// Padded absorbs one fatal hit per race; this marks that hit as spent.
	/// </summary>
	private bool					m_bPadded_LifeUsed;
	private float					m_fPirate_SecondsPerCoin;
	private float					m_fPiggy_MaxSpeedIncreasePerCoin;
	/// <summary>
	/// Grows with each coin collected under Piggy and is added to the base maximum in
	/// GetMaximumSpeed for the rest of the race.
	/// </summary>
	private float					m_fPiggy_AppliedMaxSpeedIncrease;
	private float					m_fPinata_MinCoinsPerCollision;
	private float					m_fPinata_MaxCoinsPerCollision;
	private float					m_fDodgem_SpeedBoost;
	private bool					m_bOnYourMarks_Enabled;

	// Biplane Details
	private bool					m_bRadialAttack;
	private float					m_fRadialAttack_MinSpeedLoss;
	private float					m_fRadialAttack_MaxSpeedLoss;
	/// <summary>
	/// While positive, a landing does not start a radial attack; set briefly after leaving a
	/// waterslide or pinball bumper.
	/// </summary>
	private float					m_fIgnoreRadialAttackTimer;
	private bool					m_bJouster;
	private float					m_fJouster_MinSpeedLoss;
	private float					m_fJouster_MaxSpeedLoss;
	private float					m_fJouster_IgnoreTime;
	private float					m_fIgnoreJousterTimer;
	/// <summary>
	/// Seconds of straight driving needed before the biplane launches.
	/// </summary>
	private float					m_fBiplane_TimeToActivate;
	private float					m_fBiplane_Duration;
	/// <summary>
	/// Counts up toward m_fBiplane_TimeToActivate while waiting, is then reset to
	/// m_fBiplane_Duration and counts down during flight.
	/// </summary>
	private float					m_fBiplane_Timer;
	private float					m_fBiplane_Boost;
	/// <summary>
	/// Target height of the biplane climb and start point of its descent curve.
	/// </summary>
	private const float				BIPLANE_HEIGHT = 6.0f;
	private float					m_fBiplaneYVelocity;
	/// <summary>
	/// Biplane flight reuses the glider stage values; NONE means it is not flying.
	/// </summary>
	private eGliderStages			m_BiplaneStage;

	// Rubberbanding Details
	private float					m_fRubberbandingAccelerationIncrease;
	/// <summary>
	/// Rubberbanding acceleration actually applied, scaled by race position in MovePlayerForwards.
	/// </summary>
	private float					m_fAppliedRubberbandingAccelerationIncrease;

	// Interface FX Details
	private float					m_fSpeedDemonTimer;
	/// <summary>
	/// Combined speed, base plus boost, above which the SPEED_DEMONS objective accrues time.
	/// </summary>
	private float					m_SpeedDemonObjectiveThreshold = 20.0f;

	// Powerup Details
	private float					m_fSubmarineMoveTimeIncrease;
	private float					m_fMagnetTimeIncrease;
	private float					m_fMagneticHullMulitplier;
	/// <summary>
	/// Base magnet collider size used when a hull multiplier is set; scaled by
	/// m_fMagneticHullMulitplier whenever the magnet powerup is off.
	/// </summary>
	private Vector3					m_MagneticHullSize = new Vector3(4f, 10f, 2.0f);
	private Vector3					m_MagneticHullCenter = new Vector3(0f, 0f, 0f);

	// Stunt Details
	private float					m_fCacheStuntTime;
	/// <summary>
	/// While positive, a swipe made just before a stunt trigger is still performed when the trigger
	/// is reached.
	/// </summary>
	private float					m_fCacheStuntTimer;
	private Enums.eStuntSwipeDirections	m_CachedStuntSwipe;
	/// <summary>
	/// While positive, a swipe performs a stunt at once; a stunt trigger opens it for 0.5 seconds.
	/// </summary>
	private float					m_fStuntAvailableTimer;

	// Waterslide Details
	private bool					m_bOnWaterslide;
	/// <summary>
	/// False from entering a waterslide until the next landing; while false, in-air steering gets
	/// an extra dampening factor.
	/// </summary>
	private bool					m_bLandedAfterWaterslide = true;
	private Transform				m_WaterslidePlayerHolder;

	// Pinball Bumper Details
	private bool					m_bOnPinballBumper;
	private Transform				m_PinballBumperPlayerHolder;
	/// <summary>
	/// Vertical launch speed stored on leaving a pinball bumper and applied once on the next
	/// physics step.
	/// </summary>
	private float					m_fPinballJumpSpeed;

	// Trampoline Details
	private bool					m_bTriggerTrampoline;
	/// <summary>
	/// Vertical speed for the next trampoline bounce; ground and air bounces use different
	/// tweakable heights.
	/// </summary>
	private float					m_fTrampolineBounceHeight;
	/// <summary>
	/// Largest gap between where current speed would land and the trampoline's distance that the
	/// approach correction will still try to close.
	/// </summary>
	public float					m_MaxTrampolineDiscrepency = 10f;
	/// <summary>
	/// Trampolines ahead whose approach trigger this racer is inside, without duplicates.
	/// </summary>
	private List<cTrampoline>		m_TrampolinesInRange = new List<cTrampoline>();
	/// <summary>
	/// Trampoline the current jump is steered onto; while set and airborne, forward speed follows
	/// m_fTrampolineAcceleration instead of normal acceleration and boosts.
	/// </summary>
	private cTrampoline				m_ApproachingTrampoline;
	/// <summary>
	/// Constant forward acceleration that makes the jump end on m_ApproachingTrampoline, computed
	/// in FindNearestApproachingTrampoline.
	/// </summary>
	private float					m_fTrampolineAcceleration;

	// Slalom Gate Details
	private cSpawnableObject		m_NextSlalomGate;

	// Character Details
	private Vector3					m_CharacterEulerAngles = new Vector3();
	private Vector3					m_CharacterTargetEulerAngles = new Vector3();
	/// <summary>
	/// Maximum visual tilt in degrees about X (pitch from vertical speed), Y (wobble) and Z
	/// (steering lean).
	/// </summary>
	private Vector3					m_MaxCharacterTilt = new Vector3(30f, 40f, 25f);
	/// <summary>
	/// Local rotation of the character when seated in the jetski's holder.
	/// </summary>
	private readonly Vector3		m_CharacterJetskiRotation = new Vector3(90.0f, 0f, 0f);

	// Speed Start Details
	private Enums.eSpeedStartStates	m_CurrentSpeedStartState;
	/// <summary>
	/// Set once the pre-race touch is taken; from then on SetSpeedStartState no longer overwrites
	/// the recorded grade.
	/// </summary>
	private bool					m_bSpeedStartInputRecieved;
	/// <summary>
	/// True once a speed start outcome has run; FixedUpdate moves nothing until it is set.
	/// ResetPlayer presets it while the racing introduction is incomplete.
	/// </summary>
	private bool					m_bSpeedStartBoostApplied;
	[HideInInspector]
	public cCountdownAnimationTrigger	m_CountdownAnimationTrigger;

	// Invincibility Details
	private float					m_fInvincibilityTimer;
	/// <summary>
	/// Invincibility without a timer, held during glider and biplane descent and after a survival
	/// race ends.
	/// </summary>
	private bool					m_bPerpetualInvincibility;

	// Angle Details
	private float					m_fDistanceToPlayer_1;
	/// <summary>
	/// Both distances are squared values from sqrMagnitude, so the thief and predator ranges they
	/// are compared with are squared units too.
	/// </summary>
	private float					m_fDistanceToPlayer_2;

	// Glider Details
	private float					m_fGliderTime;
	private float					m_fGliderTimer;
	/// <summary>
	/// Target height of the glider climb and start point of its descent curve.
	/// </summary>
	private readonly float			GLIDER_HEIGHT = 8.0f;
	private float					m_fGliderSpeedBoost;
	private AnimationCurve			m_GliderAscentCurve = new AnimationCurve();
	private float					m_fGliderYVelocity;
	/// <summary>
	/// Glider progress: ASCENT until near the target height, then ASCENT_AND_MOVE with its boost
	/// and countdown, then DESCENT.
	/// </summary>
	private eGliderStages			m_GliderStage;
	private float					m_fGliderInvinsibilityTime;

	// Submarine Details
	private float					m_fSubmarineIDecelerateTime;
	private float					m_fSubmarineFDecelerateTime;
	private float					m_fSubmarineWaitTime;
	private float					m_fSubmarineMoveTime;
	/// <summary>
	/// Remaining submarine travel time, set on activation and counted only in the MOVE stage;
	/// drives GetPowerupTimePercentage.
	/// </summary>
	private float					m_fSubmarineTotalTimer;
	/// <summary>
	/// Countdown for the current submarine stage, clamped to exactly 0 so the stage checks can
	/// compare with 0.
	/// </summary>
	private float					m_fSubmarineStageTimer;
	private float					m_fSubmarineSpeed;
	private eSubmarineStages		m_SubmarineStage;
	private float					m_fSubmarineInvinsibilityTime;

	// Magnet Details
	private float					m_fMagnetTime;
	private float					m_fMagnetTimer;
	private Vector3					m_MagnetSize;
	private Vector3					m_MagnetCenter;

	// Double Coins Details
	private float					m_fDoubleCoinsTimeIncrease;
	/// <summary>
	/// Fallback value until Start copies the tweakable.
	/// </summary>
	private float					m_fDoubleCoinsTime = 8f;
	private float					m_fDoubleCoinsTimer;

	// Active Powerups
	private int						m_nActivePowerups;
	/// <summary>
	/// Bit 1 marks a submarine collected while airborne, started on the next landing. Any powerup
	/// deactivation clears all queued bits.
	/// </summary>
	private int						m_nQueuedPowerups;

	// Opacity Detials
	private float					m_fOpacity = 1f;
	/// <summary>
	/// Last whiteout sent to the materials; SetWhiteout skips repeats.
	/// </summary>
	private float					m_fWhiteout = 0f;
	/// <summary>
	/// Current phase of the invincibility flicker; while true, unforced SetOpacity calls are
	/// ignored.
	/// </summary>
	private bool					m_bInvincibilityWhiteout = false;
	private float					m_fInvincibilityWhiteoutTimer;
	/// <summary>
	/// Seconds until a hit flash is cleared by ProcessWhiteout.
	/// </summary>
	private float					m_fWhiteoutOffTimer;

	// Drop Coin Details
	private cShuffleBag<float>		m_DropCoins_AngleBag;
	/// <summary>
	/// Filled in Start with ten distances; DropCoins draws angle and distance from separate bags.
	/// </summary>
	private cShuffleBag<float>		m_DropCoins_DistanceBag;

	// FTUE Racing Introduction Details
	private bool					m_bFTUE_RacingIntroductionInputRequired;
	/// <summary>
	/// Seconds a touch must be held during the racing introduction before the track manager is told
	/// input was received.
	/// </summary>
	private float					m_fFTUE_RacingIntroductionInputTime = 3.0f;

	// FTUE Competitive Racing Details
	private bool					m_bFTUE_CompetitiveRace;
	/// <summary>
	/// During the competitive racing tutorial races, scales AI_1 and AI_2 forward velocity by their
	/// race percentage.
	/// </summary>
	public AnimationCurve			m_AI_CompetitiveRacingSpeedRubberband = new AnimationCurve();

	// Dragon/Fish Ability Details
	private cShuffleBag<bool>		m_DragonShuffleBag = new cShuffleBag<bool>();
	/// <summary>
	/// Each bag holds four entries, the multiplier's count of true and the rest false; a true draw
	/// forces a submarine or glider from a random powerup.
	/// </summary>
	private cShuffleBag<bool>		m_FishShuffleBag = new cShuffleBag<bool>();

	// Radial Attack Details
	private List<Enums.eAIPlayers>	m_CanBeRadialAttacked = new List<Enums.eAIPlayers>();

	// cJetskiSounds Details
	private cJetskiSounds			m_JetskiSounds;

	// AI Survival Race Details
	private List<Enums.eAIPlayers>	m_AIDied = new List<Enums.eAIPlayers>();

	// cJetski Scale Details
	private Enums.eJetskiScale		m_JetskiScale;
	/// <summary>
	/// Scale for the race type (giant, small or normal); temporary gate scales return to it.
	/// </summary>
	private Enums.eJetskiScale		m_DefaultJetskiScale;
	private float					m_fStartScale;
	private float					m_fEndScale;
	/// <summary>
	/// Remaining blend time of the current scale change; zero means no blend is running.
	/// </summary>
	private float					m_fScaleTimer;
	private float					m_fScaleTime;
	/// <summary>
	/// Seconds a non-default scale lasts while racing before reverting; paused during dives.
	/// </summary>
	private float					m_fScaleDurationTimer;

	// Dive Details
	private Enums.eJetskiDiveState	m_DiveState;
	/// <summary>
	/// Trigger of the dive ramp being ridden; its bounds give the ramp's start, end and base
	/// height.
	/// </summary>
	private Collider				m_DiveCollider;
	/// <summary>
	/// Height above the ramp base against progress 0..1 through the dive ramp.
	/// </summary>
	private AnimationCurve			m_DiveRampHeight = new AnimationCurve();

	// Corkscrew Details
	private Enums.eJetskiCorkscrewState	m_CorkscrewState;
	/// <summary>
	/// Remaining time of the current corkscrew phase, on the ramp or in the air.
	/// </summary>
	private float					m_fCorkscrewTimer;
	/// <summary>
	/// Roll speed in degrees per second about the mesh holder's Z axis.
	/// </summary>
	private float					m_fCorkscrewAngleSpeed;
	private bool					m_bCorkscrewLeft;

	// Animation Hashes
	private readonly int			ANIM_STARTRIGHTSIDE = Animator.StringToHash("Start_Right_Side");
	/// <summary>
	/// Animator parameter hashes are computed once; PlayAnimation sets the same trigger on both the
	/// character and jetski animators, so both controllers need matching parameters.
	/// </summary>
	private readonly int			ANIM_STARTLEFTSIDE = Animator.StringToHash("Start_Left_Side");
	private readonly int			ANIM_RACESTARTIDLE = Animator.StringToHash("RaceStartIdle");
	private readonly int			ANIM_RACESTART_BLEND = Animator.StringToHash("RaceStart_Blend");
	private readonly int			ANIM_RACE = Animator.StringToHash("Race");
	private readonly int			ANIM_STEER = Animator.StringToHash("Steer");
	private readonly int			ANIM_STUNT = Animator.StringToHash("Stunt");
	private readonly int			ANIM_STUNT_BLEND = Animator.StringToHash("Stunt_Blend");
	private readonly int			ANIM_LAND = Animator.StringToHash("Land");
	private readonly int			ANIM_JUMP = Animator.StringToHash("Jump");
	private readonly int			ANIM_DEATH = Animator.StringToHash("Death");
	private readonly int			ANIM_DEATH_BLEND = Animator.StringToHash("Death_Blend");
	private readonly int			ANIM_FINISH_HAPPY = Animator.StringToHash("Finish_Happy");
	private readonly int			ANIM_FINISH_HAPPY_BLEND = Animator.StringToHash("Finish_Happy_Blend");
	private readonly int			ANIM_FINISH_NEUTRAL = Animator.StringToHash("Finish_Neutral");
	private readonly int			ANIM_FINISH_NEUTRAL_BLEND = Animator.StringToHash("Finish_Neutral_Blend");
	private readonly int			ANIM_FINISH_SAD = Animator.StringToHash("Finish_Sad");
	private readonly int			ANIM_FINISH_SAD_BLEND = Animator.StringToHash("Finish_Sad_Blend");
	private readonly int			ANIM_OVERTAKE = Animator.StringToHash("Overtake");
	private readonly int			ANIM_OVERTAKE_BLEND = Animator.StringToHash("Overtake_Blend");
	private readonly int			ANIM_SUBMARINE_ENTER = Animator.StringToHash("Submarine_Enter");
	private readonly int			ANIM_SUBMARINE_EXIT = Animator.StringToHash("Submarine_Exit");
	private readonly int			ANIM_GLIDER_ENTER = Animator.StringToHash("Glider_Enter");
	private readonly int			ANIM_GLIDER_EXIT = Animator.StringToHash("Glider_Exit");

	// Constant Vectors
	private readonly	Vector3		DOWN = new Vector3(0,-1,0);
	private readonly	Vector3		UP = new Vector3(0,1,0);
	private readonly	Vector3		FWD = new Vector3(0,0,1);
	private readonly	Vector3		ZERO = new Vector3(0,0,0);
	/// <summary>
	/// Origin offset for the ground ray: one unit up and one unit ahead of the transform.
	/// </summary>
	private readonly Vector3		UP_FWD = new Vector3(0,1,1);

	// Player Enums
	private enum eGliderStages
	{
		/// <summary>
		/// Shared by the glider and the biplane.
		/// </summary>
		NONE = 0,
		ASCENT = 1,
		ASCENT_AND_MOVE = 2,
		MOVE = 3,
		DESCENT = 4,
	}
	private enum eSubmarineStages
	{
		/// <summary>
		/// Submarine phases in order: slow down, wait, travel at submarine speed, ease back to
		/// normal speed.
		/// </summary>
		NONE = 0,
		IDECELERATE = 1,
		WAIT = 2,
		MOVE = 3,
		FDECELERATE = 4,
	}
	public enum eSpeedBoostDecayCurves
	{
		/// <summary>
		/// Selects which tweakable decay curve weights a boost over its lifetime.
		/// </summary>
		STANDARD = 0,
		PINBALL_BUMPER = 1,
	}
	#endregion

	#region Methods
	#region Start

	// cPlayerController Methods
	private void Awake()
	{
		// Create the player Transform
		m_Transform = this.transform;

		// Create the Rigidbody
		m_Rigidbody = this.GetComponent<Rigidbody>();

		// Create the Capsule Collider
		m_CapsuleCollider = this.GetComponentInChildren<CapsuleCollider>();

		// Grab Screen Width
		GetScreenWidth();

		// Grab Properties
		m_nShadowRendererHeightProperty = Shader.PropertyToID("_PlayerHeight");
		// Captured before any jetski scaling so later scale changes multiply from the original
		// shadow size.
		m_ShadowScale = m_ShadowRenderer.transform.localScale;

		// Set Layers & Masks
		m_nLayer = this.gameObject.layer;
		// Cached so IsOnRamp can compare it with the one-bit m_HitLayer.
		m_EnvironmentLayerMask = LayerMask.GetMask("Environment");

		// Pass in the player reference
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
		{
			// Only the object that starts as the human registers as the race manager's player
			// controller; later switches to AI_3 keep this reference.
			Main.RaceManager.m_PlayerController = this;
		}
		// Each racer gets its own floor layers and a slot in the controllers array. AI_3 shares
		// the human's slot and layers because AddAiComponent gives that identity to the human
		// object itself.
		switch (m_AIPlayer)
		{
			case Enums.eAIPlayers.NOT_SET:
			case Enums.eAIPlayers.AI_3:
			{
				m_InAirLayerMask = LayerMask.GetMask("Environment", "PlayerFloor");
				m_FloorLayerMask = LayerMask.GetMask("PlayerFloor");
				Main.RaceManager.m_PlayerControllers[0] = this;
				break;
			}
			case Enums.eAIPlayers.AI_1:
			{
				m_InAirLayerMask = LayerMask.GetMask("Environment", "AI_1_Floor");
				m_FloorLayerMask = LayerMask.GetMask("AI_1_Floor");
				Main.RaceManager.m_PlayerControllers[1] = this;
				break;
			}
			case Enums.eAIPlayers.AI_2:
			{
				m_InAirLayerMask = LayerMask.GetMask("Environment", "AI_2_Floor");
				m_FloorLayerMask = LayerMask.GetMask("AI_2_Floor");
				Main.RaceManager.m_PlayerControllers[2] = this;
				break;
			}
		}

		// Grab Sounds
		m_JetskiSounds = this.GetComponentInChildren<cJetskiSounds>();
	}

	/// <summary>
	/// Found by name from InvokeGetScreenWidth, so the method name must match that string.
	/// </summary>
	private void GetScreenWidth()
	{
		m_nScreenWidth = Screen.width;
	}

	/// <summary>
	/// Re-reads the screen width 0.1 seconds later through Unity's Invoke; TouchDetection divides
	/// finger X by this width.
	/// </summary>
	public void InvokeGetScreenWidth()
	{
		this.Invoke("GetScreenWidth", 0.1f);
	}

	/// <summary>
	/// Runs after every Awake, so the track, metagame and tweakables managers are read here. Values
	/// copied now stay fixed for the object's lifetime, except those PullJetskiAttributes refreshes
	/// each race.
	/// </summary>
	void Start()
	{
		// Determine the Player Space
		m_fPlaySpace = Main.TrackManager.m_fTrackWidth;
		// Example: a track width of 10 gives a half play space of 5, so lane targets stay within
		// -5..5.
		m_fHalfPlaySpace = m_fPlaySpace * 0.5f;

		// Grab Magnet Collider
		m_MagnetCollider = m_MagnetTransform.GetComponent<BoxCollider>();

		// Grab Jetski Ability Modifiers
		m_AbilitiesModifiers = Main.MetagameManager.GetJetskiData().m_AbilityModifiers;

		// Pass in speed boost values
		m_fDefaultSpeedBoostDuration = Main.TweakablesManager.m_fDefaultSpeedBoostDuration;
		m_SpeedBoostMultiplierCurve = Main.TweakablesManager.m_SpeedBoostMultiplierCurve;
		m_PinballBumperSpeedBoostMultiplierCurve = Main.TweakablesManager.m_PinballBumperSpeedBoostMultiplierCurve;

		// Pass in tweakable values
		m_fCacheStuntTime = Main.TweakablesManager.m_fCacheStuntTime;
		m_fDoubleCoinsTime = Main.TweakablesManager.m_fDoubleCoinsTime;

		// Pass in glider tweakables
		m_fGliderTime = Main.TweakablesManager.m_fGliderTime;
		m_fGliderSpeedBoost = Main.TweakablesManager.m_fGliderSpeedBoost;
		m_GliderAscentCurve = Main.TweakablesManager.m_GliderAscentCurve;
		m_fGliderInvinsibilityTime = Main.TweakablesManager.m_fGliderInvinsibilityTime;

		// Pass in submarine tweakables
		m_fSubmarineIDecelerateTime = Main.TweakablesManager.m_fSubmarineIDecelerateTime;
		m_fSubmarineFDecelerateTime = Main.TweakablesManager.m_fSubmarineFDecelerateTime;
		m_fSubmarineWaitTime = Main.TweakablesManager.m_fSubmarineWaitTime;
		m_fSubmarineMoveTime = Main.TweakablesManager.m_fSubmarineMoveTime;
		m_fSubmarineSpeed = Main.TweakablesManager.m_fSubmarineSpeed;
		m_fSubmarineInvinsibilityTime = Main.TweakablesManager.m_fSubmarineInvinsibilityTime;

		// Pass in magnet tweakables
		m_fMagnetTime = Main.TweakablesManager.m_fMagnetTime;
		m_MagnetSize = Main.TweakablesManager.m_MagnetSize;
		m_MagnetCenter = Main.TweakablesManager.m_MagnetCenter;

		// Pass in dive details
		m_DiveRampHeight = Main.TweakablesManager.m_DiveRampHeight;

		// Drop Coin Bags
		m_DropCoins_AngleBag = new cShuffleBag<float>();
		// The distance bag is constructed with a string built from the current time shifted by a
		// fixed span, while the angle bag uses the default constructor.
		m_DropCoins_DistanceBag = new cShuffleBag<float>(DateTime.Now.Add(new TimeSpan(1, 1, 1, 1, 1)).ToString());
		// Ten entries each: angles -4.5, -3.5 up to 4.5 degrees and distances 25, 25.5 up to 29.5
		// units.
		for (int nAddition = 0; nAddition < 10; nAddition++)
		{
			m_DropCoins_AngleBag.Add(-4.5f + nAddition);
			m_DropCoins_DistanceBag.Add(25.0f + (nAddition * 0.5f));
		}
	}

	/// <summary>
	/// Called from ResetPlayer after PrepareCharacterAndJetski, because Rainbow Power also reads
	/// m_Character's ability. Each ability field takes the modifier only when this jetski has that
	/// ability and the default otherwise, so every unequipped ability holds its default values.
	/// </summary>
	private void PullJetskiAttributes()
	{
		// Get Movement Values
		m_JetskiMovement = Main.MetagameManager.GetJetskiMovement(m_AIPlayer);
		// Each race starts at the jetski's minimum speed.
		m_fSpeed = m_JetskiMovement.m_fMinimumSpeed;

		// Get Ability
		m_JetskiAbility = Main.MetagameManager.GetPlayerJetskiAbility(m_AIPlayer);

		// Dragster
		m_fDragster_Acceleration = (m_JetskiAbility == Enums.eJetskiAbilities.DRAGSTER) ? m_AbilitiesModifiers.m_Dragster_Acceleration.m_fModifier : m_AbilitiesModifiers.m_Dragster_Acceleration.m_fDefault;
		m_fDragster_MaxSteeringSpeedLoss = (m_JetskiAbility == Enums.eJetskiAbilities.DRAGSTER) ? m_AbilitiesModifiers.m_Dragster_MaxSteeringSpeedLoss.m_fModifier : m_AbilitiesModifiers.m_Dragster_MaxSteeringSpeedLoss.m_fDefault;
		// A nonzero Dragster value replaces the movement data's maximum steering speed loss for
		// this race.
		if (m_fDragster_MaxSteeringSpeedLoss != 0f)
		{
			m_JetskiMovement.m_fMaxSteeringSpeedLoss = m_fDragster_MaxSteeringSpeedLoss;
		}

		// Petals
		m_fPetals_DurationIncrease = (m_JetskiAbility == Enums.eJetskiAbilities.PETALS) ? m_AbilitiesModifiers.m_Petals_DurationIncrease.m_fModifier : m_AbilitiesModifiers.m_Petals_DurationIncrease.m_fDefault;

		// Rubber
		m_bRubber_Enabled = (m_JetskiAbility == Enums.eJetskiAbilities.RUBBER) ? true : false;

		// Balloon
		m_fBalloon_Modifier = (m_JetskiAbility == Enums.eJetskiAbilities.BALLOON) ? m_AbilitiesModifiers.m_Balloon_Multiplier.m_fModifier : m_AbilitiesModifiers.m_Balloon_Multiplier.m_fDefault;
		// Upward acceleration cancelling a share of gravity while airborne: a modifier of 0.3
		// cancels 30 percent. GetTimeUntilLanding applies the same reduction.
		m_Balloon_UpdateForce = Physics.gravity * -m_fBalloon_Modifier;

		// Melon Lover
		m_fMelonLover_SpeedBoost = (m_JetskiAbility == Enums.eJetskiAbilities.MELON_LOVER) ? m_AbilitiesModifiers.m_MelonLover_SpeedBoost.m_fModifier : m_AbilitiesModifiers.m_MelonLover_SpeedBoost.m_fDefault;
		m_nMelonLover_Coins = (m_JetskiAbility == Enums.eJetskiAbilities.MELON_LOVER) ? (int)m_AbilitiesModifiers.m_MelonLover_Coins.m_fModifier : (int)m_AbilitiesModifiers.m_MelonLover_Coins.m_fDefault;

		// Suitcase Lover
		m_fSuitcaseLover_SpeedBoost = (m_JetskiAbility == Enums.eJetskiAbilities.SUITCASE_LOVER) ? m_AbilitiesModifiers.m_SuitcaseLover_SpeedBoost.m_fModifier : m_AbilitiesModifiers.m_SuitcaseLover_SpeedBoost.m_fDefault;
		m_nSuitcaseLover_Coins = (m_JetskiAbility == Enums.eJetskiAbilities.SUITCASE_LOVER) ? (int)m_AbilitiesModifiers.m_SuitcaseLover_Coins.m_fModifier : (int)m_AbilitiesModifiers.m_SuitcaseLover_Coins.m_fDefault;

		// Inflatable Lover
		m_fInflatableLover_SpeedBoost = (m_JetskiAbility == Enums.eJetskiAbilities.INFLATABLE_LOVER) ? m_AbilitiesModifiers.m_InflatableLover_SpeedBoost.m_fModifier : m_AbilitiesModifiers.m_InflatableLover_SpeedBoost.m_fDefault;
		m_nInflatableLover_Coins = (m_JetskiAbility == Enums.eJetskiAbilities.INFLATABLE_LOVER) ? (int)m_AbilitiesModifiers.m_InflatableLover_Coins.m_fModifier : (int)m_AbilitiesModifiers.m_InflatableLover_Coins.m_fDefault;

		// Rainbow Power
		m_fRainbowPower_Acceleration = (m_JetskiAbility == Enums.eJetskiAbilities.RAINBOW_POWER || m_Character.m_Ability == Enums.eCharacterAbilities.ROCKET_BOOTS) ? m_AbilitiesModifiers.m_RainbowPower_Acceleration.m_fModifier : m_AbilitiesModifiers.m_RainbowPower_Acceleration.m_fDefault;

		// Scavenger
		m_nScavenger_Coins = (m_JetskiAbility == Enums.eJetskiAbilities.SCAVENGER) ? (int)m_AbilitiesModifiers.m_Scavenger_Coins.m_fModifier : (int)m_AbilitiesModifiers.m_Scavenger_Coins.m_fDefault;

		// Frictionless
		m_fFrictionless_Multiplier = (m_JetskiAbility == Enums.eJetskiAbilities.FRICTIONLESS) ? m_AbilitiesModifiers.m_Frictionless_Multiplier.m_fModifier : m_AbilitiesModifiers.m_Frictionless_Multiplier.m_fDefault;

		// Investor
		m_bInvestor_Enabled = (m_JetskiAbility == Enums.eJetskiAbilities.INVESTOR) ? true : false;
		// Only the human object tells the track manager whether Investor is on.
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			Main.TrackManager.m_bInvestorAbilityEnabled = m_bInvestor_Enabled;
		}

		// Thief
		m_fThief_CoinsPerSecond = (m_JetskiAbility == Enums.eJetskiAbilities.THIEF) ? m_AbilitiesModifiers.m_Thief_CoinsPerSecond.m_fModifier : m_AbilitiesModifiers.m_Thief_CoinsPerSecond.m_fDefault;
		m_fThief_Range = (m_JetskiAbility == Enums.eJetskiAbilities.THIEF) ? m_AbilitiesModifiers.m_Thief_Range.m_fModifier : m_AbilitiesModifiers.m_Thief_Range.m_fDefault;
		// Seconds per stolen coin: 2 coins per second gives 0.5. Both timers start full, so the
		// first coin comes one interval after entering range. A rate of 0 gives an infinite
		// interval in float arithmetic.
		m_fThief_Time = 1.0f / m_fThief_CoinsPerSecond;
		m_fThief_Timer_Player_1 = m_fThief_Time;
		m_fThief_Timer_Player_2 = m_fThief_Time;

		// Predator
		m_fPredator_Acceleration = (m_JetskiAbility == Enums.eJetskiAbilities.PREDATOR) ? m_AbilitiesModifiers.m_Predator_Acceleration.m_fModifier : m_AbilitiesModifiers.m_Predator_Acceleration.m_fDefault;
		m_fPredator_Range = (m_JetskiAbility == Enums.eJetskiAbilities.PREDATOR) ? m_AbilitiesModifiers.m_Predator_Range.m_fModifier : m_AbilitiesModifiers.m_Predator_Range.m_fDefault;
		// Recomputed in CalculateDistanceFromOtherPlayers; cleared here so nothing carries over
		// between races.
		m_fPredator_AppliedAcceleration = 0f;

		// Booster Rockets
		m_fBoosterRockets_DurationIncrease = (m_JetskiAbility == Enums.eJetskiAbilities.BOOSTER_ROCKETS) ? m_AbilitiesModifiers.m_BoosterRockets_DurationIncrease.m_fModifier : m_AbilitiesModifiers.m_BoosterRockets_DurationIncrease.m_fDefault;

		// Slither
		m_fSlither_SteeringSpeedLossMultiplier = (m_JetskiAbility == Enums.eJetskiAbilities.SLITHER) ? m_AbilitiesModifiers.m_Slither_SteeringSpeedLossMultiplier.m_fModifier : m_AbilitiesModifiers.m_Slither_SteeringSpeedLossMultiplier.m_fDefault;
		m_fSlither_SpeedLossOnStraights = (m_JetskiAbility == Enums.eJetskiAbilities.SLITHER) ? m_AbilitiesModifiers.m_Slither_SpeedLossOnStraights.m_fModifier : m_AbilitiesModifiers.m_Slither_SpeedLossOnStraights.m_fDefault;
		m_fSlither_SameDirectionFadeoff_From = (m_JetskiAbility == Enums.eJetskiAbilities.SLITHER) ? m_AbilitiesModifiers.m_Slither_SameDirectionFadeoff_From.m_fModifier : m_AbilitiesModifiers.m_Slither_SameDirectionFadeoff_From.m_fDefault;
		m_fSlither_SameDirectionFadeoff_To = (m_JetskiAbility == Enums.eJetskiAbilities.SLITHER) ? m_AbilitiesModifiers.m_Slither_SameDirectionFadeoff_To.m_fModifier : m_AbilitiesModifiers.m_Slither_SameDirectionFadeoff_To.m_fDefault;
		m_fSlither_TimeInDirection = 0f;

		// Wrecking Ball
		m_bWreckingBall_Enabled = (m_JetskiAbility == Enums.eJetskiAbilities.WRECKING_BALL) ? true : false;

		// Dragon & Fish
		m_fDragon_GliderWeightingMultiplier = (m_JetskiAbility == Enums.eJetskiAbilities.DRAGON) ? m_AbilitiesModifiers.m_Dragon_GliderWeightingMultiplier.m_fModifier : m_AbilitiesModifiers.m_Dragon_GliderWeightingMultiplier.m_fDefault;
		// The bag is only built when empty, so draws continue across races instead of restarting.
		// A multiplier of 1 adds one true and three false entries.
		if (m_fDragon_GliderWeightingMultiplier >= 0f && m_DragonShuffleBag.GetNumberOfElements() == 0)
		{
			m_DragonShuffleBag.Clear();
			m_DragonShuffleBag.Add(true, (int)m_fDragon_GliderWeightingMultiplier);
			m_DragonShuffleBag.Add(false, 4 - (int)m_fDragon_GliderWeightingMultiplier);
		}
		m_fFish_SubmarineWeightingMultiplier = (m_JetskiAbility == Enums.eJetskiAbilities.FISH) ? m_AbilitiesModifiers.m_Fish_SubmarineWeightingMultiplier.m_fModifier : m_AbilitiesModifiers.m_Fish_SubmarineWeightingMultiplier.m_fDefault;
		// Same four-entry construction for the Fish submarine bag.
		if (m_fFish_SubmarineWeightingMultiplier >= 0f && m_FishShuffleBag.GetNumberOfElements() == 0)
		{
			m_FishShuffleBag.Clear();
			m_FishShuffleBag.Add(true, (int)m_fFish_SubmarineWeightingMultiplier);
			m_FishShuffleBag.Add(false, 4 - (int)m_fFish_SubmarineWeightingMultiplier);
		}

		// Padded
		m_fPadded_InvincibilityDuration = (m_JetskiAbility == Enums.eJetskiAbilities.PADDED) ? m_AbilitiesModifiers.m_Padded_InvincibilityDuration.m_fModifier : m_AbilitiesModifiers.m_Padded_InvincibilityDuration.m_fDefault;
		m_bPadded_LifeUsed = false;

		// Pirate
		m_fPirate_SecondsPerCoin = (m_JetskiAbility == Enums.eJetskiAbilities.PIRATE) ? m_AbilitiesModifiers.m_Pirate_SecondsPerCoin.m_fModifier : m_AbilitiesModifiers.m_Pirate_SecondsPerCoin.m_fDefault;

		// Piggy
		m_fPiggy_MaxSpeedIncreasePerCoin = (m_JetskiAbility == Enums.eJetskiAbilities.PIGGY) ? m_AbilitiesModifiers.m_Piggy_MaxSpeedIncreasePerCoin.m_fModifier : m_AbilitiesModifiers.m_Piggy_MaxSpeedIncreasePerCoin.m_fDefault;
		m_fPiggy_AppliedMaxSpeedIncrease = 0f;

		// Pinata
		m_fPinata_MinCoinsPerCollision = (m_JetskiAbility == Enums.eJetskiAbilities.PINATA) ? m_AbilitiesModifiers.m_Pinata_MinCoinsPerCollision.m_fModifier : m_AbilitiesModifiers.m_Pinata_MinCoinsPerCollision.m_fDefault;
		m_fPinata_MaxCoinsPerCollision = (m_JetskiAbility == Enums.eJetskiAbilities.PINATA) ? m_AbilitiesModifiers.m_Pinata_MaxCoinsPerCollision.m_fModifier : m_AbilitiesModifiers.m_Pinata_MaxCoinsPerCollision.m_fDefault;

		// Dodgem
		m_fDodgem_SpeedBoost = (m_JetskiAbility == Enums.eJetskiAbilities.DODGEM) ? m_AbilitiesModifiers.m_Dodgem_SpeedBoost.m_fModifier : m_AbilitiesModifiers.m_Dodgem_SpeedBoost.m_fDefault;

		// On Your Marks
		m_bOnYourMarks_Enabled = (m_JetskiAbility == Enums.eJetskiAbilities.ON_YOUR_MARKS) ? true : false;

		// Anvil (Radial Attack)
		m_bRadialAttack = (m_JetskiAbility == Enums.eJetskiAbilities.ANVIL) ? true : false;
		// Eligibility is cleared so attacks started in the previous race cannot land.
		m_CanBeRadialAttacked.Clear();
		// Radial attack loss always spans the default to the modifier value whatever this jetski's
		// ability; only m_bRadialAttack depends on ANVIL.
		m_fRadialAttack_MinSpeedLoss = m_AbilitiesModifiers.m_RadialAttack_SpeedLoss.m_fDefault;
		m_fRadialAttack_MaxSpeedLoss = m_AbilitiesModifiers.m_RadialAttack_SpeedLoss.m_fModifier;

		// Jouster
		m_bJouster = (m_JetskiAbility == Enums.eJetskiAbilities.JOUSTER) ? true : false;
		m_Jouster.SetActive(m_bJouster);
		// Jouster loss likewise spans default to modifier for every racer that gets hit.
		m_fJouster_MinSpeedLoss = m_AbilitiesModifiers.m_Jouster_SpeedLoss.m_fDefault;
		m_fJouster_MaxSpeedLoss = m_AbilitiesModifiers.m_Jouster_SpeedLoss.m_fModifier;
		m_fJouster_IgnoreTime = m_AbilitiesModifiers.m_Jouster_IgnoreTime.m_fDefault;

		// Biplane
		m_fBiplane_TimeToActivate = (m_JetskiAbility == Enums.eJetskiAbilities.BIPLANE) ? m_AbilitiesModifiers.m_Biplane_TimeToActivate.m_fModifier : m_AbilitiesModifiers.m_Biplane_TimeToActivate.m_fDefault;
		m_fBiplane_Duration = (m_JetskiAbility == Enums.eJetskiAbilities.BIPLANE) ? m_AbilitiesModifiers.m_Biplane_Duration.m_fModifier : m_AbilitiesModifiers.m_Biplane_Duration.m_fDefault;
		// The biplane build-up starts idle each race.
		m_fBiplane_Timer = 0f;
		m_fBiplane_Boost = (m_JetskiAbility == Enums.eJetskiAbilities.BIPLANE) ? m_AbilitiesModifiers.m_Biplane_Boost.m_fModifier : m_AbilitiesModifiers.m_Biplane_Boost.m_fDefault;

		// Reset Rubberband
		m_fAppliedRubberbandingAccelerationIncrease = 0f;
	}
	#endregion

	#region Update

	/// <summary>
	/// True only while the object and all its parents are active.
	/// </summary>
	public bool IsActive()
	{
		return this.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Called by the countdown trigger as the countdown advances. Once a pre-race touch is recorded
	/// the state is frozen, so the touch keeps the grade it was made in.
	/// </summary>
	public void SetSpeedStartState(Enums.eSpeedStartStates speedStartState)
	{
		// If we've already received a response, stop doing it again
		if (m_bSpeedStartInputRecieved == true)
		{
			return;
		}

		// Set the state from the cCountdownAnimationTrigger class
		m_CurrentSpeedStartState = speedStartState;
	}

	/// <summary>
	/// Runs each Update for the human only. Before the race it records the first touch against the
	/// current countdown state; once m_bRacing is true it turns that recorded state into a boost, a
	/// burnout or a late start. m_bSpeedStartBoostApplied makes the outcome one-shot per race.
	/// </summary>
	private void StartBoostInput()
	{
		// If we aren't the human, don't allow this to process
		if (m_AIPlayer != Enums.eAIPlayers.NOT_SET)
		{
			return;
		}

		// If we've already set this
		if (m_bSpeedStartBoostApplied == true)
		{
			return;
		}

		// If we haven't completed the Speed Start FTUE
		if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SPEED_START) == false && m_CurrentSpeedStartState != Enums.eSpeedStartStates.NOT_REGISTERING_INPUT)
		{
			// If we're asked to forcibly apply an input, or if the FTUE has not yet started
			if (m_CountdownAnimationTrigger == null || m_CountdownAnimationTrigger.IsFTUEActive() == true)
			{
				// If we've touched the screen
				if (Main.InputManager.HasActiveFinger() == true)
				{
					// Great now
					m_CurrentSpeedStartState = Enums.eSpeedStartStates.GREAT;
					// During the speed start tutorial any touch is graded GREAT and applied at
					// once.
					SpeedStart_Great();

					// No more inputs
					m_bSpeedStartInputRecieved = true;

					// Tell the Animation Trigger what we've done
					if (m_CountdownAnimationTrigger != null)
					{
						m_CountdownAnimationTrigger.InputReceived(m_CurrentSpeedStartState);
					}
				}
			}

			// The tutorial branch always returns, so the normal grading below is skipped until the
			// tutorial completes or input stops registering.
			return;
		}

		// If we control the race
		if (m_bRacing == true)
		{
			// If we've already had input before the race
			if (m_bSpeedStartInputRecieved == true)
			{
				// Racing has begun: the recorded grade becomes its outcome. On Your Marks upgrades
				// an early burnout to GOOD.
				if (m_CurrentSpeedStartState == Enums.eSpeedStartStates.EARLY_BURNOUT)
				{
					// If we are supposed to have On Your Marks
					if (m_bOnYourMarks_Enabled == true)
					{
						m_CurrentSpeedStartState = Enums.eSpeedStartStates.GOOD;
						SpeedStart_Good();
					}

					// Otherwise Early Burnout
					else
					{
						SpeedStart_EarlyBurnout();
					}
				}
				else if (m_CurrentSpeedStartState == Enums.eSpeedStartStates.GOOD)
				{
					SpeedStart_Good();
				}
				else if (m_CurrentSpeedStartState == Enums.eSpeedStartStates.GREAT)
				{
					SpeedStart_Great();
				}
			}

			// If we haven't
			else
			{
				// If we are supposed to have On Your Marks
				if (m_bOnYourMarks_Enabled == true)
				{
					// With no touch recorded, On Your Marks still gives GOOD.
					m_CurrentSpeedStartState = Enums.eSpeedStartStates.GOOD;
					SpeedStart_Good();
				}

				// Otherwise Too Late
				else if (m_CurrentSpeedStartState == Enums.eSpeedStartStates.TOO_LATE)
				{
					// Without On Your Marks and without a touch, nothing is applied until the
					// countdown reports TOO_LATE; until then later frames can still record a touch
					// and apply it on the next frame.
					SpeedStart_Late();

					// Tell the Animation Trigger what we've done
					m_CountdownAnimationTrigger.InputReceived(m_CurrentSpeedStartState);
				}
			}
		}

		// If we already have
		if (m_bSpeedStartInputRecieved == true)
		{
			// From here on only unrecorded touches are handled.
			return;
		}

		// If we haven't recieved the countdown status yet, leave it
		if (m_CurrentSpeedStartState == Enums.eSpeedStartStates.NOT_REGISTERING_INPUT)
		{
			// The countdown has not opened the input window yet.
			return;
		}

		// If we've touched the screen
		if (Main.InputManager.HasActiveFinger() == true)
		{
			// If we are supposed to have On Your Marks
			if (m_bOnYourMarks_Enabled == true)
			{
				// Reset to Good
				if (m_CurrentSpeedStartState == Enums.eSpeedStartStates.EARLY_BURNOUT || m_CurrentSpeedStartState == Enums.eSpeedStartStates.TOO_LATE)
				{
					// On Your Marks upgrades a touch made too early or too late to GOOD before it
					// is recorded.
					m_CurrentSpeedStartState = Enums.eSpeedStartStates.GOOD;
				}
			}

			// No more inputs
			m_bSpeedStartInputRecieved = true;

			// Tell the Animation Trigger what we've done
			m_CountdownAnimationTrigger.InputReceived(m_CurrentSpeedStartState);
		}
	}

	/// <summary>
	/// Full boost with race start blend 0; the boost text index is shown only for the human object.
	/// </summary>
	public void SpeedStart_Great()
	{
		AddSpeedBoost(Main.TweakablesManager.m_fGreatBoost);
		m_Character.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 0.0f);
		m_Jetski.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 0.0f);
		m_bSpeedStartBoostApplied = true;

		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			Main.GameplayScreen.PlayStartBoostText(1);
		}
	}

	/// <summary>
	/// Smaller boost with blend 1.
	/// </summary>
	public void SpeedStart_Good()
	{
		AddSpeedBoost(Main.TweakablesManager.m_fGoodBoost);
		m_Character.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 1.0f);
		m_Jetski.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 1.0f);
		m_bSpeedStartBoostApplied = true;

		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			Main.GameplayScreen.PlayStartBoostText(2);
		}
	}

	/// <summary>
	/// No boost; blend 2 plays the burnout start. It still marks the speed start as applied so
	/// FixedUpdate can begin moving the jetski.
	/// </summary>
	public void SpeedStart_EarlyBurnout()
	{
		m_Character.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 2.0f);
		m_Jetski.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 2.0f);
		m_bSpeedStartBoostApplied = true;

		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			Main.GameplayScreen.PlayStartBoostText(3);
		}
	}

	/// <summary>
	/// Same as the early burnout outcome, with its own boost text index.
	/// </summary>
	public void SpeedStart_Late()
	{
		m_Character.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 2.0f);
		m_Jetski.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 2.0f);
		m_bSpeedStartBoostApplied = true;

		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			Main.GameplayScreen.PlayStartBoostText(4);
		}
	}
	#endregion

	#region Racing
	/// <summary>
	/// Per-frame work. Speed start, shadow placement, invincibility, whiteout and scale run even
	/// before the race; timers, powerup expiry and touch input only while racing. The whole method
	/// is skipped while timeScale is 0, freezing these timers during pause.
	/// </summary>
	private void Update()
	{
		// If the game is paused, bugger off
		if (Time.timeScale == 0.0f)
		{
			return;
		}

		// Process Speed Start
		StartBoostInput();

		// Process Shadow, Radial Attack & Floor Collider Positions
		ProcessAdditionalColliders();

		// Process Invinsibility
		ProcessInvinsibility();

		// Process Whiteout
		ProcessWhiteout();

		// Process Jetski Scale
		ProcessJetskiScale();

		// If we aren't racing etc, bugger off
		if (m_bRacing == false)
		{
			return;
		}

		// Get Delta
		float fDelta = Time.deltaTime;

		// Process Ignore Timers (Radial Attack)
		m_fIgnoreRadialAttackTimer = Mathf.Max(m_fIgnoreRadialAttackTimer - fDelta, 0.0f);
		// Both ignore timers bottom out at zero.
		m_fIgnoreJousterTimer = Mathf.Max(m_fIgnoreJousterTimer - fDelta, 0.0f);

		// Process Timed Powerups
		if (m_nActivePowerups > 0)
		{
			// If we have a Glider
			if (IsPowerupActive(Enums.ePowerups.GLIDER) == true)
			{
				// The glider countdown only runs after the climb reaches height. On expiry the
				// jetski descends toward height 4 and stays invincible until the glider closes.
				if (m_GliderStage == eGliderStages.ASCENT_AND_MOVE || m_GliderStage == eGliderStages.MOVE)
				{
					m_fGliderTimer -= fDelta;
					if (m_fGliderTimer <= 0.0f)
					{
						// Descend
						m_GliderStage = eGliderStages.DESCENT;
						m_TargetPosition.y = 4.0f;
						m_fGliderYVelocity = 0.0f;

						// Play Animation
						this.PlayAnimation(ANIM_GLIDER_EXIT);

						// Invincibility
						m_bPerpetualInvincibility = true;
					}
				}
			}

			// If we have a Magnet
			if (IsPowerupActive(Enums.ePowerups.MAGNET) == true)
			{
				m_fMagnetTimer -= fDelta;
				// The jetski is told the magnet is running out on every frame of its last 3
				// seconds, then the magnet switches off at zero.
				if (m_fMagnetTimer <= 3.0f)
				{
					m_Jetski.MagnetRunningOut();
					if (m_fMagnetTimer <= 0.0f)
					{
						this.SetPowerupActive(Enums.ePowerups.MAGNET, false);
					}
				}
			}

			// If we have Double Coins
			if (IsPowerupActive(Enums.ePowerups.DOUBLE_COINS) == true)
			{
				m_fDoubleCoinsTimer -= fDelta;
				if (m_fDoubleCoinsTimer <= 0.0f)
				{
					this.SetPowerupActive(Enums.ePowerups.DOUBLE_COINS, false);
				}
			}
		}

		// Play Touch Detection
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
		{
			// If the character isn't in a ramp or we aren't on a speed start boost
			if (IsOnRamp() == false && m_bOnWaterslide == false && m_bOnPinballBumper == false && m_bInShrinkGrowGate == false)
			{
				// Touch steering is suspended on ramps, waterslides, pinball bumpers and inside
				// shrink or grow gates, where the target X is set by the track object instead.
				TouchDetection();
			}
		}

		// Remove AI from attached player
		else if (m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			// An autoplaying human object hands control back as soon as a finger touches.
			if (Main.InputManager.HasActiveFinger() == true)
			{
				RemoveAiComponent();
			}
			else if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION) == false)
			{
				// While the racing introduction is incomplete, the pointer follows the autoplaying
				// jetski's lane position.
				Main.GameplayScreen.UpdatePointer(Mathf.InverseLerp(-m_fHalfPlaySpace, m_fHalfPlaySpace, m_PlayerPosition.x), true, true, false, true);
			}
		}

		// Process Collision Blocker Timers
		if (m_fBlockRampCollisionTimer > 0.0f)
		{
			// Collision block timers count down only while racing.
			m_fBlockRampCollisionTimer -= fDelta;
		}
		if (m_fBlockShrinkGrowCollisionTimer > 0.0f)
		{
			m_fBlockShrinkGrowCollisionTimer -= fDelta;
		}

		// Process racing introduction
		if (m_bFTUE_RacingIntroductionInputRequired == true && m_fTouchDownSeconds >= m_fFTUE_RacingIntroductionInputTime)
		{
			// The introduction is satisfied only by holding a touch for the required time; shorter
			// releases are handled in TouchDetection.
			m_bFTUE_RacingIntroductionInputRequired = false;
			Main.TrackManager.FTUEInputReceived();
		}
	}

	/// <summary>
	/// Runs after all Updates: engine pitch from forward velocity, ground detection, and missed
	/// slalom gates.
	/// </summary>
	void LateUpdate()
	{
		// Process Engine Noise
		if (m_JetskiSounds != null)
		{
			if (m_bRacing == true)
			{
				m_JetskiSounds.SetEngineSpeed(m_RigidbodyVelocity.z);
			}
			else
			{
				m_JetskiSounds.SetEngineSpeed(0f);
			}
		}

		// Determine Is In Air
		if (m_bRacing == true)
		{
			RecalculateInAir();
		}

		// If we've passed the next slalom gate, reset the slalom gate target
		if (m_NextSlalomGate != null)
		{
			// Passing the targeted gate's Z by the tweakable miss distance without triggering it
			// ends the slalom sequence.
			if (this.transform.position.z >= m_NextSlalomGate.transform.position.z + Main.TweakablesManager.m_fDistancePastSlamonGateForMiss)
			{
				this.FinishedSlalomGates();
			}
		}
	}

	/// <summary>
	/// Casts 2 units down from one unit above and ahead of the jetski against this racer's in-air
	/// mask. The state only flips when it disagrees with the ray: airborne with a hit means landed,
	/// grounded with no hit means took off. Called from LateUpdate and on ramp contact, so landing
	/// and take-off effects fire once per transition.
	/// </summary>
	private void RecalculateInAir()
	{
		// Previous state, used to detect the take-off edge.
		bool bIsInAirBuffer = m_bInAir;

		if (m_bInAir == Physics.Raycast(m_Transform.position + UP_FWD, DOWN, out m_RaycastHit, 2.0f, m_InAirLayerMask))
		{
			m_bInAir = !m_bInAir;

			if (m_bInAir == false)
			{
				// Stored as a one-bit mask so IsOnWater and IsOnRamp can compare it with
				// single-layer masks.
				m_HitLayer = 1 << m_RaycastHit.collider.gameObject.layer;

				m_Jetski.PlayLandEffect();

				// If we're in the process of waterslide
				if (m_bLandedAfterWaterslide == false)
				{
					m_bLandedAfterWaterslide = true;
				}

				// Collect any required powerups
				if ((m_nQueuedPowerups & 1) != 0)
				{
					// A submarine queued in the air starts on landing, and its start replaces the
					// land animation.
					m_nQueuedPowerups &= ~1;
					this.SetPowerupActive(Enums.ePowerups.SUBMARINE, true);
				}
				else
				{
					PlayLandAnimation();
				}
			}
		}

		// On take-off while rising, a trampoline ahead is chosen for the jump to be steered onto.
		if (bIsInAirBuffer == false && m_bInAir == true)
		{
			// If we are going upwards
			if (m_Rigidbody.velocity.y > 0.0f)
			{
				// Check for Trampolines
				FindNearestApproachingTrampoline();
			}
		}

		if (m_bInAir == false)
		{
			// Refreshed every grounded frame, so driving from water onto a ramp updates the
			// surface.
			m_HitLayer = 1 << m_RaycastHit.collider.gameObject.layer;
		}

		// Set wake visibility
		m_Jetski.PlayWakeEffect(IsOnWater() == true && IsPowerupActive(Enums.ePowerups.SUBMARINE) == false);

		// Set spray speed
		if (IsOnWater() == true)
		{
			// Spray strength is sideways velocity over the maximum sideways speed, so it is signed
			// within -1..1.
			m_Jetski.PlaySprayEffect(m_RigidbodyVelocity.x / m_JetskiMovement.m_fMaxHorizontalSpeed);
		}
		else
		{
			m_Jetski.PlaySprayEffect(0f);
		}

		// Play Jump Animation
		if (m_bInAir == true && bIsInAirBuffer == false)
		{
			// Jump animation plays on the take-off edge only.
			PlayJumpAnimation();
		}
	}

	/// <summary>
	/// Grounded on this racer's own floor layer.
	/// </summary>
	public bool IsOnWater()
	{
		return (m_bInAir == false && m_HitLayer == m_FloorLayerMask) ? true : false;
	}

	/// <summary>
	/// Riding a dive ramp counts as being on a ramp without any ground ray; otherwise the jetski
	/// must be grounded on the environment layer.
	/// </summary>
	public bool IsOnRamp()
	{
		if (m_DiveState == Enums.eJetskiDiveState.RAMP)
		{
			return true;
		}

		return (m_bInAir == false && m_HitLayer == m_EnvironmentLayerMask) ? true : false;
	}

	public bool IsInAir()
	{
		return m_bInAir;
	}

	/// <summary>
	/// Physics step. Nothing moves until racing and the speed start has been applied. Velocity is
	/// read from the body, horizontal, forward, vertical and dive logic each edit the copy, then it
	/// is written back unless a waterslide or pinball bumper holder positions the transform
	/// directly.
	/// </summary>
	void FixedUpdate()
	{
		if (m_bRacing == false || m_bSpeedStartBoostApplied == false)
		{
			return;
		}

		// Refresh Rigidbody Velocity Memory
		m_RigidbodyVelocity = m_Rigidbody.velocity;

		// Player Movement
		MovePlayerHorizontal();
		MovePlayerForwards();

		// Only do these if we aren't diving
		if (m_DiveState == Enums.eJetskiDiveState.INACTIVE)
		{
			// Vertical control is skipped while diving; glider and biplane each call it when
			// active.
			if (IsPowerupActive(Enums.ePowerups.GLIDER) == true)
			{
				MovePlayerVertically();
			}
			if (m_BiplaneStage != eGliderStages.NONE)
			{
				MovePlayerVertically();
			}
		}
		MovePlayerDive();

		// Right Player Stuff
		HandleOffscreenAI();
		SetCharacterRotation();

		// If we shouldn't base our location on the rigidbody
		if (m_bOnWaterslide == true)
		{
			// The body is kinematic while attached, so the transform copies the holder and
			// velocity is not written.
			m_Transform.position = m_WaterslidePlayerHolder.position;
			m_Transform.eulerAngles = m_WaterslidePlayerHolder.eulerAngles;
		}
		else if (m_bOnPinballBumper == true)
		{
			m_Transform.position = m_PinballBumperPlayerHolder.position;
			m_Transform.eulerAngles = m_PinballBumperPlayerHolder.eulerAngles;
		}

		// Otherwise base it on the velocity
		else
		{
			// Check for trampoline bounce (Only if we aren't ducking)
			if (m_DiveState == Enums.eJetskiDiveState.INACTIVE)
			{
				if (m_bTriggerTrampoline == true)
				{
					// Balloon bounces are scaled by 1.5 times its modifier.
					if (m_JetskiAbility == Enums.eJetskiAbilities.BALLOON)
					{
						m_RigidbodyVelocity.y = m_fTrampolineBounceHeight * (m_fBalloon_Modifier * 1.5f);
					}
					else
					{
						m_RigidbodyVelocity.y = m_fTrampolineBounceHeight;
					}

					// The bounce is consumed and the next trampoline ahead is searched for.
					m_bTriggerTrampoline = false;
					FindNearestApproachingTrampoline();
				}
				else if (m_fPinballJumpSpeed > 0.0f)
				{
					m_RigidbodyVelocity.y = m_fPinballJumpSpeed;
					m_fPinballJumpSpeed = 0.0f;
				}
			}

			// Process maximum jump speed
			m_RigidbodyVelocity.y = Mathf.Min(m_RigidbodyVelocity.y, Main.TweakablesManager.m_VerticalMaxSpeed);
			m_Rigidbody.velocity = m_RigidbodyVelocity;
		}

		// Process Balloon upward force
		if (m_fBalloon_Modifier != 0f && m_bInAir == true && m_DiveState == Enums.eJetskiDiveState.INACTIVE)
		{
			// Acceleration mode, so the Balloon lift ignores mass.
			m_Rigidbody.AddForce(m_Balloon_UpdateForce, ForceMode.Acceleration);
		}
	}

	/// <summary>
	/// Human steering. The input manager returns -1 when no finger is active. Holding maps the
	/// finger to a lane target; releasing stops steering near the current position and reads any
	/// swipe as a stunt. Stunt window and cache timers tick down here each frame.
	/// </summary>
	private void TouchDetection()
	{
		m_fThisFrameTouchPosition_X = Main.InputManager.GetActiveFingerPosition();

		if (m_fThisFrameTouchPosition_X != -1.0f)
		{
			float fDelta = Time.deltaTime;
			// 0..1 across the screen, using the width cached by GetScreenWidth.
			m_fThisFrameTouchNormalisedPosition_X = m_fThisFrameTouchPosition_X / m_nScreenWidth;

			if (m_bTouchDown == false)
			{
				m_bTouchDown = true;

				Main.GameplayScreen.UpdatePointer(Mathf.InverseLerp(-m_fHalfPlaySpace, m_fHalfPlaySpace, m_PlayerPosition.x));
			}

			// Screen centre maps to lane 0 and the range is stretched by 1.75 before clamping, so
			// the track edges are reached before the screen edges. Example: half play space 5 and
			// a touch at 0.8 give 0.6 × 5 × 1.75 = 5.25, clamped to 5.
			m_TargetPosition.x = Mathf.Lerp(-1.0f, 1.0f, m_fThisFrameTouchNormalisedPosition_X) * m_fHalfPlaySpace * 1.75f;
			m_TargetPosition.x = Mathf.Clamp(m_TargetPosition.x, -m_fHalfPlaySpace, m_fHalfPlaySpace);

			m_fTouchDownSeconds += fDelta;
		}
		else if (m_bTouchDown == true)
		{
			// During the racing introduction, a touch released before the required hold switches
			// the human object back to autoplay.
			if (m_bFTUE_RacingIntroductionInputRequired == true && m_fTouchDownSeconds < m_fFTUE_RacingIntroductionInputTime)
			{
				// Change to an AI
				AddAiComponent();

				Main.GameplayScreen.UpdatePointer(Mathf.InverseLerp(-m_fHalfPlaySpace, m_fHalfPlaySpace, m_PlayerPosition.x), true, true, false, true);
			}

			m_bTouchDown = false;
			m_fTouchDownSeconds = 0f;
			m_PlayerPosition = m_Transform.localPosition;

			float fTargetDirection = m_TargetPosition.x - m_PlayerPosition.x;
			// If the jetski was more than 1 unit from its target it keeps drifting 0.5 units that
			// way; otherwise it stops where it is.
			if (Mathf.Abs(fTargetDirection) > 1.0f)
			{
				m_TargetPosition.x = m_PlayerPosition.x + (0.5f * Mathf.Sign(fTargetDirection));
			}
			else
			{
				m_TargetPosition.x = m_PlayerPosition.x;
			}

			m_TargetPosition.x = Mathf.Clamp(m_TargetPosition.x, -m_fHalfPlaySpace, m_fHalfPlaySpace);

			// Test for input and stunt
			if (Main.InputManager.HasActiveFingerSwipe() == true)
			{
				Vector2 direction = Main.InputManager.GetActiveFingerSwipe();
				Enums.eStuntSwipeDirections swipeDirection = Enums.eStuntSwipeDirections.RIGHT;

				// If the vertical swiped distance was greater than the horizontal distance
				if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x))
				{
					// A swipe with more vertical than horizontal travel is UP or DOWN; otherwise
					// positive X maps to LEFT and negative X to RIGHT.
					swipeDirection = (direction.y > 0) ? Enums.eStuntSwipeDirections.UP : Enums.eStuntSwipeDirections.DOWN;
				}
				else
				{
					swipeDirection = (direction.x > 0) ? Enums.eStuntSwipeDirections.LEFT : Enums.eStuntSwipeDirections.RIGHT;
				}

				// Inside a stunt window the stunt runs now; otherwise it is cached for
				// m_fCacheStuntTime in case the stunt trigger arrives shortly after.
				if (m_fStuntAvailableTimer > 0f)
				{
					// Do a stunt
					Stunt(swipeDirection);
				}
				else
				{
					// Cache a Stunt and test for timer testing swipes
					CacheStuntSwipe(swipeDirection);
				}
			}
		}

		// Process the disabled timer for stunts
		if (m_fStuntAvailableTimer > 0f)
		{
			m_fStuntAvailableTimer -= Time.deltaTime;
		}

		// Process the stunt cache timer for unlucky stunters
		if (m_fCacheStuntTimer > 0f)
		{
			m_fCacheStuntTimer -= Time.deltaTime;
		}

		// With no finger down the pointer is hidden in the air and shown at the lane position on
		// the ground.
		if (m_bTouchDown == false)
		{
			if (m_bInAir == true)
			{
				Main.GameplayScreen.UpdatePointer(0f, false, false);
			}
			else
			{
				Main.GameplayScreen.UpdatePointer(Mathf.InverseLerp(-m_fHalfPlaySpace, m_fHalfPlaySpace, m_PlayerPosition.x), true, true, true, false);
			}
		}
	}

	/// <summary>
	/// Turns the lane offset into sideways velocity, then applies multipliers for the race start,
	/// an idle touch, ramps, air, the agile ability and wobble. Example: an offset of 2 on a width
	/// of 10 gives curve(0.8) times the maximum sideways speed, positive. Also tracks how long
	/// Slither has steered one way.
	/// </summary>
	private void MovePlayerHorizontal()
	{
		// Get Player Position
		m_PlayerPosition = m_Transform.localPosition;

		// Get Moving Forward Values
		float fPlayerToTarget = m_TargetPosition.x - m_PlayerPosition.x;

		// Determine Simple Velocity
		m_RigidbodyVelocity.x = m_JetskiMovement.m_SimpleVelocityCurve.Evaluate(1.0f - Mathf.Abs(fPlayerToTarget) / m_fPlaySpace) * m_JetskiMovement.m_fMaxHorizontalSpeed * Mathf.Sign(fPlayerToTarget);

		// Process Race Start Dampen
		if (m_bRaceStartDampen == true)
		{
			// Dampening is keyed to race time; once the curve reaches 1 the check stops for the
			// rest of the race.
			float fStartLineDampen = m_JetskiMovement.m_StartLineMovementDampening.Evaluate(Main.RaceManager.m_fRacingTime);
			m_RigidbodyVelocity.x *= fStartLineDampen;
			if (fStartLineDampen >= 1.0f)
			{
				m_bRaceStartDampen = false;
			}
		}

		// Process Not Touched & Ramp Dampening
		if ((m_AIPlayer == Enums.eAIPlayers.NOT_SET && m_bTouchDown == false) || IsOnRamp() == true)
		{
			// Sideways speed halves when the human has no finger down and on any ramp.
			m_RigidbodyVelocity.x *= 0.5f;
		}

		// Process Steering In Air Dampening
		if (m_bInAir == true && IsPowerupActive(Enums.ePowerups.GLIDER) == false && IsPowerupActive(Enums.ePowerups.SUBMARINE) == false && m_BiplaneStage == eGliderStages.NONE)
		{
			// In-air steering is reduced only for ordinary jumps, not glider, submarine or biplane
			// flight.
			m_RigidbodyVelocity.x *= m_JetskiMovement.m_SteeringInAirMultiplier;
			if (m_bLandedAfterWaterslide == false)
			{
				m_RigidbodyVelocity.x *= m_JetskiMovement.m_SteeringInAirAfterWaterslideMultiplier;
			}
		}

		// Agile Steering Multiplier
		if (m_Character.m_Ability == Enums.eCharacterAbilities.BLACK_BELT)
		{
			m_RigidbodyVelocity.x *= Main.TweakablesManager.m_fAgileSteeringSpeedMultiplier;
		}

		// Wobbling
		if (m_bWobbling == true)
		{
			m_fWobbleTimer += Time.deltaTime;
			// Control returns gradually: own steering is scaled from 0 up to 1 over the first part
			// of the wobble while the wobble curve pushes sideways. Example: duration 1 and affect
			// fraction 0.5 give a steering scale of 0.5 at 0.25 seconds.
			m_RigidbodyVelocity.x *= Mathf.InverseLerp(0f, m_JetskiMovement.m_fWobbleDuration * m_JetskiMovement.m_fWobbleAffectControlsNormalisedDuration, m_fWobbleTimer / m_JetskiMovement.m_fWobbleDuration);
			m_RigidbodyVelocity.x += m_JetskiMovement.m_WobbleCurve.Evaluate(m_fWobbleTimer / m_JetskiMovement.m_fWobbleDuration) * m_fWobbleVelocity;

			// Wobble over: velocity, timer and dizzy effect reset.
			if (m_fWobbleTimer >= m_JetskiMovement.m_fWobbleDuration)
			{
				m_fWobbleTimer = 0.0f;
				m_fWobbleVelocity = 0.0f;
				m_bWobbling = false;
				m_Jetski.PlayDizzyEffect(false);
			}
		}

		// Slither
		if (m_JetskiAbility == Enums.eJetskiAbilities.SLITHER)
		{
			// Unity's Mathf.Sign returns 1 for zero, so the extra zero tests catch starting or
			// stopping steering, which comparing signs alone would miss.
			if (Mathf.Sign(fPlayerToTarget) != Mathf.Sign(m_fLastDirection) || (m_fLastDirection == 0f && fPlayerToTarget != 0f) || (m_fLastDirection != 0f && fPlayerToTarget == 0f))
			{
				m_fLastDirection = fPlayerToTarget;
				m_fSlither_TimeInDirection = 0f;
			}
			else
			{
				m_fSlither_TimeInDirection += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Computes forward speed for this step: decays and sums boosts, sets acceleration from the
	/// speed curve and bonuses, runs ability timers and biplane flight, subtracts steering speed
	/// loss, clamps between minimum and maximum, then writes velocity Z. During a trampoline
	/// approach most of this is replaced by the fixed approach acceleration.
	/// </summary>
	private void MovePlayerForwards()
	{
		// Get Some Values
		float fDelta = Time.fixedDeltaTime;
		// Sideways speed as 0..1 of the maximum; below 0.01 the jetski counts as driving straight.
		float fRigidbodyVelocity_Normalised_X = Mathf.InverseLerp(0.0f, m_JetskiMovement.m_fMaxHorizontalSpeed, Mathf.Abs(m_RigidbodyVelocity.x));


		// Update Speed Boosts
		m_fCurrentTotalSpeedBoost = 0f;
		// Boosts freeze during a trampoline approach: they neither age nor add to speed.
		if (m_SpeedBoostTimers.Count > 0 && ShouldApproachTrampoline() == false)
		{
			// Each live boost adds its size times its curve at elapsed over duration; a boost of
			// 10 that is 0.5 seconds into 2 adds 10 × curve(0.25).
			Vector2 speedBoostTimer = new Vector2();
			int nCount = m_SpeedBoostTimers.Count;
			AnimationCurve speedBoostCurve = new AnimationCurve();

			// Walks backwards so RemoveAt does not shift entries still to be visited.
			for (int nBoost = nCount - 1; nBoost >= 0; nBoost--)
			{
				// Update Time
				speedBoostTimer = m_SpeedBoostTimers[nBoost];
				// Boost time pauses while attached to a waterslide or bumper.
				if (m_bOnWaterslide == false && m_bOnPinballBumper == false)
				{
					speedBoostTimer.x += fDelta;
				}

				// If it has expired
				if (speedBoostTimer.x >= speedBoostTimer.y)
				{
					m_SpeedBoostTimers.RemoveAt(nBoost);
					m_fSpeedBoosts.RemoveAt(nBoost);
					m_SpeedBoostCurveTypes.RemoveAt(nBoost);
				}

				// Otherwise
				else
				{
					// Increment
					m_SpeedBoostTimers[nBoost] = speedBoostTimer;

					// Determine Multiplier
					if (m_SpeedBoostCurveTypes[nBoost] == eSpeedBoostDecayCurves.STANDARD)
					{
						speedBoostCurve = m_SpeedBoostMultiplierCurve;
					}
					else if (m_SpeedBoostCurveTypes[nBoost] == eSpeedBoostDecayCurves.PINBALL_BUMPER)
					{
						speedBoostCurve = m_PinballBumperSpeedBoostMultiplierCurve;
					}

					// Calculate
					m_fCurrentTotalSpeedBoost += m_fSpeedBoosts[nBoost] * speedBoostCurve.Evaluate(m_SpeedBoostTimers[nBoost].x / m_SpeedBoostTimers[nBoost].y);
				}
			}
		}

		// Test Line position and apply rubberbanding
		if (m_fRubberbandingAccelerationIncrease > 0.0f)
		{
			// Rubberbanding only runs when an increase is configured: none in first place, half in
			// second, full otherwise. With an increase of 4, second place gets 2.
			int nCurrentPosition = Main.RaceManager.GetCurrentPosition(m_AIPlayer);

			// 1st
			if (nCurrentPosition == 1)
			{
				// No acceleration increase for 1st
				m_fAppliedRubberbandingAccelerationIncrease = 0f;
			}

			// 2nd
			else if (nCurrentPosition == 2)
			{
				// Apply half the acceleration increase
				m_fAppliedRubberbandingAccelerationIncrease = m_fRubberbandingAccelerationIncrease * 0.5f;
			}

			// 3rd
			else
			{
				// Apply the full increase
				m_fAppliedRubberbandingAccelerationIncrease = m_fRubberbandingAccelerationIncrease;
			}
		}

		// Update Target Acceleration
		if (ShouldApproachTrampoline() == false)
		{
			// Base acceleration plus the air-only Rainbow bonus, Predator and rubberbanding,
			// scaled by the acceleration curve at speed over maximum so it can fall off near top
			// speed.
			m_fAcceleration = m_JetskiMovement.m_AccelerationCurve.Evaluate(m_fSpeed / GetMaximumSpeed()) *  (m_JetskiMovement.m_fAcceleration + ((m_bInAir == true) ? m_fRainbowPower_Acceleration : 0f) + m_fPredator_AppliedAcceleration + m_fAppliedRubberbandingAccelerationIncrease);
		}

		// Set Rainbow Power Effect
		if (m_JetskiAbility == Enums.eJetskiAbilities.RAINBOW_POWER)
		{
			m_Jetski.PlayAbilityEffect(m_bInAir);
		}

		// Process Timers
		if (fRigidbodyVelocity_Normalised_X < 0.01f ||
			m_fSlither_TimeInDirection > m_fSlither_SameDirectionFadeoff_To)
		{
			// Dragster
			if (m_JetskiAbility == Enums.eJetskiAbilities.DRAGSTER)
			{
				// Driving straight, or Slither holding one direction past its fade-off, gives
				// Dragster extra acceleration; its effect shows whenever this branch runs.
				if (ShouldApproachTrampoline() == false)
				{
					m_fAcceleration += m_fDragster_Acceleration;
				}
				m_Jetski.PlayAbilityEffect(true);
			}

			// Slither
			else if (m_JetskiAbility == Enums.eJetskiAbilities.SLITHER)
			{
				if (ShouldApproachTrampoline() == false)
				{
					// Slither gets no acceleration here and bleeds speed on straights, so it has
					// to weave to keep pace.
					m_fAcceleration = 0f;
				}
				// Time.deltaTime inside a FixedUpdate call returns the fixed step.
				m_fSpeed -= m_fSlither_SpeedLossOnStraights * Time.deltaTime;
			}

			// Biplane
			else if (m_JetskiAbility == Enums.eJetskiAbilities.BIPLANE && m_BiplaneStage == eGliderStages.NONE && !IsPowerupActive(Enums.ePowerups.SUBMARINE) && !IsPowerupActive(Enums.ePowerups.GLIDER) && !m_bOnWaterslide && !m_bOnPinballBumper)
			{
				// Initial Biplane Powerup
				if (m_fBiplane_Timer == 0f)
				{
					// The wings' timer effect starts on the first straight step.
					m_Jetski.m_BiplaneWings.TriggerTimerActivate();
				}

				// Out Activation Timer
				m_fBiplane_Timer += fDelta;

				// Activate it
				if (m_fBiplane_Timer > m_fBiplane_TimeToActivate)
				{
					// But not if were on the end
					if (m_PlayerPosition.z < (Main.RaceManager.m_nTrackLength - 100) || Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SURVIVAL_RACE)
					{
						// Start Ascent
						m_BiplaneStage = eGliderStages.ASCENT;
						// Launches only more than 100 units before the track end, or anywhere in
						// survival races. The climb starts at least at 2 upward with gravity off,
						// and the timer becomes the flight duration.
						m_fBiplaneYVelocity = Mathf.Max(m_Rigidbody.velocity.y, 2.0f);
						m_Rigidbody.useGravity = false;
						m_TargetPosition.y = BIPLANE_HEIGHT;
						m_fBiplane_Timer = m_fBiplane_Duration;

						// Animate
						PlayAnimation(ANIM_GLIDER_ENTER);

						// Effect
						m_Jetski.m_BiplaneWings.TriggerActivate();

						// Sound
						if (m_JetskiSounds != null)
						{
							m_JetskiSounds.StartGlider();
							m_JetskiSounds.StopEngine();
						}
					}
				}
			}
		}

		// If we are steering (And we don't have a Biplane)
		else if (m_JetskiAbility == Enums.eJetskiAbilities.BIPLANE && m_BiplaneStage == eGliderStages.NONE)
		{
			// Steering before launch resets the build-up and stops the wings' timer effect.
			if (m_fBiplane_Timer != 0f)
			{
				m_Jetski.m_BiplaneWings.TriggerTimerDeactivate();
			}
			m_fBiplane_Timer = 0f;
		}
		else if (m_JetskiAbility == Enums.eJetskiAbilities.DRAGSTER)
		{
			m_Jetski.PlayAbilityEffect(false);
		}

		// Biplane Flight
		if (m_JetskiAbility == Enums.eJetskiAbilities.BIPLANE && m_BiplaneStage != eGliderStages.NONE)
		{
			if (m_BiplaneStage == eGliderStages.ASCENT_AND_MOVE || m_BiplaneStage == eGliderStages.MOVE)
			{
				// Flight counts down after the climb; it ends at zero or within 100 units of the
				// track end, descending toward height 3 with invincibility held until
				// CloseBiplane.
				m_fBiplane_Timer -= fDelta;
				if (m_fBiplane_Timer <= 0f || m_PlayerPosition.z > Main.RaceManager.m_nTrackLength - 100)
				{
					// Start Descent
					m_fBiplane_Timer = 0f;
					m_BiplaneStage = eGliderStages.DESCENT;
					m_TargetPosition.y = 3.0f;
					m_fBiplaneYVelocity = 0f;
					m_Jetski.m_BiplaneWings.TriggerDeactivate();
					m_bPerpetualInvincibility = true;
				}
			}
		}

		// Apply New Speed
		if (ShouldApproachTrampoline() == true)
		{
			// During an approach, speed follows the precomputed acceleration with no maximum
			// clamp.
			m_fSpeed += m_fTrampolineAcceleration * fDelta;
		}
		else if (m_bOnWaterslide == false && m_bOnPinballBumper == false)
		{
			// Turning cuts acceleration: it is blended toward the steering curve's value by how
			// hard the jetski is turning, times the Frictionless multiplier, so straight driving
			// keeps the full value.
			float fCurrentNormalisedSpeed = Mathf.Clamp01(m_fSpeed / GetMaximumSpeed());
			m_fAcceleration *= Mathf.Lerp(1.0f, m_JetskiMovement.m_SteeringMinNormalisedAccCurve.Evaluate(fCurrentNormalisedSpeed), fRigidbodyVelocity_Normalised_X * m_fFrictionless_Multiplier);
			m_fSpeed += m_fAcceleration * fDelta;
		}

		// Apply Speed Loss When Moving Forwards (Minus Set Values)
		if (ShouldApproachTrampoline() == false && m_bOnWaterslide == false && m_bOnPinballBumper == false && !IsPowerupActive(Enums.ePowerups.GLIDER) && !IsPowerupActive(Enums.ePowerups.SUBMARINE) && m_BiplaneStage == eGliderStages.NONE)
		{
			// Steering loss grows with lane offset and speed. The Slither factor fades from its
			// multiplier to 0 between the fade-off times, so long turns one way stop costing
			// speed.
			m_fSpeed -= m_JetskiMovement.m_SteeringMaxSpeedLossCurve.Evaluate(Mathf.Abs(m_TargetPosition.x - m_PlayerPosition.x) / m_fPlaySpace) * m_JetskiMovement.m_SteeringSpeedLossZSpeedMultiplier.Evaluate(m_fSpeed / GetMaximumSpeed()) * m_JetskiMovement.m_fMaxSteeringSpeedLoss * m_fFrictionless_Multiplier * Mathf.Lerp(m_fSlither_SteeringSpeedLossMultiplier, 0f, Mathf.InverseLerp(m_fSlither_SameDirectionFadeoff_From, m_fSlither_SameDirectionFadeoff_To, m_fSlither_TimeInDirection)) * fDelta;
		}

		// Clamp Speed
		if (ShouldApproachTrampoline() == false && m_fSpeed > GetMaximumSpeed())
		{
			m_fSpeed = GetMaximumSpeed();
		}
		// The minimum applies even during a trampoline approach; the maximum does not.
		if (m_fSpeed < m_JetskiMovement.m_fMinimumSpeed)
		{
			m_fSpeed = m_JetskiMovement.m_fMinimumSpeed;
		}

		// Apply Speed Boost Effect
		bool bIsBoosted = m_fCurrentTotalSpeedBoost > 0f;
		m_Jetski.PlaySpeedboostEffect(bIsBoosted);

		// Booster Rockets Effect
		if (m_JetskiAbility == Enums.eJetskiAbilities.BOOSTER_ROCKETS)
		{
			m_Jetski.PlayAbilityEffect(bIsBoosted);
		}

		// Process Jouster
		else if (m_JetskiAbility == Enums.eJetskiAbilities.JOUSTER)
		{
			// The Jouster effect shows at or above the jousting speed, the same threshold used for
			// hits.
			bool bOnJouster = (m_fSpeed >= Main.TweakablesManager.m_fJoustingSpeed);
			m_Jetski.PlayAbilityEffect(bOnJouster);
		}

		// Apply Interface Effects (Human Only)
		if ((m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3))
		{
			// Speed Start Boost Effect
			Main.GameplayScreen.ToggleSpeedBoostEffect(bIsBoosted);

			// Process Sounds
			if (m_JetskiSounds != null)
			{
				m_JetskiSounds.SetHorizontalSpeed(m_RigidbodyVelocity.x);
			}
		}

		// Detect Normal Speed Demon
		if (ShouldApproachTrampoline() == false)
		{
			// Each full second above the threshold awards one SPEED_DEMONS objective; dropping
			// below discards the partial second.
			if ((m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3) && m_ActiveRaceObjective == Enums.eRaceObjective.SPEED_DEMONS && m_fSpeed + m_fCurrentTotalSpeedBoost > m_SpeedDemonObjectiveThreshold)
			{
				m_fSpeedDemonTimer += fDelta;
				if (m_fSpeedDemonTimer >= 1.0f)
				{
					m_fSpeedDemonTimer -= 1.0f;
					ProcessObjectives(Enums.eRaceObjective.SPEED_DEMONS);
				}
			}
			else if (m_fSpeedDemonTimer > 0f)
			{
				m_fSpeedDemonTimer = 0f;
			}
		}

		// Process Submarine
		if (IsPowerupActive(Enums.ePowerups.SUBMARINE) == true)
		{
			MovePlayerForwardsSubmarine();
		}

		// Trampoline
		else if (ShouldApproachTrampoline() == true)
		{
			// During an approach the boost is excluded and no maximum applies.
			m_RigidbodyVelocity.z = m_fSpeed;
		}

		// Otherwise Standard
		else
		{
			// Base plus boosts, capped at the maximum, so boosts never push forward velocity past
			// top speed.
			m_RigidbodyVelocity.z = Mathf.Min(m_fSpeed + m_fCurrentTotalSpeedBoost, GetMaximumSpeed());
		}

		// Process new competitive racing rubberbanding.
		if (m_bFTUE_CompetitiveRace == true && Main.RaceManager.m_PlayerController.IsRacing() == true)
		{
			if (m_AIPlayer == Enums.eAIPlayers.AI_1)
			{
				// AI_1 and AI_2 are scaled by their own race percentage during the competitive
				// racing tutorial races.
				m_RigidbodyVelocity.z *= m_AI_CompetitiveRacingSpeedRubberband.Evaluate(Main.RaceManager.m_fAI1_RacePercentage);
			}
			else if (m_AIPlayer == Enums.eAIPlayers.AI_2)
			{
				m_RigidbodyVelocity.z *= m_AI_CompetitiveRacingSpeedRubberband.Evaluate(Main.RaceManager.m_fAI2_RacePercentage);
			}
		}
	}

	/// <summary>
	/// Replaces forward velocity while the submarine is active, moving through its stages on
	/// fixed-step timers.
	/// </summary>
	private void MovePlayerForwardsSubmarine()
	{
		// Decease timer
		m_fSubmarineStageTimer -= Time.fixedDeltaTime;
		if (m_fSubmarineStageTimer <= 0f)
		{
			m_fSubmarineStageTimer = 0f;
		}

		// Process submarine movement
		switch (m_SubmarineStage)
		{
			// Velocity goes from current speed down to 2 as the stage timer runs out.
			case eSubmarineStages.IDECELERATE:
			{
				// Player into submarine
				m_RigidbodyVelocity.z = Mathf.Lerp(2.0f, m_fSpeed, m_fSubmarineStageTimer / m_fSubmarineIDecelerateTime);

				// Check for timer completion
				if (m_fSubmarineStageTimer == 0f)
				{
					m_SubmarineStage = eSubmarineStages.WAIT;
					m_fSubmarineStageTimer = m_fSubmarineWaitTime;
				}
				break;
			}
			case eSubmarineStages.WAIT:
			{
				// Check for timer completion
				if (m_fSubmarineStageTimer == 0f)
				{
					m_SubmarineStage = eSubmarineStages.MOVE;
					m_fSubmarineStageTimer = m_fSubmarineMoveTime + m_fSubmarineMoveTimeIncrease;
				}
				break;
			}
			// Velocity ramps from 2 to submarine speed over the first 0.5 seconds of travel,
			// because the elapsed time is doubled.
			case eSubmarineStages.MOVE:
			{
				// Increase speed
				m_RigidbodyVelocity.z = Mathf.Lerp(2.0f, m_fSubmarineSpeed, ((m_fSubmarineMoveTime + m_fSubmarineMoveTimeIncrease) - m_fSubmarineTotalTimer) * 2f);

				// Decrease timer
				m_fSubmarineTotalTimer -= Time.fixedDeltaTime;
				if (m_fSubmarineTotalTimer <= 0f)
				{
					m_fSubmarineTotalTimer = 0f;
				}

				// Check for timer completion
				if (m_fSubmarineTotalTimer == 0f)
				{
					// Travel done: the submarine closes and the ease back begins.
					m_SubmarineStage = eSubmarineStages.FDECELERATE;
					m_fSubmarineStageTimer = m_fSubmarineFDecelerateTime;

					// Play Animation
					PlayAnimation(ANIM_SUBMARINE_EXIT);

					// Close submarine
					m_Jetski.CloseSubmarine();
				}
				break;
			}
			// From submarine speed back to m_fSpeed; the powerup ends when the timer reaches 0.
			case eSubmarineStages.FDECELERATE:
			{
				// Player to normal speed
				m_RigidbodyVelocity.z = Mathf.Lerp(m_fSpeed, m_fSubmarineSpeed, m_fSubmarineStageTimer / m_fSubmarineFDecelerateTime);

				// Check for timer completion
				if (m_fSubmarineStageTimer == 0f)
				{
					this.SetPowerupActive(Enums.ePowerups.SUBMARINE, false);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Drives vertical velocity for the glider and biplane toward m_TargetPosition.y. Climb speed
	/// accumulates the maximum sideways speed per second, shaped by the ascent curve over progress
	/// from 0.5 to the target; descent mirrors it from the flight height.
	/// </summary>
	private void MovePlayerVertically()
	{
		// Get Player Position
		m_PlayerPosition = m_Transform.localPosition;

		// Get Moving Vertically Values
		float fPlayerToTarget = m_TargetPosition.y - m_PlayerPosition.y;

		// Don't Bother Moving
		if (fPlayerToTarget == 0f)
		{
			return;
		}

		// Dependant on the glider state
		if (m_GliderStage == eGliderStages.ASCENT || m_GliderStage == eGliderStages.ASCENT_AND_MOVE)
		{
			m_fGliderYVelocity += m_JetskiMovement.m_fMaxHorizontalSpeed * Time.deltaTime;
			m_RigidbodyVelocity.y = m_GliderAscentCurve.Evaluate(Mathf.InverseLerp(0.5f, m_TargetPosition.y, m_PlayerPosition.y)) * m_fGliderYVelocity;

			// Apply speed half way through
			if (m_GliderStage == eGliderStages.ASCENT && m_PlayerPosition.y >= m_TargetPosition.y - 0.5f)
			{
				// Within 0.5 of the target height the glider starts its boost, lasting its
				// remaining flight time.
				m_GliderStage = eGliderStages.ASCENT_AND_MOVE;
				AddSpeedBoost(m_fGliderSpeedBoost, m_fGliderTimer);
			}
		}
		else if (m_GliderStage == eGliderStages.DESCENT)
		{
			m_fGliderYVelocity -= m_JetskiMovement.m_fMaxHorizontalSpeed * Time.deltaTime;
			m_RigidbodyVelocity.y = m_GliderAscentCurve.Evaluate(Mathf.InverseLerp(GLIDER_HEIGHT, m_TargetPosition.y, m_PlayerPosition.y)) * m_fGliderYVelocity;

			if (m_PlayerPosition.y <= m_TargetPosition.y + 0.5f)
			{
				// Within 0.5 of the descent target the glider closes and the height target returns
				// to 0.5.
				m_TargetPosition.y = 0.5f;
				m_RigidbodyVelocity.y = 0.0f;
				this.SetPowerupActive(Enums.ePowerups.GLIDER, false);
			}
		}

		// Biplane Equivalent
		if (m_BiplaneStage == eGliderStages.ASCENT || m_BiplaneStage == eGliderStages.ASCENT_AND_MOVE)
		{
			m_fBiplaneYVelocity += m_JetskiMovement.m_fMaxHorizontalSpeed * Time.deltaTime;
			m_RigidbodyVelocity.y = m_GliderAscentCurve.Evaluate(Mathf.InverseLerp(0.5f, m_TargetPosition.y, m_PlayerPosition.y)) * m_fBiplaneYVelocity;

			// Apply speed half way through
			if (m_BiplaneStage == eGliderStages.ASCENT && m_PlayerPosition.y >= m_TargetPosition.y - 0.5f)
			{
				// The biplane boost lasts the biplane duration.
				m_BiplaneStage = eGliderStages.ASCENT_AND_MOVE;
				AddSpeedBoost(m_fBiplane_Boost, m_fBiplane_Duration);
			}
		}
		else if (m_BiplaneStage == eGliderStages.DESCENT)
		{
			m_fBiplaneYVelocity -= m_JetskiMovement.m_fMaxHorizontalSpeed * Time.deltaTime;
			m_RigidbodyVelocity.y = m_GliderAscentCurve.Evaluate(Mathf.InverseLerp(BIPLANE_HEIGHT, m_TargetPosition.y, m_PlayerPosition.y)) * m_fBiplaneYVelocity;

			// Dismiss its dismissal
			if (m_PlayerPosition.y <= m_TargetPosition.y + 0.5f)
			{
				// Landing out of the descent ends the flight.
				this.CloseBiplane();
			}
		}
	}

	/// <summary>
	/// Dive sequence started by a dive ramp trigger: RAMP follows the ramp height curve, DIVING
	/// lasts one step, SURFACING rises until the complete height.
	/// </summary>
	private void MovePlayerDive()
	{
		switch (m_DiveState)
		{
			case Enums.eJetskiDiveState.RAMP:
			{
				// The vertical velocity set below reaches the target height in one step: target
				// 1.2, current 1.0 and a fixed step of 0.02 give 10 upward.
				float percentageThroughRamp = this.GetPercentageThroughDiveRamp();
				// Ramp base is the collider's centre Y minus half its height; the curve adds
				// height by progress.
				float diveHeight = m_DiveCollider.transform.position.y - (m_DiveCollider.bounds.size.y / 2f) + m_DiveRampHeight.Evaluate(percentageThroughRamp);

				// Check for off the ramp
				if (percentageThroughRamp >= 1f)
				{
					// Dive Down
					m_DiveState = Enums.eJetskiDiveState.DIVING;
					diveHeight = Main.TweakablesManager.m_DiveDownDistance;
					// Leaving the ramp targets the tweakable dive depth and restores the default
					// scale.
					SetJetskiScale(m_DefaultJetskiScale, this.GetShrinkGrowTime());
				}

				// Move Velocity To Match Ramp
				m_RigidbodyVelocity.y = (diveHeight - this.transform.position.y) / Time.fixedDeltaTime;
				break;
			}

			case Enums.eJetskiDiveState.DIVING:
			{
				// Stop on the way down
				m_DiveState = Enums.eJetskiDiveState.SURFACING;
				m_RigidbodyVelocity.y = 0f;
				break;
			}

			// Gravity is off, so subtracting the negative gravity accelerates upward at gravity's
			// magnitude.
			case Enums.eJetskiDiveState.SURFACING:
			{
				// Move the player upwards
				m_RigidbodyVelocity.y -= Physics.gravity.y * Time.fixedDeltaTime;

				// Check for surfacing
				if (this.transform.position.y >= Main.TweakablesManager.m_DiveCompleteHeight)
				{
					// Surfaced: collider layer, gravity and the vertical speed cap return.
					m_DiveState = Enums.eJetskiDiveState.INACTIVE;
					m_CapsuleCollider.gameObject.layer = m_nLayer;
					m_Rigidbody.useGravity = true;
					m_RigidbodyVelocity.y = Mathf.Min(m_RigidbodyVelocity.y, Main.TweakablesManager.m_VerticalMaxSpeed);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Ends biplane flight: grounded height target, gravity back on, and a timed invincibility of
	/// the glider's length replaces the perpetual one.
	/// </summary>
	private void CloseBiplane()
	{
		// Finish
		m_TargetPosition.y = 0.5f;
		m_RigidbodyVelocity.y = 0f;
		m_BiplaneStage = eGliderStages.NONE;
		m_Rigidbody.useGravity = true;

		// Invincibility
		m_bPerpetualInvincibility = false;
		m_fInvincibilityTimer = m_fGliderInvinsibilityTime;

		// Update Sounds
		if (m_JetskiSounds != null)
		{
			m_JetskiSounds.StopGlider();
			m_JetskiSounds.StartEngine();
		}
	}

	/// <summary>
	/// Limits how far AI_1 and AI_2 lead the human while the human races. Lead is a fraction of the
	/// AI manager's maximum, fed through m_AILimitLeadCurve and multiplied into forward velocity; a
	/// maximum of 50 and a lead of 25 gives curve(0.5).
	/// </summary>
	private void HandleOffscreenAI()
	{
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3 || Main.RaceManager.m_PlayerController.IsRacing() == false)
		{
			return;
		}

		// Limit the Lead
		float fDistanceFromHuman = Mathf.InverseLerp (0.0f, Main.AIManager.m_fMaxDistanceAheadOfHuman, m_Transform.localPosition.z - Main.RaceManager.m_PlayerController.m_Transform.localPosition.z);
		m_fAILimitLeadEvaluation = m_AILimitLeadCurve.Evaluate(fDistanceFromHuman);
		m_RigidbodyVelocity.z *= m_fAILimitLeadEvaluation;
	}

	/// <summary>
	/// Public entry: duration is the default plus any Booster Rockets increase.
	/// </summary>
	public void AddSpeedBoost(float boost, eSpeedBoostDecayCurves curveType = eSpeedBoostDecayCurves.STANDARD)
	{
		// Booster Rockets
		this.AddSpeedBoost(boost, m_fDefaultSpeedBoostDuration + m_fBoosterRockets_DurationIncrease, curveType);
	}

	/// <summary>
	/// Zero boosts are ignored; otherwise each of the three parallel lists gains one entry at the
	/// same index.
	/// </summary>
	private void AddSpeedBoost(float boost, float time, eSpeedBoostDecayCurves curveType = eSpeedBoostDecayCurves.STANDARD)
	{
		if (boost == 0f)
		{
			return;
		}

		m_fSpeedBoosts.Add(boost);
		m_SpeedBoostTimers.Add(new Vector2(0f, time));
		m_SpeedBoostCurveTypes.Add(curveType);

		// Play Sound Effect
		if (m_JetskiSounds != null)
		{
			m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.RACE_BOOST);
		}
	}

	/// <summary>
	/// Visual tilt of the mesh holder, lerped 25 percent per step toward targets from sideways
	/// velocity (human), target offset (AI), vertical velocity and wobble. Also advances corkscrew
	/// rolls. Skipped in the submarine.
	/// </summary>
	private void SetCharacterRotation()
	{
		// Don't Wobble When Submarine
		if (IsPowerupActive(Enums.ePowerups.SUBMARINE) == true)
		{
			return;
		}

		// Animation
		float fAnimationSteering = 0f;

		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
		{
			fAnimationSteering = Mathf.InverseLerp(0.0f, m_JetskiMovement.m_fMaxHorizontalSpeed, Mathf.Abs(m_RigidbodyVelocity.x)) * Mathf.Sign(m_RigidbodyVelocity.x);
		}
		else
		{
			// AI slightly different
			float fTargetDirection = m_TargetPosition.x - m_Transform.localPosition.x;
			// AI lean comes from distance to its target, reaching full lean at the AI manager's
			// maximum tilt distance.
			fAnimationSteering = Mathf.InverseLerp(0f, Main.AIManager.m_fMaxTiltDistance, Mathf.Abs(fTargetDirection)) * Mathf.Sign(fTargetDirection);
		}
		
		// Horizontal Angle
		if (this.IsCorkscrewing())
		{
			m_CharacterEulerAngles.z = m_MeshHolder.localEulerAngles.z;
		}
		else if (m_fDodgem_SpeedBoost == 0f)
		{
			// Steering lean is skipped entirely with Dodgem; a corkscrew instead keeps the mesh's
			// current roll.
			m_CharacterTargetEulerAngles.z = m_MaxCharacterTilt.z * fAnimationSteering;
			m_CharacterEulerAngles.z = Mathf.LerpAngle(m_CharacterEulerAngles.z, m_CharacterTargetEulerAngles.z * -1.1f, 0.25f);
		}

		// Vertical
		m_CharacterTargetEulerAngles.x = m_MaxCharacterTilt.x * Mathf.InverseLerp(0.0f, m_JetskiMovement.m_fMaxHorizontalSpeed, Mathf.Abs(m_RigidbodyVelocity.y)) * Mathf.Sign(m_RigidbodyVelocity.y);
		// Pitch is exaggerated while the glider stage is not NONE.
		m_CharacterEulerAngles.x = Mathf.LerpAngle(m_CharacterEulerAngles.x, m_CharacterTargetEulerAngles.x * ((m_GliderStage == eGliderStages.NONE) ? -1.5f : -2.25f), 0.25f);

		// Wobbling
		if (m_bWobbling == true)
		{
			m_CharacterTargetEulerAngles.y = m_MaxCharacterTilt.y * m_JetskiMovement.m_WobbleCurve.Evaluate(m_fWobbleTimer / m_JetskiMovement.m_fWobbleDuration) * -Mathf.Sign(m_RigidbodyVelocity.x);
			m_CharacterEulerAngles.y = Mathf.LerpAngle(m_CharacterEulerAngles.y, m_CharacterTargetEulerAngles.y * -1.25f, 0.25f);
		}

		m_MeshHolder.localEulerAngles = m_CharacterEulerAngles;

		// Process corkscrew spin
		if (this.IsCorkscrewing() == true)
		{
			m_MeshHolder.Rotate(0.0f, 0.0f, m_fCorkscrewAngleSpeed * Time.fixedDeltaTime);

			// End spin
			m_fCorkscrewTimer -= Time.fixedDeltaTime;
			if (m_fCorkscrewTimer <= 0f)
			{
				if (m_CorkscrewState == Enums.eJetskiCorkscrewState.RAMP)
				{
					// Leaving ramp, not landing on water, transition to Air
					m_CorkscrewState = Enums.eJetskiCorkscrewState.AIR;
					// Leaving the ramp, the roll continues in the air until just before landing.
					m_fCorkscrewTimer = this.GetTimeUntilLanding(m_CapsuleCollider.radius) - Main.TweakablesManager.m_CorkscrewLandReductionTime;

					// Update speed to enforce set angles as best we can
					if (m_bCorkscrewLeft)
					{
						// Left rolls continue to a full 360; right rolls return to 0. Example: at
						// 90 degrees with 1.5 seconds to land, the left speed is 270 / 1.5 = 180
						// degrees per second.
						m_fCorkscrewAngleSpeed = (360f - Mathf.Abs(m_MeshHolder.transform.localEulerAngles.z)) / m_fCorkscrewTimer;
					}
					else
					{
						m_fCorkscrewAngleSpeed = -Mathf.Abs(m_MeshHolder.transform.localEulerAngles.z) / m_fCorkscrewTimer;
					}
				}
				else
				{
					// Landing on the water, transition to inactive
					m_CorkscrewState = Enums.eJetskiCorkscrewState.INACTIVE;

					// Reset angles
					m_CharacterEulerAngles.z = 0f;
					// Landed: the roll is cleared.
					m_MeshHolder.localEulerAngles = m_CharacterEulerAngles;
				}
			}
		}

		// Animation
		m_Character.m_Animator.SetFloat(ANIM_STEER, fAnimationSteering);
	}

	/// <summary>
	/// Turns one powerup on or off and keeps the active bitmask in step. Cases that return early
	/// leave the bitmask unchanged; reaching the end sets or clears the bit and plays the pickup
	/// sound on activation. Glider and submarine ignore redundant calls; magnet and double coins
	/// refresh their timers on a repeat activation.
	/// </summary>
	public void SetPowerupActive(Enums.ePowerups powerup, bool setActive, bool cheat = false)
	{
		// Clear queued powerups
		if (setActive == false)
		{
			// Any deactivation also drops a queued airborne submarine.
			m_nQueuedPowerups = 0;
		}

		// Set it up
		switch (powerup)
		{
			// Glider
			case Enums.ePowerups.GLIDER:
			{
				// If we don't need to change the state, leave it
				if (IsPowerupActive(powerup) == setActive)
				{
					return;
				}

				if (setActive == true)
				{
					// The glider takes over from an active biplane.
					if (m_BiplaneStage != eGliderStages.NONE)
					{
						CloseBiplane();
					}

					// Set Active
					m_GliderStage = eGliderStages.ASCENT;
					// Climb starts at the current rising speed or 2, whichever is greater.
					m_fGliderYVelocity = Mathf.Max(m_Rigidbody.velocity.y, 2.0f);
					m_Rigidbody.useGravity = false;
					m_TargetPosition.y = GLIDER_HEIGHT;
					// Petals lengthens glider flight.
					m_fGliderTimer = m_fGliderTime + m_fPetals_DurationIncrease;
					m_Jetski.OpenGlider();

					// Animate
					PlayAnimation(ANIM_GLIDER_ENTER);

					// Register Active
					if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
					{
						Main.GameplayScreen.ActivatePowerupIcon(Enums.ePowerups.GLIDER);
					}

					// Update Sounds
					if (m_JetskiSounds != null)
					{
						m_JetskiSounds.StartGlider();
						m_JetskiSounds.StopEngine();
					}

					// Petals Effect
					if (m_JetskiAbility == Enums.eJetskiAbilities.PETALS)
					{
						m_Jetski.PlayAbilityEffect(true);
					}
				}
				else
				{
					// Set Inactive
					m_GliderStage = eGliderStages.NONE;
					m_Rigidbody.useGravity = true;
					m_Jetski.CloseGlider();

					// Register Inactive
					if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
					{
						Main.GameplayScreen.DeactivatePowerupIcon(Enums.ePowerups.GLIDER);
					}

					// Invincibility
					m_bPerpetualInvincibility = false;
					// Ending the glider grants a short timed invincibility.
					m_fInvincibilityTimer = m_fGliderInvinsibilityTime;

					// In Case Popcorned
					m_Jetski.ForceCloseGlider();

					// Update Sounds
					if (m_JetskiSounds != null)
					{
						m_JetskiSounds.StopGlider();
						m_JetskiSounds.StartEngine();
					}

					// Petals Effect
					if (m_JetskiAbility == Enums.eJetskiAbilities.PETALS)
					{
						m_Jetski.PlayAbilityEffect(false);
					}
				}
				break;
			}
			// Submarine
			case Enums.ePowerups.SUBMARINE:
			{
				// If we don't need to change the state, leave it
				if (IsPowerupActive(powerup) == setActive)
				{
					return;
				}

				// If we have the Glider powerup, don't do much
				if (IsPowerupActive(Enums.ePowerups.GLIDER) == true)
				{
					// A submarine collected while gliding is discarded.
					return;
				}

				if (m_BiplaneStage != eGliderStages.NONE)
				{
					CloseBiplane();
				}

				// If we want to activate it but we're not on the water
				if (setActive == true && IsOnWater() == false)
				{
					// Queue the Submarine
					m_nQueuedPowerups |= 1;
					// Off the water the submarine is queued in bit 1 and started by
					// RecalculateInAir on landing.
					return;
				}

				if (setActive == true)
				{
					// Set Active
					m_SubmarineStage = eSubmarineStages.IDECELERATE;
					// The submarine starts by slowing to a stop, with vertical motion cancelled.
					m_fSubmarineTotalTimer = m_fSubmarineMoveTime + m_fSubmarineMoveTimeIncrease;
					m_fSubmarineStageTimer = m_fSubmarineIDecelerateTime;
					// Collider layer swap, restored on deactivation.
					m_CapsuleCollider.gameObject.layer = m_nSubmarineLayer;
					m_Rigidbody.useGravity = false;
					m_RigidbodyVelocity.y = 0;
					m_Rigidbody.velocity = m_RigidbodyVelocity;
					m_Jetski.OpenSubmarine();

					// Animate
					PlayAnimation(ANIM_SUBMARINE_ENTER);
					m_CharacterEulerAngles = ZERO;
					m_MeshHolder.localEulerAngles = m_CharacterEulerAngles;

					// Register Active
					if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
					{
						Main.GameplayScreen.ActivatePowerupIcon(Enums.ePowerups.SUBMARINE);
					}

					// Update Sounds
					if (m_JetskiSounds != null)
					{
						m_JetskiSounds.StartSubmarine();
						m_JetskiSounds.StopEngine();
					}
				}
				else
				{
					// Set Inactive
					m_SubmarineStage = eSubmarineStages.NONE;
					m_CapsuleCollider.gameObject.layer = m_nLayer;
					m_Rigidbody.useGravity = true;

					// Register Inactive
					if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
					{
						Main.GameplayScreen.DeactivatePowerupIcon(Enums.ePowerups.SUBMARINE);
					}

					// Invincibility
					m_fInvincibilityTimer = m_fSubmarineInvinsibilityTime;

					// In Case Popcorned
					m_Jetski.ForceCloseSubmarine();

					// Update Sounds
					if (m_JetskiSounds != null)
					{
						m_JetskiSounds.StopSubmarine();
						m_JetskiSounds.StartEngine();
					}
				}
				break;
			}
			// Magnet
			case Enums.ePowerups.MAGNET:
			{
				// Don't process powerups for AI unless they collect coins
				if ((m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3) || Main.TweakablesManager.m_AICollectsCoins == true)
				{
					// If we don't need to change the state, leave it
					if (IsPowerupActive(powerup) == setActive)
					{
						// A repeat magnet restarts its full time.
						if (setActive == true)
						{
							// Extend the time
							m_fMagnetTimer = m_fMagnetTime + m_fMagnetTimeIncrease;
						}
					}
					else
					{
						if (setActive == true)
						{
							// Set
							m_fMagnetTimer = m_fMagnetTime + m_fMagnetTimeIncrease;
							// Without a hull multiplier the magnet collider is simply enabled;
							// with one it always exists and is only resized.
							if (m_fMagneticHullMulitplier == 0f)
							{
								m_MagnetCollider.enabled = true;
								if (m_MagnetCollider.gameObject.activeSelf == false)
								{
									m_MagnetCollider.gameObject.SetActive(true);
								}
							}
							else
							{
								m_MagnetCollider.size = m_MagnetSize;
								m_MagnetCollider.center = m_MagnetCenter;
							}
							m_Jetski.OpenMagnet();

							// Register Active
							if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
							{
								Main.GameplayScreen.ActivatePowerupIcon(Enums.ePowerups.MAGNET);
							}

							// Play Sound Effect
							if (m_JetskiSounds != null)
							{
								m_JetskiSounds.StartMagnet();
							}
						}
						else
						{
							// Reset
							if (m_fMagneticHullMulitplier == 0f)
							{
								m_MagnetCollider.enabled = false;
							}
							else
							{
								// With a hull multiplier the collider shrinks back to the scaled
								// hull size instead of being disabled.
								m_MagnetCollider.size = m_MagneticHullSize * m_fMagneticHullMulitplier;
								m_MagnetCollider.center = m_MagneticHullCenter;
							}
							m_Jetski.CloseMagnet();

							// Register Inactive
							if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
							{
								Main.GameplayScreen.DeactivatePowerupIcon(Enums.ePowerups.MAGNET);
							}

							// Play Sound Effect
							if (m_JetskiSounds != null)
							{
								m_JetskiSounds.StopMagnet();
							}
						}
					}
				}
				break;
			}
			// Double Coins
			case Enums.ePowerups.DOUBLE_COINS:
			{
				// If we don't need to change the state, leave it
				if (IsPowerupActive(powerup) == setActive)
				{
					if (setActive == true)
					{
						// Extend the time
						m_fDoubleCoinsTimer = m_fDoubleCoinsTime + m_fDoubleCoinsTimeIncrease;
					}
				}
				else
				{
					// Set
					if (setActive == true)
					{
						// Only human objects switch the track's double coins state.
						m_fDoubleCoinsTimer = m_fDoubleCoinsTime + m_fDoubleCoinsTimeIncrease;

						// Humans Only
						if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
						{
							Main.TrackManager.DoubleCoins(true);

							// Register Active
							Main.GameplayScreen.ActivatePowerupIcon(Enums.ePowerups.DOUBLE_COINS);
						}
					}
					else
					{
						// Humans Only
						if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
						{
							Main.TrackManager.DoubleCoins(false);

							// Register Inactive
							Main.GameplayScreen.DeactivatePowerupIcon(Enums.ePowerups.DOUBLE_COINS);
						}
					}
				}
				break;
			}
		}

		// Update memory
		if (setActive == true)
		{
			// Powerup values are single bits, so OR and AND-NOT add and remove them.
			m_nActivePowerups |= (int)powerup;

			// Play Sound Effect
			if (m_JetskiSounds != null)
			{
				m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.POWER_UP);
			}
		}
		else
		{
			m_nActivePowerups &= ~(int)powerup;
		}
	}

	/// <summary>
	/// Tests the powerup's bit in m_nActivePowerups.
	/// </summary>
	public bool IsPowerupActive(Enums.ePowerups powerup)
	{
		return ((m_nActivePowerups & (int)powerup) != 0) ? true : false;
	}

	/// <summary>
	/// Remaining fraction of the powerup's full time, 1 at the start and 0 at the end; 0 for any
	/// other powerup.
	/// </summary>
	public float GetPowerupTimePercentage(Enums.ePowerups powerupType)
	{
		switch (powerupType)
		{
			case Enums.ePowerups.SUBMARINE:
			{
				return (m_fSubmarineTotalTimer / (m_fSubmarineMoveTime + m_fSubmarineMoveTimeIncrease));
			}

			case Enums.ePowerups.GLIDER:
			{
				return (m_fGliderTimer / (m_fGliderTime + m_fPetals_DurationIncrease));
			}

			case Enums.ePowerups.MAGNET:
			{
				return (m_fMagnetTimer / (m_fMagnetTime + m_fMagnetTimeIncrease));
			}

			case Enums.ePowerups.DOUBLE_COINS:
			{
				return (m_fDoubleCoinsTimer / (m_fDoubleCoinsTime + m_fDoubleCoinsTimeIncrease));
			}
		}

		return 0f;
	}

	/// <summary>
	/// Coin income from every source. Double Coins and Investor each double the amount, so together
	/// 5 coins become 20. Only humans add to the race total and spawn pickups; Piggy's maximum
	/// speed bonus grows for any racer.
	/// </summary>
	private void CollectCoins(int nCoins, Vector3 worldPosition, bool bIncludeInPickedUpTelemetry = false)
	{
		// Double Coins
		if (IsPowerupActive(Enums.ePowerups.DOUBLE_COINS) == true)
		{
			nCoins *= 2;
		}

		// Investor
		if (m_bInvestor_Enabled == true)
		{
			nCoins *= 2;
		}

		// Humans Only
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			// Send To Total
			Main.RaceManager.Coins += nCoins;

			// Spawn Pickup
			int nPickupNumber = Mathf.CeilToInt((float)nCoins / 10f);
			// One visual pickup per ten coins, rounded up: 25 coins spawn 3.
			Main.PickupManager.SpawnWorldPickup(cPickupManager.ePickupType.COINS, worldPosition + (UP * 2.5f), nPickupNumber);

			// Update Number Picked Up
			if (bIncludeInPickedUpTelemetry == true)
			{
				Main.RaceManager.m_nCoinsPickedUp += nCoins;
			}
		}

		// Piggy
		if (m_fPiggy_MaxSpeedIncreasePerCoin != 0f)
		{
			m_fPiggy_AppliedMaxSpeedIncrease += m_fPiggy_MaxSpeedIncreasePerCoin * nCoins;	
		}
	}

	/// <summary>
	/// Dispatches each trigger by tag, with collectables handled by layer in the final branch.
	/// bTriggerInputs marks the human object (NOT_SET or AI_3), which alone drives UI, cameras,
	/// race completion and stats.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		bool bTriggerInputs = (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3);

		// Process Trigger Collisions
		if (other.CompareTag("Collision_Indestructable"))
		{
			cFurnitureEffects fx = other.transform.parent.GetComponent<cFurnitureEffects>();
			fx.PlayCollisionEffects();

			// DropCoins only spawns coins when the Pinata ability set a minimum.
			IndestructableCollision(other.bounds, fx);
			DropCoins();
		}

		// Process Collisions With Destructable
		else if (other.CompareTag("Collision_Destructable"))
		{
			cFurnitureEffects fx = other.transform.parent.GetComponent<cFurnitureEffects>();

			// If we're a giant, always works
			if (!m_bRubber_Enabled || m_JetskiScale == Enums.eJetskiScale.GIANT)
			{
				// Without Rubber, or when giant even with it, destructible furniture breaks and
				// costs speed; otherwise Rubber bounces off with a wobble.
				fx.PlayCollisionEffects();
				DestructableCollision(fx.m_fFurnitureCollisionStrength);

				// OW SOUND
				if (m_JetskiSounds != null)
				{
					m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.WOOD_CRASH);
				}
			}
			else
			{
				WobbleCollision(other.bounds);
			}
			DropCoins();
		}

		// Process Collisions With Wobble
		else if (other.CompareTag("Collision_Wobble"))
		{			
			cFurnitureEffects fx = other.transform.parent.GetComponent<cFurnitureEffects>();
			bool bEnableWobble = true;

			// Collider
			fx.PlayCollisionEffects();

			// Moving Hazards for Giants
			cSpawnableObject gameObject = other.transform.parent.parent.GetComponent<cSpawnableObject>();
			if (gameObject != null)
			{
				// Giants ride through the two moving hazard types without wobbling; effect and
				// sound still play.
				if (m_JetskiScale == Enums.eJetskiScale.GIANT)
				{
					if (gameObject.m_Type == eObjectTypes.MOVING_HAZARD_01
						|| gameObject.m_Type == eObjectTypes.MOVING_HAZARD_02)
					{
						bEnableWobble = false;
					}
				}
			}

			if (bEnableWobble == true)
			{
				WobbleCollision(other.bounds);
			}

			// BANG SOUND
			if (m_JetskiSounds != null)
			{
				m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.WOBBLE);
			}

			DropCoins();
		}

		// Process Finish Line, If Not Bot
		else if (other.CompareTag("Collision_FinishLine"))
		{
			// Every racer stops at the finish; only the human completes the race.
			CrossFinishLine();

			if (bTriggerInputs == true)
			{
				Main.RaceManager.RaceComplete(true);
			}
		}

		// Stunt Trigger
		else if (other.CompareTag("Collision_StuntTrigger"))
		{
			// Register Stunt Availability
			SetStuntAvailable();

			// AI Probability Stunt
			if (m_AIPlayer != Enums.eAIPlayers.NOT_SET)
			{
				// AI stunt chance per trigger; Random.Range on ints excludes 4, giving one of four
				// directions.
				if (UnityEngine.Random.value < Main.TweakablesManager.m_StuntProbability)
				{
					Stunt((Enums.eStuntSwipeDirections)UnityEngine.Random.Range(0, 4));
				}
			}

			if (bTriggerInputs == true)
			{
				Main.RaceManager.m_PlayerController.ProcessObjectives(Enums.eRaceObjective.AIR_TIME);
			}
		}

		// Transition Trigger, If Not Bot
		else if (other.CompareTag("Collision_IslandTransition_01"))
		{
			if (bTriggerInputs == true)
			{
				Main.TrackManager.OnBossTransitionTrigger01();
			}
		}
		else if (other.CompareTag("Collision_IslandTransition_02"))
		{
			if (bTriggerInputs == true)
			{
				Main.TrackManager.OnBossTransitionTrigger02();
			}
		}

		// Waterslide
		else if (other.CompareTag("Collision_WaterslideTrigger"))
		{
			// Attach Player
			m_WaterslidePlayerHolder = other.GetComponent<cWaterslide>().AttachPlayer(this);

			// Setup Waterslide Suspension
			m_Rigidbody.isKinematic = true;
			// Kinematic and gravity-free while the waterslide holder carries the jetski;
			// FixedUpdate copies the holder's transform.
			m_Rigidbody.velocity = ZERO;
			m_Rigidbody.useGravity = false;
			m_bOnWaterslide = true;
			m_bLandedAfterWaterslide = false;
		}

		// PinballBumper
		else if (other.CompareTag("Collision_PinballBumperTrigger"))
		{
			// Attach Player
			if (m_bOnPinballBumper == false)
			{
				// Guarded so a bumper already holding the jetski is not attached again.
				m_PinballBumperPlayerHolder = other.GetComponent<cPinballBumper>().AttachPlayer(this);

				// Setup PinballBumper Suspension
				m_Rigidbody.isKinematic = true;
				m_Rigidbody.velocity = ZERO;
				m_Rigidbody.useGravity = false;
				m_bOnPinballBumper = true;

				// Start Cinematic Camera
				if (bTriggerInputs == true)
				{
					Main.Camera.PauseGameCamera();
				}
			}
		}

		// PinballBumper Effect
		else if (other.CompareTag("Collision_PinballBumperEffect"))
		{
			if (m_bOnPinballBumper == true)
			{
				// Trigger An Effect
				RaycastHit raycast;
				Vector3 direction = other.transform.position - this.transform.position;
				direction.Normalize();
				// A ray toward the effect trigger places the effect where it meets a surface.
				if (Physics.Raycast(this.transform.position, direction, out raycast))
				{
					cFurnitureEffects furniture = other.transform.parent.GetComponent<cFurnitureEffects>();

					if (furniture != null)
					{
						cEffect furnitureEffect = furniture.PlayCollisionEffects();

						// If it was successful, place correctly
						if (furnitureEffect != null)
						{
							furnitureEffect.m_Transform.position = raycast.point;
						}
					}
				}

				// MALLET HIT
				m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.PINBALL_BUMPER);
			}
		}

		// Trampoline Trigger
		else if (other.CompareTag("Collision_PassedTrampoline"))
		{
			cTrampoline trampoline = other.transform.parent.GetComponent<cTrampoline>();
			RemoveApproachingTrampoline(trampoline);
		}
		else if (other.CompareTag("Collision_ApproachingTrampoline"))
		{
			// Only trampolines ahead are tracked. If already rising in the air, the approach
			// target is chosen now instead of at take-off.
			cTrampoline trampoline = other.transform.parent.GetComponent<cTrampoline>();
			if (trampoline != null)
			{
				// Ignore Behind Jetski
				if (trampoline.transform.position.z > this.transform.position.z && m_TrampolinesInRange.Contains(trampoline) == false)
				{
					// Note Nearby Trampoline
					m_TrampolinesInRange.Add(trampoline);

					if (this.IsInAir() == true && m_bCrossedFinishLine == false && IsPowerupActive(Enums.ePowerups.GLIDER) == false && IsPowerupActive(Enums.ePowerups.SUBMARINE) == false)
					{
						// If we are going upwards
						if (m_Rigidbody.velocity.y > 0.0f)
						{
							FindNearestApproachingTrampoline();
						}
					}
				}
			}
		}

		// Process Trampoline, in mid jump
		else if (other.CompareTag("Collision_Trampoline"))
		{
			// Process Bounce
			m_bTriggerTrampoline = true;

			// Refresh the spawnable object,trampoline references
			cSpawnableObject spawnableObject = null;
			cTrampoline trampoline = null;

			// Special Exception for jellyfish
			cJellyfish jellyfish = other.transform.parent.GetComponent<cJellyfish>();
			// Jellyfish keep their components on the parent and act as the trampoline themselves.
			if (jellyfish != null)
			{
				spawnableObject = other.transform.parent.GetComponent<cSpawnableObject>();
				trampoline = jellyfish;
				jellyfish.OnPlayerLand();
			}
			else
			{
				spawnableObject = other.GetComponent<cSpawnableObject>();
				trampoline = other.GetComponent<cTrampoline>();
			}

			// Jetski Effect
			m_Jetski.PlayTrampolineEffect(true);

			// Play Effect
			spawnableObject.PlayAllCollisionEffects();
			spawnableObject.PlayUnpredefinedCollisionEffect(eEffectsType.TRAMPOLINE);

			// Remove From Aggrovation List
			RemoveApproachingTrampoline(trampoline);

			// Apply Speed Boost
			if (this.IsInAir() == true)
			{
				// Reset Speed Boost Timer
				Vector2 timer = new Vector2();
				// An air bounce restarts every live boost's timer, then adds its own boost with
				// the smaller bounce; a ground bounce adds its boost and the bigger bounce.
				timer.x = 0.0f;
				for (int nBoost = 0; nBoost < m_SpeedBoostTimers.Count; nBoost++)
				{
					timer.y = m_SpeedBoostTimers[nBoost].y;
					m_SpeedBoostTimers[nBoost] = timer;
				}

				// Apply Speed Boost
				AddSpeedBoost(Main.TweakablesManager.m_fTrampolineAirBounceSpeedBoost);

				// Apply Small Trampoline Bounce
				m_fTrampolineBounceHeight = Main.TweakablesManager.m_fTrampolineAirBounceHeight;
			}
			else
			{
				// Apply Speed Boost
				AddSpeedBoost(Main.TweakablesManager.m_fTrampolineGroundBounceSpeedBoost);

				// Apply Big Trampoline Bounce
				m_fTrampolineBounceHeight = Main.TweakablesManager.m_fTrampolineGroundBounceHeight;
			}

			// SOUND PLAY
			m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.TRAMPOLINE);
		}

		// Process Slalom Gate, If Not Bot
		else if (other.CompareTag("Collision_SlalomGate"))
		{
			cSpawnableObject spawnableObject = other.transform.parent.GetComponent<cSpawnableObject>();
			cFurnitureEffects fx = other.GetComponent<cFurnitureEffects>();
			cSpawnableObject nextGate = this.GetNextSlalomGate(spawnableObject);

			// Target A Gate
			if (fx.m_SpawnableObject.m_Type == eObjectTypes.SLALOM_GATE_01)
			{
				// A first-type gate always starts a sequence targeting the next gate ahead.
				m_NextSlalomGate = nextGate;
			}

			// Process Slalom Gate (We might have a void gate selected)
			if (m_NextSlalomGate != null)
			{
				// Hide Glow
				cSlalomGate gate = spawnableObject.GetComponent<cSlalomGate>();

				if (bTriggerInputs == true)
				{
					gate.HideGlow();
				}

				// Buffer Slalom Gate
				if (fx.m_SpawnableObject.m_Type == eObjectTypes.SLALOM_GATE_01 || fx.m_SpawnableObject.m_Type == eObjectTypes.SLALOM_GATE_02)
				{
					// Switch Delegation
					if (spawnableObject == m_NextSlalomGate || fx.m_SpawnableObject.m_Type == eObjectTypes.SLALOM_GATE_01)
					{
						// Hitting the targeted gate, or any first-type gate, advances the target;
						// hitting another gate in the sequence counts as a miss.
						m_NextSlalomGate = nextGate;

						// Show Glow
						if (m_NextSlalomGate != null && bTriggerInputs == true)
						{
							cSlalomGate nextSlalomGate = m_NextSlalomGate.GetComponent<cSlalomGate>();
							nextSlalomGate.ShowGlow();
						}
					}

					// Miss Next Gate
					else
					{
						// Discourage continued Slalom Bonus
						FinishedSlalomGates();
					}
				}
				// Last Gate
				else
				{
					// Any other gate type reaching here is a finish gate: boost, coins and end of
					// sequence.
					AddSpeedBoost(Main.TweakablesManager.m_fSlalomCompleteBoost);
					CollectCoins(Main.TweakablesManager.m_nSlalomCompleteCoins, m_Transform.localPosition);

					// Stop Current Reward
					FinishedSlalomGates();
				}

				// Play Props
				cEffect effect = fx.PlayCollisionEffects();
				if (effect != null)
				{
					effect.m_Transform.localEulerAngles = Vector3.zero;
				}

				// SOUND PLAY
				m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.SLALOM_GATE);
			}
		}

		// Shrink Gate
		else if (other.CompareTag("Collision_ShrinkGate"))
		{
			SetJetskiScale(Enums.eJetskiScale.SMALL, this.GetShrinkGrowTime());
			m_Jetski.PlayShrinkEffect(true);
			// Gates steer the jetski to their centre, block the solid gate collision for 1 second
			// and lock out touch steering until exit.
			m_TargetPosition.x = other.GetComponent<Collider>().transform.position.x;
			m_fBlockShrinkGrowCollisionTimer = 1.0f;
			m_bInShrinkGrowGate = true;

			// Play Props
			cFurnitureEffects fx = other.GetComponent<cFurnitureEffects>();
			fx.PlayCollisionEffects();
		}

		// Grow Gate
		else if (other.CompareTag("Collision_GrowGate"))
		{
			SetJetskiScale(Enums.eJetskiScale.GIANT, this.GetShrinkGrowTime());
			m_TargetPosition.x = other.GetComponent<Collider>().transform.position.x;
			m_fBlockShrinkGrowCollisionTimer = 1.0f;
			m_bInShrinkGrowGate = true;

			// Play Props
			cFurnitureEffects fx = other.GetComponent<cFurnitureEffects>();
			fx.PlayCollisionEffects();
		}

		// Dive
		else if (other.CompareTag("Collision_DiveRamp"))
		{
			if (IsPowerupActive(Enums.ePowerups.GLIDER) == false && IsPowerupActive(Enums.ePowerups.SUBMARINE) == false)
			{
				// Play Effects
				cFurnitureEffects fx = other.transform.parent.GetComponent<cFurnitureEffects>();
				fx.PlayCollisionEffects();

				// Note Speed Boost
				AddSpeedBoost(fx.m_fFurnitureCollisionStrength);

				// Set Position
				m_TargetPosition.x = other.transform.position.x;

				// Start Dive
				m_Rigidbody.useGravity = false;
				// Dives use the submarine collider layer; scale returns to normal for the ramp.
				m_CapsuleCollider.gameObject.layer = m_nSubmarineLayer;
				m_DiveState = Enums.eJetskiDiveState.RAMP;
				m_DiveCollider = other;
				SetJetskiScale(Enums.eJetskiScale.NORMAL, this.GetShrinkGrowTime());
			}
		}

		// Radial Attack
		else if (other.CompareTag("Collision_RadialAttack"))
		{
			// Hits only if the attacker is racing and still in this racer's eligible list;
			// removing it makes each attack land once.
			cPlayerController playerController = other.transform.parent.GetComponent<cRadialAttack>().m_Player;
			if (playerController.IsRacing() == true && m_CanBeRadialAttacked.Contains(playerController.m_AIPlayer) == true)
			{
				// Suppress Attack
				this.SetCanBeRadialAttacked(playerController.m_AIPlayer, false);

				// Remove Some Speed
				m_fSpeed -= Mathf.Lerp(m_fRadialAttack_MinSpeedLoss, m_fRadialAttack_MaxSpeedLoss, Mathf.InverseLerp(m_JetskiMovement.m_fMinimumSpeed, GetMaximumSpeed(), m_fSpeed));
				// Example: loss 2..6 with speed halfway between minimum and maximum removes 4. The
				// floor here is 0, and MovePlayerForwards lifts speed back to the minimum.
				if (m_fSpeed < 0f)
				{
					m_fSpeed = 0f;
				}

				// Wobble
				WobbleCollision(other.bounds);
			}
		}

		// Jouster
		else if (other.CompareTag("Collision_Jouster"))
		{
			// The jouster collider sits three levels below its controller.
			cPlayerController playerController = other.transform.parent.parent.parent.GetComponent<cPlayerController>();
			// The attacker must be another racing player at or above jousting speed, and this
			// racer must be outside its ignore window.
			if (playerController.IsRacing() == true && playerController.m_AIPlayer != this.m_AIPlayer && m_fIgnoreJousterTimer <= 0f && playerController.m_fSpeed >= Main.TweakablesManager.m_fJoustingSpeed)
			{
				// Remove Some Speed
				m_fSpeed -= Mathf.Lerp(m_fJouster_MinSpeedLoss, m_fJouster_MaxSpeedLoss, Mathf.InverseLerp(m_JetskiMovement.m_fMinimumSpeed, GetMaximumSpeed(), m_fSpeed));
				if (m_fSpeed < 0f)
				{
					m_fSpeed = 0f;
				}

				// Wobble
				WobbleCollision(other.bounds);

				// Spiking Effect
				playerController.m_Jetski.PlayJouster();

				// Start Ignore Tiemr
				m_fIgnoreJousterTimer = m_fJouster_IgnoreTime;
			}
		}

		// Collectable
		else
		{
			int nLayer = other.gameObject.layer;
			// Four coin layers count as coins.
			bool bCoinLayer = (nLayer == cGlobalData.Layer_Coins || nLayer == cGlobalData.Layer_Coins_Player || nLayer == cGlobalData.Layer_Coins_AI_1 || nLayer == cGlobalData.Layer_Coins_AI_2);
			if (nLayer == cGlobalData.Layer_Reward || bCoinLayer)
			{
				// Magnetic Coins
				if (bCoinLayer && bTriggerInputs == false && Main.TweakablesManager.m_AICollectsCoins == false)
				{
					// AI ignore coins unless the tweakable lets them collect.
					return;
				}

				// Get Spawnable Object & Play Particles
				cSpawnableObject spawnableObject = other.GetComponent<cSpawnableObject>();
				spawnableObject.PlayAllCollisionEffects();

				// Process Collected Type
				switch (spawnableObject.m_Type)
				{
					// Random Powerup
					case eObjectTypes.POWERUP_RANDOM_01:
					{
						// Collect A Random Included Powerup
						this.SetRandomPowerupActive(spawnableObject.m_nAdditionalInfo);
						break;
					}

					// Glider
					case eObjectTypes.POWERUP_GLIDER_01:
					{
						this.SetPowerupActive(Enums.ePowerups.GLIDER, true);

						// Register Collection
						if (bTriggerInputs == true)
						{
							Main.GameplayScreen.FlashPowerupIcon(Enums.ePowerups.GLIDER);

							// Save Stat
							Main.SaveDataStats.PowerupCollected(eObjectTypes.POWERUP_GLIDER_01);
						}
						break;
					}

					// Submarine
					case eObjectTypes.POWERUP_SUBMARINE_01:
					{
						this.SetPowerupActive(Enums.ePowerups.SUBMARINE, true);

						// Register Collection
						if (bTriggerInputs == true)
						{
							Main.GameplayScreen.FlashPowerupIcon(Enums.ePowerups.SUBMARINE);

							// Save Stat
							Main.SaveDataStats.PowerupCollected(eObjectTypes.POWERUP_SUBMARINE_01);
						}
						break;
					}

					// Magnet
					case eObjectTypes.POWERUP_MAGNET_01:
					{
						this.SetPowerupActive(Enums.ePowerups.MAGNET, true);

						// Register Collection
						if (bTriggerInputs == true)
						{
							Main.GameplayScreen.FlashPowerupIcon(Enums.ePowerups.MAGNET);

							// Save Stat
							Main.SaveDataStats.PowerupCollected(eObjectTypes.POWERUP_MAGNET_01);
						}
						break;
					}

					// Double Coins
					case eObjectTypes.POWERUP_DOUBLE_COINS_01:
					{
						this.SetPowerupActive(Enums.ePowerups.DOUBLE_COINS, true);

						// Register Collection
						if (bTriggerInputs == true)
						{
							Main.GameplayScreen.FlashPowerupIcon(Enums.ePowerups.DOUBLE_COINS);

							// Save Stat
							Main.SaveDataStats.PowerupCollected(eObjectTypes.POWERUP_DOUBLE_COINS_01);
						}
						break;
					}

					// Coin
					case eObjectTypes.PICKUP_GOLD_COIN_01:
					{
						CollectCoins(1, m_Transform.localPosition, true);

						// SOUND PLAY
						if (m_JetskiSounds != null)
						{
							m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.COIN);
						}
						break;
					}

					// Suitcase Lover
					case eObjectTypes.PICKUP_LUGGAGE_01:
					case eObjectTypes.PICKUP_LUGGAGE_02:
					case eObjectTypes.PICKUP_LUGGAGE_03:
					{
						ProcessObjectives(Enums.eRaceObjective.LUGGAGE_LIFTERS);

						// Suitcase Lover gets a boost and coins; otherwise Scavenger coins if any.
						if (m_JetskiAbility == Enums.eJetskiAbilities.SUITCASE_LOVER)
						{
							AddSpeedBoost(m_fSuitcaseLover_SpeedBoost);
							m_Jetski.PlayAbilityEffect(true);
							CollectCoins(m_nSuitcaseLover_Coins, m_Transform.localPosition);
						}
						else if (m_nScavenger_Coins > 0)
						{
							CollectCoins(m_nScavenger_Coins, m_Transform.localPosition);
						}

						// SOUND PLAY
						if (m_JetskiSounds != null)
						{
							m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.LUGGAGE);
						}
						break;
					}
					
					// Melon Lover
					case eObjectTypes.PICKUP_FRUIT_BANANA_01:
					case eObjectTypes.PICKUP_FRUIT_ORANGE_01:
					case eObjectTypes.PICKUP_FRUIT_PINEAPPLE_01:
					case eObjectTypes.PICKUP_FRUIT_WATERMELON_01:
					{
						ProcessObjectives(Enums.eRaceObjective.FRUIT_PUNCH);
						
						if (m_JetskiAbility == Enums.eJetskiAbilities.MELON_LOVER)
						{
							AddSpeedBoost(m_fMelonLover_SpeedBoost);
							m_Jetski.PlayAbilityEffect(true);
							CollectCoins(m_nMelonLover_Coins, m_Transform.localPosition);
						}
						else if (m_nScavenger_Coins > 0)
						{
							CollectCoins(m_nScavenger_Coins, m_Transform.localPosition);
						}

						// SOUND PLAY
						if (m_JetskiSounds != null)
						{
							m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.FRUIT);
						}
						break;
					}

					// Inflatable Lover
					case eObjectTypes.PICKUP_INFLATABLE_BALL_01:
					case eObjectTypes.PICKUP_INFLATABLE_BALL_02:
					case eObjectTypes.PICKUP_INFLATABLE_BALL_03:
					case eObjectTypes.PICKUP_INFLATABLE_BOAT_01:
					case eObjectTypes.PICKUP_INFLATABLE_RING_01:
					case eObjectTypes.PICKUP_INFLATABLE_RING_02:
					case eObjectTypes.PICKUP_INFLATABLE_RING_03:
					{
						ProcessObjectives(Enums.eRaceObjective.RUBBER_RAMPAGE);
						
						if (m_JetskiAbility == Enums.eJetskiAbilities.INFLATABLE_LOVER)
						{
							AddSpeedBoost(m_fInflatableLover_SpeedBoost);
							m_Jetski.PlayAbilityEffect(true);
							CollectCoins(m_nInflatableLover_Coins, m_Transform.localPosition);
						}
						else if (m_nScavenger_Coins > 0)
						{
							CollectCoins(m_nScavenger_Coins, m_Transform.localPosition);
						}

						// SOUND PLAY
						if (m_JetskiSounds != null)
						{
							m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.INFLATABLE);
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Leaving an approach trigger drops that trampoline; leaving a gate ends its steering lock.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		// Process Trigger Collisions
		if (other.CompareTag("Collision_ApproachingTrampoline"))
		{
			// Process Trampoline
			cTrampoline trampoline = other.transform.parent.GetComponent<cTrampoline>();
			RemoveApproachingTrampoline(trampoline);
		}
		else if (other.CompareTag("Collision_ShrinkGate") || other.CompareTag("Collision_GrowGate"))
		{
			m_bInShrinkGrowGate = false;
		}
	}

	/// <summary>
	/// Among active slalom gates, returns the one with the smallest Z greater than the current
	/// gate's, or null if none.
	/// </summary>
	private cSpawnableObject GetNextSlalomGate(cSpawnableObject currentGate)
	{
		// Find all the slalom gates
		List<cSpawnableObject> gates = Main.TrackManager.GetActiveFurnitureObjects(new eObjectTypes[] { eObjectTypes.SLALOM_GATE_01, eObjectTypes.SLALOM_GATE_02, eObjectTypes.SLALOM_FINISH_GATE_01 });

		// Find the gate ahead that is closest to us
		cSpawnableObject closestGate = null;

		// Process Gates
		for (int nGate = 0; nGate < gates.Count; nGate++)
		{
			if (gates[nGate] != currentGate)
			{
				// Ahead Of The Current Gate
				if (gates[nGate].transform.position.z > currentGate.transform.position.z)
				{
					// Closer than previous?
					if (closestGate != null)
					{
						if (gates[nGate].transform.position.z < closestGate.transform.position.z)
						{
							closestGate = gates[nGate];
						}
					}

					// No previous gate
					else
					{
						closestGate = gates[nGate];
					}
				}
			}
		}

		// Return the found gate
		return closestGate;
	}

	/// <summary>
	/// Ends the slalom sequence; only the NOT_SET human hides every gate glow.
	/// </summary>
	private void FinishedSlalomGates()
	{
		m_NextSlalomGate = null;

		// Humans
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
		{
			// Hide Glow
			List<cSpawnableObject> gates = Main.TrackManager.GetActiveFurnitureObjects(new eObjectTypes[] { eObjectTypes.SLALOM_GATE_01, eObjectTypes.SLALOM_GATE_02, eObjectTypes.SLALOM_FINISH_GATE_01 });
			for (int nGate = 0; nGate < gates.Count; nGate++)
			{
				cSlalomGate gate = gates[nGate].GetComponent<cSlalomGate>();
				if (gate != null)
				{
					gate.HideGlow();
				}
			}
		}
	}

	/// <summary>
	/// True only with a chosen trampoline, while airborne, before the finish, and with no glider or
	/// submarine.
	/// </summary>
	private bool ShouldApproachTrampoline()
	{
		return (m_ApproachingTrampoline != null && IsInAir() == true && m_bCrossedFinishLine == false && IsPowerupActive(Enums.ePowerups.GLIDER) == false && IsPowerupActive(Enums.ePowerups.SUBMARINE) == false);
	}

	/// <summary>
	/// Picks, among trampolines in range and ahead, the one nearest in X, keeping the current
	/// choice as the starting best. Then checks that a constant acceleration can land the jump on
	/// it and stores that acceleration, or drops the choice.
	/// </summary>
	private void FindNearestApproachingTrampoline()
	{
		// Process Trampolines
		for (int nTrampoline = 0; nTrampoline < m_TrampolinesInRange.Count; nTrampoline++)
		{
			cTrampoline trampoline = m_TrampolinesInRange[nTrampoline];
			
			// Check The Z Position
			if (trampoline.transform.position.z > this.transform.position.z)
			{
				// Choose First Approachable
				if (m_ApproachingTrampoline == null)
				{
					m_ApproachingTrampoline = trampoline;
					continue;
				}
				
				// Find This Trampoline's X Distance From Us
				float fCurrentBestDistanceFromJetski = Mathf.Abs(m_ApproachingTrampoline.transform.position.x - this.transform.position.x);
				float fThisTrampolineDistanceFromJetski = Mathf.Abs(trampoline.transform.position.x - this.transform.position.x);
				
				// Replace
				if (fThisTrampolineDistanceFromJetski < fCurrentBestDistanceFromJetski)
				{
					m_ApproachingTrampoline = trampoline;
				}
			}
		}
		
		// Calculate Speed For Nearest Trampoline
		if (m_ApproachingTrampoline != null)
		{
			// From distance = v t + ½ a t², the needed acceleration is 2d/t² − 2v/t, with t at
			// least 0.4. Example: d 20, v 10, t 1.5 gives 17.78 − 13.33 = 4.44.
			float fDistanceZ = this.transform.position.z;
			float fTrampolineZ = m_ApproachingTrampoline.transform.position.z;
			float fDistanceFromTrampoline = Mathf.Abs(fTrampolineZ - fDistanceZ);
			// Landing height is the trampoline's land height plus the capsule radius.
			float fTrampolineLandPosition = m_ApproachingTrampoline.GetLandHeight() + m_CapsuleCollider.radius;
			
			// Find More Accurate Time
			float fTimeUntilDeployment = Mathf.Max(this.GetTimeUntilLanding(fTrampolineLandPosition), 0.4f);
			
			// Find The Speed Based On Normal Speed * Time
			float fSpeedBasedOnCurrentSpeed = m_fSpeed * fTimeUntilDeployment;
			
			// Exit If No Fix Possible
			if (Mathf.Abs(fSpeedBasedOnCurrentSpeed - fDistanceFromTrampoline) >= m_MaxTrampolineDiscrepency)
			{
				// If current speed would land m_MaxTrampolineDiscrepency or more away, no
				// correction is tried.
				m_ApproachingTrampoline = null;
				return;
			}
			
			// Find Acceleration Required
			m_fTrampolineAcceleration = (2.0f * fDistanceFromTrampoline / (fTimeUntilDeployment * fTimeUntilDeployment)) - ((2.0f * m_fSpeed) / fTimeUntilDeployment);
		}
	}

	private void RemoveApproachingTrampoline(cTrampoline trampoline)
	{
		if (trampoline != null)
		{
			m_TrampolinesInRange.Remove(trampoline);
			if (m_ApproachingTrampoline == trampoline)
			{
				m_ApproachingTrampoline = null;
			}
		}
	}

	/// <summary>
	/// Solves height + v t + g′ t² = 0, where g′ is half gravity reduced by the Balloon modifier,
	/// preferring the positive root. Example: 5 above, v 0, gravity -9.81: the first root is -1.01,
	/// so the second, 1.01 seconds, is used. If the height is never reached the square root is of a
	/// negative number and the result is NaN.
	/// </summary>
	private float GetTimeUntilLanding(float landingHeight)
	{
		// Get Current Height
		float fCurrentHeight = this.transform.position.y - landingHeight;

		// Get Current Rigidbody Height Velocity
		float fCurrentHeightVelocity = m_Rigidbody.velocity.y;

		// Get Gravity Measurement
		float fGravity = Physics.gravity.y / 2f * (1f - m_fBalloon_Modifier);

		// Determine the best time
		float fBestTime = (-fCurrentHeightVelocity + Mathf.Sqrt((fCurrentHeightVelocity * fCurrentHeightVelocity) - (4.0f * fGravity * fCurrentHeight))) / (2.0f * fGravity);
		if (fBestTime < 0f)
		{
			fBestTime = (-fCurrentHeightVelocity - Mathf.Sqrt((fCurrentHeightVelocity * fCurrentHeightVelocity) - (4.0f * fGravity * fCurrentHeight))) / (2.0f * fGravity);
		}

		return fBestTime;
	}

	/// <summary>
	/// Picks one powerup for a random pickup. Fish and Dragon bags may force a submarine or glider
	/// first; otherwise each included powerup is weighted from per-position tweakable arrays, human
	/// or AI versions, and one is drawn.
	/// </summary>
	public void SetRandomPowerupActive(int nIncludedPowerups)
	{
		// No Powerups Included
		if (nIncludedPowerups == 0)
		{
			Debug.LogError("A Random Powerup contains no included powerups. Please find & assign in the Set Creator");
			return;
		}

		// Specific Exceptions
		if (m_fFish_SubmarineWeightingMultiplier >= 0f)
		{
			if (m_FishShuffleBag.GetNext() == true)
			{
				if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
				{
					Main.GameplayScreen.FlashPowerupIcon(Enums.ePowerups.SUBMARINE);

					// Save Stat
					Main.SaveDataStats.PowerupCollected(eObjectTypes.POWERUP_RANDOM_01);
				}

				this.SetPowerupActive(Enums.ePowerups.SUBMARINE, true);
				return;
			}
		}
		if (m_fDragon_GliderWeightingMultiplier >= 0f)
		{
			if (m_DragonShuffleBag.GetNext() == true)
			{
				if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
				{
					Main.GameplayScreen.FlashPowerupIcon(Enums.ePowerups.GLIDER);

					// Save Stat
					Main.SaveDataStats.PowerupCollected(eObjectTypes.POWERUP_RANDOM_01);
				}

				this.SetPowerupActive(Enums.ePowerups.GLIDER, true);
				return;
			}
		}

		// Weighted Chances
		List<Vector2> chanceList = new List<Vector2>();
		Vector2 chance = new Vector2();
		int nPercentageTotal = 0;
		// Positions are 1-based, hence the index minus 1.
		int nWeightingPosition = Main.RaceManager.GetCurrentPosition(m_AIPlayer);

		// Get Possible and Chances
		if ((nIncludedPowerups & (int)Enums.ePowerups.SUBMARINE) > 0)
		{
			if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
			{
				nPercentageTotal += Main.TweakablesManager.m_nRandomPowerup_Submarine[nWeightingPosition - 1];
			}
			else
			{
				nPercentageTotal += Main.TweakablesManager.m_nRandomPowerup_SubmarineAI[nWeightingPosition - 1];
			}
			// Each entry stores the running total as its upper bound.
			chance.x = (int)Enums.ePowerups.SUBMARINE;
			chance.y = nPercentageTotal;
			chanceList.Add(chance);
		}
		if ((nIncludedPowerups & (int)Enums.ePowerups.GLIDER) > 0)
		{
			if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
			{
				nPercentageTotal += Main.TweakablesManager.m_nRandomPowerup_Glider[nWeightingPosition - 1];
			}
			else
			{
				nPercentageTotal += Main.TweakablesManager.m_nRandomPowerup_GliderAI[nWeightingPosition - 1];
			}
			chance.x = (int)Enums.ePowerups.GLIDER;
			chance.y = nPercentageTotal;
			chanceList.Add(chance);
		}
		if ((nIncludedPowerups & (int)Enums.ePowerups.MAGNET) > 0)
		{
			if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
			{
				nPercentageTotal += Main.TweakablesManager.m_nRandomPowerup_Magnet[nWeightingPosition - 1];
			}
			else
			{
				nPercentageTotal += Main.TweakablesManager.m_nRandomPowerup_MagnetAI[nWeightingPosition - 1];
			}
			chance.x = (int)Enums.ePowerups.MAGNET;
			chance.y = nPercentageTotal;
			chanceList.Add(chance);
		}
		if ((nIncludedPowerups & (int)Enums.ePowerups.DOUBLE_COINS) > 0)
		{
			if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
			{
				nPercentageTotal += Main.TweakablesManager.m_nRandomPowerup_DoubleCoins[nWeightingPosition - 1];
			}
			else
			{
				nPercentageTotal += Main.TweakablesManager.m_nRandomPowerup_DoubleCoinsAI[nWeightingPosition - 1];
			}
			chance.x = (int)Enums.ePowerups.DOUBLE_COINS;
			chance.y = nPercentageTotal;
			chanceList.Add(chance);
		}

		// Select One
		int nRandomSelection = UnityEngine.Random.Range(1, nPercentageTotal + 1);
		int nPossibles = chanceList.Count;
		for (int nPowerup = 0; nPowerup < nPossibles; nPowerup++)
		{
			if (nRandomSelection <= chanceList[nPowerup].y)
			{
				if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
				{
					Main.GameplayScreen.FlashPowerupIcon((Enums.ePowerups)chanceList[nPowerup].x);

					// Save Stat
					Main.SaveDataStats.PowerupCollected(eObjectTypes.POWERUP_RANDOM_01);
				}

				this.SetPowerupActive((Enums.ePowerups)chanceList[nPowerup].x, true);
				return;
			}
		}

		Debug.LogError("Failed to decide on a Random Powerup");
	}

	/// <summary>
	/// Solid collisions with ramps, corkscrew ramps and gates. A ramp counts as ridden only when
	/// the ground check confirms it; otherwise it was struck from the side.
	/// </summary>
	private void OnCollisionEnter(Collision other)
	{
		// Process Collisions With Ramp, Grow & Shrink Gates
		bool collideWithRamp = false;
		bool isCorkscrewLeft = other.collider.gameObject.CompareTag("Collision_CorkscrewRampLeft");
		bool isCorkscrewRight = other.collider.gameObject.CompareTag("Collision_CorkscrewRampRight");
		if (other.collider.gameObject.CompareTag("Collision_Ramp") || isCorkscrewLeft || isCorkscrewRight)
		{
			// Ramps are ignored for 1 second after a hit.
			if (m_fBlockRampCollisionTimer <= 0.0f)
			{
				collideWithRamp = true;
			}
		}

		// If we've collided with a ramp
		if (collideWithRamp == true)
		{
			if (isCorkscrewLeft || isCorkscrewRight)
			{
				// A corkscrew in progress ignores further corkscrew ramps.
				if (m_CorkscrewState != Enums.eJetskiCorkscrewState.INACTIVE)
				{
					return;
				}

				m_CorkscrewState = Enums.eJetskiCorkscrewState.RAMP;
			}

			// The ground ray runs now so IsOnRamp reflects this contact.
			RecalculateInAir();
			if (IsOnRamp() == true)
			{
				m_fBlockRampCollisionTimer = 1.0f;

				// Furniture Effects
				cFurnitureEffects fx = other.transform.GetComponentInChildren<cFurnitureEffects>();
				fx.PlayCollisionEffects();
				
				// Note Speed Boost
				AddSpeedBoost(fx.m_fFurnitureCollisionStrength);

				// Clear Powerups
				if (IsPowerupActive(Enums.ePowerups.GLIDER) == true)
				{
					SetPowerupActive(Enums.ePowerups.GLIDER, false);
				}

				// Process Target Position from Collision
				if (fx.m_fFurnitureCollisionStrength > 0f)
				{
					// Only ramps with a positive boost steer: ordinary ramps aim at the X of the
					// point half a ramp length along the ramp's forward axis, corkscrews at an
					// offset from the ramp centre.
					float fRampLength = ((BoxCollider)other.collider).size.z;
					if (isCorkscrewLeft || isCorkscrewRight)
					{
						fRampLength = Main.TweakablesManager.m_CorkscrewRampLength;

						// Set position
						if (isCorkscrewLeft == true)
						{
							m_TargetPosition.x = other.collider.transform.position.x - Main.TweakablesManager.m_CorkscrewTakeoffOffset;
						}
						else
						{
							m_TargetPosition.x = other.collider.transform.position.x + Main.TweakablesManager.m_CorkscrewTakeoffOffset;
						}
					}
					else
					{
						m_TargetPosition.x = (other.collider.transform.position + other.collider.transform.forward * (fRampLength * 0.5f)).x;
					}
				}

				// Process corkscrew
				if (isCorkscrewLeft || isCorkscrewRight)
				{
					// The ramp phase lasts ramp length over forward speed, and the roll speed
					// reaches the ramp angle by then, mirrored for right ramps.
					m_fCorkscrewTimer = Main.TweakablesManager.m_CorkscrewRampLength / m_RigidbodyVelocity.z;
					m_bCorkscrewLeft = isCorkscrewLeft;
					if (isCorkscrewLeft == true)
					{
						m_fCorkscrewAngleSpeed = Mathf.DeltaAngle(m_MeshHolder.transform.localEulerAngles.z, Main.TweakablesManager.m_CorkscrewRampAngle) / m_fCorkscrewTimer;
					}
					else
					{
						m_fCorkscrewAngleSpeed = Mathf.DeltaAngle(m_MeshHolder.transform.localEulerAngles.z, -Main.TweakablesManager.m_CorkscrewRampAngle) / m_fCorkscrewTimer;
					}
				}
			}
			else
			{
				// Note Wobble
				WobbleCollision(other.collider.bounds);

				// Clip Speed (Unless invincible)
				ClippedCollisionSpeedChange();
			}
		}

		// Process Collisions With Grow & Shrink Gates
		else if (other.collider.gameObject.CompareTag("Collision_GrowGate") || other.collider.gameObject.CompareTag("Collision_ShrinkGate"))
		{
			// Solid gate hits wobble and cost speed at most once per second.
			if (m_fBlockShrinkGrowCollisionTimer <= 0.0f)
			{
				// Note Wobble
				WobbleCollision(other.collider.bounds);

				// Clip Speed
				ClippedCollisionSpeedChange();
				m_fBlockShrinkGrowCollisionTimer = 1.0f;
			}
		}
	}

	/// <summary>
	/// Only while racing and not invincible. Inside the obstacle's X extent the hit is fatal or
	/// spends Padded's life; outside it is a side bump with wobble and speed loss. Humans register
	/// collision objectives either way.
	/// </summary>
	private void IndestructableCollision(Bounds bounds, cFurnitureEffects fx)
	{
		if (m_bRacing == false)
		{
			return;
		}

		if (IsInvinsible() == true)
		{
			return;
		}

		if (m_PlayerPosition.x > bounds.min.x && m_PlayerPosition.x < bounds.max.x)
		{
			// Use Backup Life First 
			if (m_JetskiAbility == Enums.eJetskiAbilities.PADDED && m_bPadded_LifeUsed == false)
			{
				m_bPadded_LifeUsed = true;
				m_fInvincibilityTimer = m_fPadded_InvincibilityDuration;
				m_Jetski.PlayAbilityEffect(true);
			}
			else
			{
				// Death animation depends on the obstacle type, which side was hit and whether
				// this is the human.
				int nDeathBlend = Main.AnimationManager.GetDeathAnimation(fx.m_nDeathAnimationTypes, (m_PlayerPosition.x < bounds.center.x), (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3));
				Death(nDeathBlend);
			}
		}
		else
		{
			// Simulate Collision
			WobbleCollision(bounds);

			// Clip Speed (Unless invincible)
			ClippedCollisionSpeedChange();

			// Sound
			if (m_JetskiSounds != null)
			{
				m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.SIDE_BUMP);
			}
		}

		// Register Objectives
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			ProcessObjectives(Enums.eRaceObjective.NO_COLLISIONS);
			ProcessObjectives(Enums.eRaceObjective.COMPENSATION_RACE);
		}
	}

	/// <summary>
	/// Speed loss from 2 to 5 by speed between minimum and maximum; a range of 10..30 at 20 loses
	/// 3.5. Skipped with Dodgem or during a trampoline approach; floored at 0, then lifted to the
	/// minimum next step.
	/// </summary>
	public void ClippedCollisionSpeedChange()
	{
		// No Change For Dodgem
		if (m_fDodgem_SpeedBoost == 0f && this.ShouldApproachTrampoline() == false)
		{
			m_fSpeed -= Mathf.Lerp(2.0f, 5.0f, Mathf.InverseLerp(m_JetskiMovement.m_fMinimumSpeed, GetMaximumSpeed(), m_fSpeed));

			if (m_fSpeed < 0f)
			{
				m_fSpeed = 0f;
			}
		}
	}

	/// <summary>
	/// Wrecking Ball keeps its speed; objectives and stats still register.
	/// </summary>
	public void DestructableCollision(float fSpeedReduction)
	{
		if (IsInvinsible() == true)
		{
			return;
		}

		if (m_bWreckingBall_Enabled == false)
		{
			// Scale multiplied if giant
			if (m_JetskiScale == Enums.eJetskiScale.GIANT)
			{
				fSpeedReduction *= Main.TweakablesManager.m_fJetskiLargeScaleCollisionSpeedMultiplier;
			}

			m_fSpeed -= fSpeedReduction;

			// Clamp
			if (m_fSpeed < m_JetskiMovement.m_fMinimumSpeed)
			{
				m_fSpeed = m_JetskiMovement.m_fMinimumSpeed;
			}
		}

		// Register Objectives
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			ProcessObjectives(Enums.eRaceObjective.NO_COLLISIONS);
			ProcessObjectives(Enums.eRaceObjective.COMPENSATION_RACE);

			// Save Stat
			Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.DESTRUCTIBLES_HIT, 1.0f);
		}
	}

	/// <summary>
	/// Starts a wobble pushing away from the obstacle, with a brief white flash. Example: bounds X
	/// 2..4 and player at 2.3 (left of centre): (2.3 + 0.5) − 2 = 0.8, direction −1, so the push
	/// goes left. Humans also shift their target one unit that way.
	/// </summary>
	private void WobbleCollision(Bounds bounds, float fWobbleMultiplier = 1f)
	{
		if (IsInvinsible() == true)
		{
			return;
		}

		m_fWobbleTimer = 0.0f;
		m_bWobbling = true;
		m_fWhiteoutOffTimer = 0.1f;
		SetWhiteout(0.5f);

		// Wobble On Jetski
		m_Jetski.PlayDizzyEffect(true);

		// Calculate Collision
		float fBestMinDistance = 0f;
		if (m_PlayerPosition.x < bounds.center.x)
		{
			fBestMinDistance = (m_PlayerPosition.x + 0.5f) - bounds.min.x;
		}
		else
		{
			fBestMinDistance = (m_PlayerPosition.x - 0.5f) - bounds.max.x;
		}

		// Process Direction & Strength
		float fDirection = -Mathf.Sign(fBestMinDistance);
		m_fWobbleVelocity = m_JetskiMovement.m_fMaxHorizontalSpeed * fDirection * fWobbleMultiplier;

		// Dodgem Ability Gain
		if (m_fDodgem_SpeedBoost != 0f)
		{
			AddSpeedBoost(m_fDodgem_SpeedBoost);
			m_Jetski.PlayAbilityEffect(true);
		}

		// Human Only
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			// Move Player In Desired Direction
			m_TargetPosition.x += fDirection;

			// Clamp Player To Window
			m_TargetPosition.x = Mathf.Clamp(m_TargetPosition.x, -m_fHalfPlaySpace, m_fHalfPlaySpace);

			// Register Obectives
			ProcessObjectives(Enums.eRaceObjective.NO_COLLISIONS);
			ProcessObjectives(Enums.eRaceObjective.COMPENSATION_RACE);
		}
	}

	/// <summary>
	/// Pinata drops. Random.Range on ints excludes the maximum. Each coin bounces from 2 units
	/// ahead to an offset from the angle and distance bags, height 10 percent of distance; angle
	/// 0.5 and distance 27 give about 0.24 sideways, 27 ahead, height 2.7.
	/// </summary>
	private void DropCoins()
	{
		// No Coins
		if (m_fPinata_MinCoinsPerCollision == 0f)
		{
			return;
		}

		int nCoins = UnityEngine.Random.Range((int)m_fPinata_MinCoinsPerCollision, (int)m_fPinata_MaxCoinsPerCollision);
		cSpawnableObject.sObjectBounce bounce = new cSpawnableObject.sObjectBounce();
		cSpawnableObject coin;
		Vector3 spawnPoint = m_Transform.position + (FWD * 2.0f);

		for (int i = 0; i < nCoins; i++)
		{
			// Spawn Coin
			bounce.m_StartPosition = spawnPoint;
			coin = Main.TrackManager.SpawnFurniturePiece(eObjectTypes.PICKUP_GOLD_COIN_01, bounce.m_StartPosition);

			// Calculate Angle & Distance
			float fAngle = m_DropCoins_AngleBag.GetNext();
			float fDistance = m_DropCoins_DistanceBag.GetNext();
			Vector3 relativeOffset = new Vector3(Mathf.Sin(fAngle * Mathf.Deg2Rad) * fDistance, 0f, Mathf.Cos(fAngle * Mathf.Deg2Rad) * fDistance);

			// Set bounce
			bounce.m_TargetPosition = bounce.m_StartPosition + relativeOffset;
			bounce.m_fHeight = fDistance * 0.1f;
			bounce.m_BounceCurve = Main.TweakablesManager.m_ObjectBounceCurve;
			bounce.m_fDuration = UnityEngine.Random.Range(0.75f, 2f);
			coin.m_ObjectBounce = bounce;

			coin.enabled = true;
		}
	}

	/// <summary>
	/// Rewards coins only when the type is the race's active objective. Humans update a stat
	/// counter for the active objective, shown afterwards on the objectives counter. NO_COLLISIONS
	/// instead takes coins from the human's total.
	/// </summary>
	public void ProcessObjectives(Enums.eRaceObjective type)
	{
		// Determine rewards
		float fAccelerationReward = 0f;
		int nCoinReward = 0;
		int nObjectiveCounters = 0;

		// Find if objective is primary objective
		bool bIsRaceObjective = (type == m_ActiveRaceObjective);
		bool bIsHuman = (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3);

		// Process Objective Rewards
		switch (type)
		{
			case Enums.eRaceObjective.LUGGAGE_LIFTERS:
			{
				// Humans
				if (bIsHuman == true)
				{
					// Secondary objectives counter and rewards
					if (bIsRaceObjective == true)
					{
						// Update Stats
						nObjectiveCounters = (int)Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.LUGGAGE_DESTROYED_COINS, 1f);
						Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.LUGGAGE_UPGRADE_COINS, nCoinReward);
					}
					else
					{
						// Update Stats
						Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.LUGGAGE_UPGRADE_COINS, nCoinReward);
					}
				}

				// If it is race objective
				if (bIsRaceObjective == true)
				{
					nCoinReward += Main.TweakablesManager.m_nLuggageLiftersReward;
				}

				break;
			}

			case Enums.eRaceObjective.FRUIT_PUNCH:
			{
				// Humans
				if (bIsHuman == true)
				{
					// Secondary objectives counter and rewards
					if (bIsRaceObjective == true)
					{
						// Update Stats
						nObjectiveCounters = (int)Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.FRUIT_DESTROYED_COINS, 1f);
						Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.FRUIT_UPGRADE_COINS, nCoinReward);
					}
					else
					{
						// Update Stats
						Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.FRUIT_UPGRADE_COINS, nCoinReward);
					}
				}

				// If it is race objective
				if (bIsRaceObjective == true)
				{
					nCoinReward += Main.TweakablesManager.m_nFruitPunchReward;
				}

				break;
			}

			case Enums.eRaceObjective.RUBBER_RAMPAGE:
			{
				// Humans
				if (bIsHuman == true)
				{
					// Secondary objectives counter and rewards
					if (bIsRaceObjective == true)
					{
						// Update Stats
						nObjectiveCounters = (int)Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.INFLATABLE_DESTROYED_COINS, 1f);
						Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.INFLATABLE_UPGRADE_COINS, nCoinReward);
					}
					else
					{
						// Update Stats
						Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.INFLATABLE_UPGRADE_COINS, nCoinReward);
					}
				}

				// If it is race objective
				if (bIsRaceObjective == true)
				{
					nCoinReward += Main.TweakablesManager.m_nRubberRampageReward;
				}

				break;
			}

			case Enums.eRaceObjective.AIR_TIME:
			{
				// If it is race objective
				if (bIsRaceObjective == true)
				{
					nCoinReward += Main.TweakablesManager.m_nAirTimeReward;

					// Humans
					if (bIsHuman == true)
					{
						// Update Stats
						nObjectiveCounters = (int)Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.AIR_TIME_COINS, 1f);
					}
				}
				break;
			}

			case Enums.eRaceObjective.NO_COLLISIONS:
			{
				if (bIsHuman == true && bIsRaceObjective == true)
				{
					// Remove coins if collided with
					Main.RaceManager.Coins -= Main.TweakablesManager.m_nNoCollisionsCoinsLostPerCollision;
				}
				break;
			}

			case Enums.eRaceObjective.STUNT_CONTEST:
			{
				if (bIsRaceObjective == true)
				{
					nCoinReward += Main.TweakablesManager.m_nStuntContestReward;

					// Humans
					if (bIsHuman == true)
					{
						// Update Stats
						nObjectiveCounters = (int)Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.STUNTS_COINS, 1f);
					}
				}
				break;
			}

			case Enums.eRaceObjective.COMPENSATION_RACE:
			{
				if (bIsRaceObjective == true)
				{
					nCoinReward += Main.TweakablesManager.m_nCompensationRaceReward;
				}
				break;
			}

			case Enums.eRaceObjective.SPEED_DEMONS:
			{
				if (bIsRaceObjective == true)
				{
					nCoinReward += Main.TweakablesManager.m_nSpeedDemonsReward;

					// Humans
					if (bIsHuman == true)
					{
						// Update Stats
						nObjectiveCounters = (int)Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.SPEED_DEMONS_COINS, 1f);
					}
				}
				break;
			}
		}

		// Apply Speed Boost
		if (fAccelerationReward > 0f)
		{
			AddSpeedBoost(fAccelerationReward);
		}

		// Apply Coins
		if (nCoinReward > 0)
		{
			CollectCoins(nCoinReward, m_Transform.localPosition);
		}

		// Update Counter
		if (bIsHuman == true && bIsRaceObjective == true)
		{
			Main.UIManager.UpdateText(cTextUpdater.eText.OBJECTIVES_COUNTER, nObjectiveCounters);
		}
	}

	/// <summary>
	/// Enables racing movement, plays the race animation and starts the engine sound.
	/// </summary>
	public void StartRacing()
	{
		m_bRacing = true;
		PlayAnimation(ANIM_RACE);
		m_NamePlate.FadeOut();

		// Particles
		m_Jetski.PlayStartLineEffect(false);

		// Play Idle Sound
		if (m_JetskiSounds != null)
		{
			m_JetskiSounds.StartEngine();
		}
	}

	/// <summary>
	/// Zeroes forward and sideways motion and locks X/Z position, so only vertical movement
	/// remains. A dive in progress is abandoned and the body moved to height 0. Every powerup is
	/// switched off.
	/// </summary>
	public void StopRacing()
	{
		if (m_DiveState != Enums.eJetskiDiveState.INACTIVE)
		{
			m_DiveState = Enums.eJetskiDiveState.INACTIVE;
			m_RigidbodyVelocity.y = 0.5f;
			m_Rigidbody.MovePosition(new Vector3(m_Rigidbody.position.x, 0f, m_Rigidbody.position.z));
		}

		m_bRacing = false;
		m_RigidbodyVelocity.x = 0f;
		m_RigidbodyVelocity.z = 0f;
		m_Rigidbody.velocity = m_RigidbodyVelocity;
		m_Rigidbody.constraints = m_RigidbodyDeathConstraints;
		m_CharacterEulerAngles.y = 0f;
		m_CharacterEulerAngles.z = 0f;
		m_MeshHolder.localEulerAngles = m_CharacterEulerAngles;

		// Deactivate Powerups
		SetPowerupActive(Enums.ePowerups.GLIDER, false);
		SetPowerupActive(Enums.ePowerups.SUBMARINE, false);
		SetPowerupActive(Enums.ePowerups.MAGNET, false);
		SetPowerupActive(Enums.ePowerups.DOUBLE_COINS, false);

		// Stop Engine Sound
		if (m_JetskiSounds != null)
		{
			m_JetskiSounds.StopEngine();
		}

		// Particles
		m_Jetski.PlayGrowEffect(false);
	}

	public bool IsRacing()
	{
		return m_bRacing;
	}

	/// <summary>
	/// Ignored while invincible. Reports AI deaths to the human's controller, flashes white, stops
	/// racing, plays the chosen death blend and ends the race when this is the human controller.
	/// </summary>
	private void Death(int nDeathBlend)
	{
		if (IsInvinsible() == true)
		{
			return;
		}

		// Note AI Death
		if (m_AIPlayer != Enums.eAIPlayers.NOT_SET && m_AIPlayer != Enums.eAIPlayers.AI_3)
		{
			Main.RaceManager.m_PlayerController.AIDied(m_AIPlayer);
		}

		SetWhiteout(0.8f);
		m_fWhiteoutOffTimer = 0.25f;

		// Reset Parent
		if (nDeathBlend != (int)Enums.eDeathAnimations.STUCK && nDeathBlend != (int)Enums.eDeathAnimations.SUDDEN_STOP)
		{
			// Except for stuck and sudden-stop deaths, which attach the camera to the character,
			// the character is moved under the mesh holder.
			m_Character.m_Transform.SetParent(m_MeshHolder);
			m_Character.m_Transform.localPosition = ZERO;
		}
		else
		{
			if (nDeathBlend == (int)Enums.eDeathAnimations.STUCK)
			{
				Main.Camera.AttachPlayer(m_Character.m_Transform, new Vector3(0.0f, -0.8f, 2.2f));
			}
			else
			{
				Main.Camera.AttachPlayer(m_Character.m_Transform, new Vector3(0.4f, -0.8f, 3.0f));
			}
		}

		m_Character.m_Transform.localEulerAngles = ZERO;

		StopRacing();

		// Animation
		m_Character.m_Animator.SetFloat(ANIM_DEATH_BLEND, nDeathBlend);
		m_Jetski.m_Animator.SetFloat(ANIM_DEATH_BLEND, nDeathBlend);
		PlayAnimation(ANIM_DEATH);

		// Deactivate Powerups
		if (m_nActivePowerups > 0)
		{
			if (IsPowerupActive(Enums.ePowerups.GLIDER) == true)
			{
				SetPowerupActive(Enums.ePowerups.GLIDER, false);
			}

			if (IsPowerupActive(Enums.ePowerups.DOUBLE_COINS) == true)
			{
				SetPowerupActive(Enums.ePowerups.DOUBLE_COINS, false);
			}

			if (IsPowerupActive(Enums.ePowerups.MAGNET) == true)
			{
				SetPowerupActive(Enums.ePowerups.MAGNET, false);
			}
		}

		bool bSurvivalRace = Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SURVIVAL_RACE;
		if (bSurvivalRace && (m_AIPlayer == Enums.eAIPlayers.NOT_SET))
		{
			// Survival place for the human is 3 minus the AIs already out: none out gives 3rd, one
			// gives 2nd.
			m_nFinishPosition = 1 - m_AIDied.Count + 2;
		}
		else
		{
			m_nFinishPosition = 0;
		}
		if (Main.RaceManager.m_PlayerController == this)
		{
			Main.RaceManager.RaceComplete(bSurvivalRace);
		}

		// Effects
		m_Jetski.PlayFinishLineEffect(true);
		m_Jetski.PlayFinishLine2Effect(true);
		m_Jetski.PlayWakeEffect(false);
		m_Jetski.PlaySprayEffect(0f);
		m_Jetski.PlaySpeedboostEffect(false);
		m_Jetski.PlayDizzyEffect(false);

		// Perk Interface
		Main.GameplayScreen.AIDied(m_AIPlayer);

		// Sounds
		if (m_JetskiSounds != null)
		{
			// Sound variant is the blend minus 1.
			int nDeathType = nDeathBlend - 1;
			m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.DEATH, 0f, nDeathType);
		}
	}

	/// <summary>
	/// Runs on the human's controller. Duplicates are ignored; in survival races a second distinct
	/// death ends the race with the human first.
	/// </summary>
	public void AIDied(Enums.eAIPlayers aiPlayer)
	{
		if (m_AIDied.Contains(aiPlayer) == false)
		{
			m_AIDied.Add(aiPlayer);
		}

		// End race if we should
		if (Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SURVIVAL_RACE && m_AIDied.Count > 1)
		{
			EndSurvivalRace();

			Main.RaceManager.RaceComplete(true);
		}
	}

	/// <summary>
	/// Hands the human object to autoplay with perpetual invincibility; 3 − 2 gives first place.
	/// </summary>
	private void EndSurvivalRace()
	{
		SetOpacity(1f);
		m_Jetski.PlaySpeedboostEffect(false);
		AddAiComponent();
		m_bPerpetualInvincibility = true;
		m_nFinishPosition = 1 - m_AIDied.Count + 2;
		Main.Camera.LeaveTarget();
	}

	/// <summary>
	/// Stops racing, takes the place from the race manager and plays a happy, neutral or sad finish
	/// with variant 0 or 1, since Random.Range on ints excludes 2.
	/// </summary>
	private void CrossFinishLine()
	{
		m_bCrossedFinishLine = true;
		SetOpacity(1f);
		m_Jetski.PlaySpeedboostEffect(false);
		StopRacing();

		// Animation
		float fRandomAnimation = UnityEngine.Random.Range(0, 2);

		// Handle cPlayerAI Position
		m_nFinishPosition = Main.RaceManager.CrossedFinishLine (m_AIPlayer);

		// Animate
		if (m_nFinishPosition == 1)
		{
			m_Character.m_Animator.SetFloat(ANIM_FINISH_HAPPY_BLEND, fRandomAnimation);
			m_Jetski.m_Animator.SetFloat(ANIM_FINISH_HAPPY_BLEND, fRandomAnimation);
			PlayAnimation(ANIM_FINISH_HAPPY);
		}
		else if (m_nFinishPosition == 2)
		{
			m_Character.m_Animator.SetFloat(ANIM_FINISH_NEUTRAL_BLEND, fRandomAnimation);
			m_Jetski.m_Animator.SetFloat(ANIM_FINISH_NEUTRAL_BLEND, fRandomAnimation);
			PlayAnimation(ANIM_FINISH_NEUTRAL);
		}
		else
		{
			m_Character.m_Animator.SetFloat(ANIM_FINISH_SAD_BLEND, fRandomAnimation);
			m_Jetski.m_Animator.SetFloat(ANIM_FINISH_SAD_BLEND, fRandomAnimation);
			PlayAnimation(ANIM_FINISH_SAD);
		}

		m_CharacterEulerAngles = ZERO;
		m_CharacterTargetEulerAngles = ZERO;
		m_MeshHolder.localEulerAngles = m_CharacterEulerAngles;

		// Effects
		m_Jetski.PlayFinishLineEffect(true);
		m_Jetski.PlayFinishLine2Effect(true);
		m_Jetski.PlayWakeEffect(false);
		m_Jetski.PlaySprayEffect(0f);
		m_Jetski.PlaySpeedboostEffect(false);
		m_Jetski.PlayAbilityEffect(false);

		// Sounds
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.FINISH_LINE);
		}

		// Process Scale
		SetJetskiScale(Enums.eJetskiScale.NORMAL, this.GetShrinkGrowTime());
	}

	/// <summary>
	/// AI entry point for the lane target; only X is used.
	/// </summary>
	public void SetTarget(Vector3 target)
	{
		// Target Player (Within Track Mesh)
		m_TargetPosition.x = target.x;
	}

	/// <summary>
	/// Called with the two other racers while racing. Distances are squared. AI fade when close to
	/// anyone: opacity 0 under a squared distance of 2, 1 beyond 4. Thief and Predator ranges are
	/// compared against these squared values.
	/// </summary>
	public void CalculateDistanceFromOtherPlayers(cPlayerController other1, cPlayerController other2)
	{
		if (m_bRacing == false)
		{
			return;
		}

		// Process Distance
		m_fDistanceToPlayer_1 = (other1.m_PlayerPosition - m_PlayerPosition).sqrMagnitude;
		m_fDistanceToPlayer_2 = (other2.m_PlayerPosition - m_PlayerPosition).sqrMagnitude;

		// Detect If Human
		bool bHuman = (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3);

		// Process Opacity
		if (bHuman == false)
		{
			float fNewOpacity = Mathf.InverseLerp(2f, 4f, Mathf.Min(m_fDistanceToPlayer_1, m_fDistanceToPlayer_2));
			SetOpacity(fNewOpacity);
		}

		// Process Thief Ability
		if (m_JetskiAbility == Enums.eJetskiAbilities.THIEF)
		{
			if (m_fDistanceToPlayer_1 < m_fThief_Range)
			{
				// Each rival has its own steal timer; adding the interval keeps leftover time.
				m_fThief_Timer_Player_1 -= Time.deltaTime;
				if (m_fThief_Timer_Player_1 <= 0f)
				{
					// Reset Timer
					m_fThief_Timer_Player_1 += m_fThief_Time;

					// Collect Coin
					CollectCoins(1, other1.m_Transform.localPosition);

					// Save Stat
					if (bHuman == true)
					{
						Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.PICKPOCKET_UPGRADE_COINS, 1.0f);
					}
				}
			}
			if (m_fDistanceToPlayer_2 < m_fThief_Range)
			{
				m_fThief_Timer_Player_2 -= Time.deltaTime;
				if (m_fThief_Timer_Player_2 <= 0f)
				{
					// Reset Timer
					m_fThief_Timer_Player_2 += m_fThief_Time;

					// Collect Coin
					CollectCoins(1, other2.m_Transform.localPosition);

					// Save Stat
					if (bHuman == true)
					{
						Main.SaveDataStats.IncreaseTempStat(cSaveDataComponent_Stats.eStats.PICKPOCKET_UPGRADE_COINS, 1.0f);
					}
				}
			}
		}

		// Process Predator Ability
		else if (m_JetskiAbility == Enums.eJetskiAbilities.PREDATOR)
		{
			// Predator gains its acceleration once per rival in range, so two rivals double it.
			m_fPredator_AppliedAcceleration = 0f;

			// Process Values
			if (m_fDistanceToPlayer_1 < m_fPredator_Range)
			{
				m_fPredator_AppliedAcceleration += m_fPredator_Acceleration;
			}
			if (m_fDistanceToPlayer_2 < m_fPredator_Range)
			{
				m_fPredator_AppliedAcceleration += m_fPredator_Acceleration;
			}

			// Update Jetski Effects
			m_Jetski.PlayAbilityEffect(m_fPredator_AppliedAcceleration > 0f);
		}
	}

	/// <summary>
	/// Invincible from a timer, the perpetual flag, or the biplane climb.
	/// </summary>
	public bool IsInvinsible()
	{
		return (m_fInvincibilityTimer > 0.0f || m_bPerpetualInvincibility == true || m_BiplaneStage == eGliderStages.ASCENT);
	}

	/// <summary>
	/// Counts down timed invincibility and flickers the human's whiteout between 0 and 0.8 every
	/// 0.125 seconds; at expiry the flicker stops and the whiteout clears.
	/// </summary>
	private void ProcessInvinsibility()
	{
		if (IsInvinsible() == false)
		{
			return;
		}

		// Refresh Timer Unless We Have It Perpetually
		if (m_bPerpetualInvincibility == false)
		{
			m_fInvincibilityTimer -= Time.deltaTime;
			if (m_fInvincibilityTimer <= 0.0f)
			{
				m_fInvincibilityWhiteoutTimer = 0.0f;
				m_bInvincibilityWhiteout = false;
				SetWhiteout(0f);
				return;
			}
		}

		// Process S.T.U.D. Flicker (Humans Only)
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			m_fInvincibilityWhiteoutTimer -= Time.deltaTime;
			if (m_fInvincibilityWhiteoutTimer <= 0.0f)
			{
				m_fInvincibilityWhiteoutTimer = 0.125f;

				// Flicker Whiteout
				if (m_bInvincibilityWhiteout)
				{
					m_bInvincibilityWhiteout = false;
					SetWhiteout(0f);
				}
				else
				{
					SetWhiteout(0.8f);
					m_bInvincibilityWhiteout = true;
				}
			}
		}
	}

	/// <summary>
	/// Clears a hit flash once its timer runs out.
	/// </summary>
	private void ProcessWhiteout()
	{
		if (m_fWhiteoutOffTimer > 0.0f)
		{
			m_fWhiteoutOffTimer -= Time.deltaTime;
			if (m_fWhiteoutOffTimer <= 0.0f)
			{
				SetWhiteout(0f);
			}
		}
	}

	/// <summary>
	/// Sets material opacity, skipped during the flicker's white phase unless forced. After the
	/// finish opacity is always 1; unchanged values are not sent again.
	/// </summary>
	private void SetOpacity(float fOpacity, bool bForce = false)
	{
		// Ignore If S.T.U.D.
		if (m_bInvincibilityWhiteout && !bForce)
		{
			return;
		}

		// Ignore If Finished
		if (m_bCrossedFinishLine == true)
		{
			fOpacity = 1.0f;
		}

		// Set Opacity
		if (fOpacity != m_fOpacity || bForce)
		{
			m_fOpacity = fOpacity;
			m_Jetski.SetMaterialOpacity(fOpacity);
			m_Character.SetMaterialOpacity(fOpacity);
		}
	}

	/// <summary>
	/// Caches the value so materials update only on change.
	/// </summary>
	private void SetWhiteout(float fWhiteout)
	{
		if (fWhiteout != m_fWhiteout)
		{
			m_fWhiteout = fWhiteout;
			m_Jetski.SetMaterialWhiteness(fWhiteout);
			if (m_Character != null)
			{
				m_Character.SetMaterialWhiteness(fWhiteout);
			}
		}
	}

	/// <summary>
	/// Returns the jetski to physics after a waterslide, with the steering target at the current
	/// lane. The short radial attack block stops the landing from starting an attack.
	/// </summary>
	public void UnattachFromWaterslide()
	{
		if (m_bOnWaterslide == false)
		{
			return;
		}

		m_bOnWaterslide = false;
		m_WaterslidePlayerHolder = null;
		m_Rigidbody.useGravity = true;
		m_Rigidbody.isKinematic = false;
		m_TargetPosition.x = m_PlayerPosition.x;
		m_Transform.eulerAngles = ZERO;

		// Reset Radial Attack
		m_fIgnoreRadialAttackTimer = 0.1f;
	}

	/// <summary>
	/// Restores physics, stores the launch speed for FixedUpdate to apply once, resumes the game
	/// camera and adds the exit boost.
	/// </summary>
	public void UnattachFromPinballBumper(float fExitSpeedBoost, float fJumpSpeed)
	{
		if (m_bOnPinballBumper == false)
		{
			return;
		}

		m_PinballBumperPlayerHolder = null;
		m_Rigidbody.useGravity = true;
		m_Rigidbody.isKinematic = false;
		m_TargetPosition.x = m_PlayerPosition.x;
		m_Transform.eulerAngles = ZERO;
		m_fPinballJumpSpeed = fJumpSpeed;
		m_bOnPinballBumper = false;

		// Process Exit
		Main.Camera.ResumeGameCamera();
		AddSpeedBoost(fExitSpeedBoost);

		// Reset Radial Attack
		m_fIgnoreRadialAttackTimer = 0.1f;
	}

	/// <summary>
	/// Prepares this racer for a new race: clears motion, boosts, states and powerups, rebuilds the
	/// character and jetski, pulls abilities, sets the race type's scale and waits at the start.
	/// The argument becomes the starting local X. During the racing introduction the human goes on
	/// autoplay and starts racing at once.
	/// </summary>
	public void ResetPlayer(int x)
	{
		// Reset race logic flows
		m_bRacing = false;

		// Detect The Status Of The FTUE
		m_bFTUE_RacingIntroductionInputRequired = (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION) == false);

		// Competitive Racing
		m_bFTUE_CompetitiveRace = (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01) == false || Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02) == false);

		// Speed Start Details
		m_bSpeedStartBoostApplied = m_bFTUE_RacingIntroductionInputRequired;
		// The speed start counts as applied while the introduction is pending, so movement can
		// begin without one.
		m_bSpeedStartInputRecieved = false;
		m_CurrentSpeedStartState = Enums.eSpeedStartStates.NOT_REGISTERING_INPUT;

		m_bCrossedFinishLine = false;
		m_nFinishPosition = -1;
		m_bPerpetualInvincibility = false;
		m_fInvincibilityTimer = 0.0f;
		m_fInvincibilityWhiteoutTimer = 0.0f;
		m_bInvincibilityWhiteout = false;
		m_Rigidbody.constraints = m_RigidbodyRaceConstraints;
		m_RigidbodyVelocity.x = 0.0f;
		m_RigidbodyVelocity.y = 0.0f;
		m_RigidbodyVelocity.z = 0.0f;
		m_Rigidbody.velocity = m_RigidbodyVelocity;
		m_CharacterEulerAngles.x = 0.0f;
		m_CharacterEulerAngles.y = 0.0f;
		m_CharacterEulerAngles.z = 0.0f;
		m_MeshHolder.localEulerAngles = m_CharacterEulerAngles;
		m_TargetPosition.x = 0.0f;
		m_TargetPosition.y = 0.5f;
		m_TargetPosition.z = 0.0f;		
		m_PlayerPosition.x = x;
		m_PlayerPosition.y = 1.0f;
		m_PlayerPosition.z = 0.0f;
		m_Transform.localPosition = m_PlayerPosition;
		m_fSpeedBoosts.Clear();
		m_SpeedBoostTimers.Clear();
		m_SpeedBoostCurveTypes.Clear();
		m_fWobbleTimer = 0.0f;
		m_fWobbleVelocity = 0.0f;
		m_bWobbling = false;
		m_CorkscrewState = Enums.eJetskiCorkscrewState.INACTIVE;
		m_DiveState = Enums.eJetskiDiveState.INACTIVE;
		m_fSpeedDemonTimer = 0f;

		// Record active objective
		m_ActiveRaceObjective = Main.RaceManager.GetRaceObjective();

		// Prepare Character & Jetski
		PrepareCharacterAndJetski();

		// Race start blend 1 while the speed start is preset, -1 otherwise.
		if (m_bSpeedStartBoostApplied == true)
		{
			m_Character.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 1.0f);
			m_Jetski.m_Animator.SetFloat(ANIM_RACESTART_BLEND, 1.0f);
		}
		else
		{
			m_Character.m_Animator.SetFloat(ANIM_RACESTART_BLEND, -1.0f);
			m_Jetski.m_Animator.SetFloat(ANIM_RACESTART_BLEND, -1.0f);
		}

		PlayAnimation(ANIM_RACESTARTIDLE);
		SetOpacity(1f, true);
		SetWhiteout(0f);

		// Reset context sensitive logic flows
		m_bInAir = false;
		m_bInShrinkGrowGate = false;
		m_bRaceStartDampen = true;
		m_bTriggerTrampoline = false;
		m_ApproachingTrampoline = null;
		m_TrampolinesInRange.Clear();
		m_NextSlalomGate = null;
		m_fPinballJumpSpeed = 0f;
		// Reset before the final SetJetskiScale call so entering a giant race starts the grow
		// effect.
		m_JetskiScale = Enums.eJetskiScale.NORMAL;

		// Reset Radial Attack
		m_fIgnoreRadialAttackTimer = 0.0f;
		m_fIgnoreJousterTimer = 0.0f;

		// Refresh Death Rank Order
		m_AIDied.Clear();

		// Jetski Effects
		m_Jetski.PlayWakeEffect(false);
		m_Jetski.PlaySprayEffect(0f);
		m_Jetski.PlaySpeedboostEffect(false);
		m_Jetski.PlayStartLineEffect(true);
		m_Jetski.PlayFinishLineEffect(false);
		m_Jetski.PlayFinishLine2Effect(false);
		m_Jetski.PlayAbilityEffect(false);
		m_Jetski.PlayDizzyEffect(false);
		m_Character.PlayBootEffects(false);

		// Reset logic flow powerup flags
		SetPowerupActive(Enums.ePowerups.GLIDER, false);
		SetPowerupActive(Enums.ePowerups.SUBMARINE, false);
		SetPowerupActive(Enums.ePowerups.MAGNET, false);
		SetPowerupActive(Enums.ePowerups.DOUBLE_COINS, false);

		// Disable Powerup Interface
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			Main.GameplayScreen.DeactivatePowerupIcon(Enums.ePowerups.GLIDER, true);
			Main.GameplayScreen.DeactivatePowerupIcon(Enums.ePowerups.SUBMARINE, true);
			Main.GameplayScreen.DeactivatePowerupIcon(Enums.ePowerups.MAGNET, true);
			Main.GameplayScreen.DeactivatePowerupIcon(Enums.ePowerups.DOUBLE_COINS, true);
		}

		// Reset Jetski Powerups
		m_Jetski.m_Glider.ForceClose();
		m_Jetski.m_SubmarineObject.ForceClose();

		// Reset jetski
		m_CapsuleCollider.gameObject.layer = m_nLayer;

		// Reset Radial Attack
		m_RadialAttack.SetActive(false);

		// Reset Biplane
		if (m_BiplaneStage != eGliderStages.NONE)
		{
			m_fBiplane_Timer = 0.0f;
			m_BiplaneStage = eGliderStages.NONE;
			m_fBiplaneYVelocity = 0.0f;
			m_Jetski.m_BiplaneWings.TriggerDeactivate();
		}

		// Reset Waterslide
		if (m_bOnWaterslide == true)
		{
			m_bOnWaterslide = false;
			m_WaterslidePlayerHolder = null;
			m_Rigidbody.useGravity = true;
			m_Rigidbody.isKinematic = false;
		}

		// Reset PinballBumper
		if (m_bOnPinballBumper == true)
		{
			m_bOnPinballBumper = false;
			m_PinballBumperPlayerHolder = null;
			m_Rigidbody.useGravity = true;
			m_Rigidbody.isKinematic = false;
		}

		// Pull Jetski Attributes
		PullJetskiAttributes();
		// PullJetskiAttributes needs the character built above, for its ability.
		m_Jetski.InitAbilityEffect(m_JetskiAbility);

		// Reset Magnet Size
		if (m_fMagneticHullMulitplier == 0f)
		{
			// The magnet collider returns to its idle size for the new race.
			m_MagnetCollider.size = m_MagnetSize;
			m_MagnetCollider.center = m_MagnetCenter;
		}
		else
		{
			m_MagnetCollider.size = m_MagneticHullSize * m_fMagneticHullMulitplier;
			m_MagnetCollider.center = m_MagneticHullCenter;
			m_MagnetTransform.gameObject.SetActive(true);
		}

		ProcessAdditionalColliders();

		// If Default Human Player Still In The Racing Introduction FTUE
		if ((m_AIPlayer == Enums.eAIPlayers.NOT_SET) && (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION) == false))
		{
			AddAiComponent();
			StartRacing();
		}

		// If Default AI Player Attached To Touch
		else if (m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			// An object left on autoplay returns to human control.
			RemoveAiComponent();
		}

		// If Not Default Player
		if (m_AIPlayer == Enums.eAIPlayers.AI_1 || m_AIPlayer == Enums.eAIPlayers.AI_2)
		{
			// AI racers stay hidden until SetPlayerVisible shows them.
			SetPlayerVisible(false);
		}

		// Centre Pointer
		Main.GameplayScreen.UpdatePointer(0.5f);

		// Toggle Pre Race Sound
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET)
		{
			if(Main.RaceManager.m_RaceState == cRaceManager.eRaceStates.INITIALISING && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION) == true)
			{
				Main.AudioManager.TryPlaySound(cAudioManager.eSound.PRE_RACE_REV);
			}
		}

		// Prepare Motor Sounds
		if (m_JetskiSounds != null)
		{
			m_JetskiSounds.StopEngine();
		}

		// Set Scale
		if (Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.GIANT)
		{
			m_DefaultJetskiScale = Enums.eJetskiScale.GIANT;
		}
		else if (Main.SaveDataPlayer.CurrentRaceType == Enums.eRaceTypes.SMALL)
		{
			m_DefaultJetskiScale = Enums.eJetskiScale.SMALL;
		}
		else
		{
			m_DefaultJetskiScale = Enums.eJetskiScale.NORMAL;
		}
		// The default scale is applied instantly.
		SetJetskiScale(m_DefaultJetskiScale);
	}

	/// <summary>
	/// Puts the human object on autoplay: its identity becomes AI_3 so human-only branches still
	/// run, and an AI component is added.
	/// </summary>
	private void AddAiComponent()
	{
		m_AIPlayer = Enums.eAIPlayers.AI_3;
		this.gameObject.AddComponent<cAI>();
		Main.AIManager.m_bAutoPlay = true;
	}

	/// <summary>
	/// Returns the human object to touch control and removes its AI component.
	/// </summary>
	private void RemoveAiComponent()
	{
		m_AIPlayer = Enums.eAIPlayers.NOT_SET;
		cAI aiComponent = this.gameObject.GetComponent<cAI>();
		if (aiComponent != null)
		{
			Destroy(aiComponent);
		}

		Main.AIManager.m_bAutoPlay = false;
	}

	/// <summary>
	/// Fires the same trigger on the character and jetski animators.
	/// </summary>
	private void PlayAnimation(int trigger)
	{
		m_Character.m_Animator.SetTrigger(trigger);
		m_Jetski.m_Animator.SetTrigger(trigger);
	}

	/// <summary>
	/// A swipe cached just before the trigger is performed now; otherwise swipes in the next 0.5
	/// seconds will stunt.
	/// </summary>
	private void SetStuntAvailable()
	{
		// If we've cached a stunt successfully, get it done
		if (m_fCacheStuntTimer > 0f)
		{
			Stunt(m_CachedStuntSwipe);
			m_fCacheStuntTimer = 0f;
		}

		// Otherwise, allow stunts for a bit
		else
		{
			m_fStuntAvailableTimer = 0.5f;
		}
	}

	/// <summary>
	/// No stunts in the glider. Clearing the land trigger first stops a pending landing from
	/// playing over the stunt.
	/// </summary>
	private void Stunt(Enums.eStuntSwipeDirections direction)
	{
		if (IsPowerupActive(Enums.ePowerups.GLIDER) == true)
		{
			return;
		}

		// Reset The Land Trigger To Avoid Double Animation Pops, Cringe!!!
		m_Character.m_Animator.ResetTrigger(ANIM_LAND);
		m_Jetski.m_Animator.ResetTrigger(ANIM_LAND);
		
		int stuntDirection = Main.AnimationManager.GetStuntAnimation(direction);
		m_Character.m_Animator.SetFloat(ANIM_STUNT_BLEND, stuntDirection);
		m_Jetski.m_Animator.SetFloat(ANIM_STUNT_BLEND, stuntDirection);
		PlayAnimation(ANIM_STUNT);
		m_fStuntAvailableTimer = 0f;

		// Register Objective
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			ProcessObjectives(Enums.eRaceObjective.STUNT_CONTEST);
		}
	}

	/// <summary>
	/// Remembers a swipe for m_fCacheStuntTime seconds.
	/// </summary>
	private void CacheStuntSwipe(Enums.eStuntSwipeDirections direction)
	{
		// Cache A Stunt
		m_fCacheStuntTimer = m_fCacheStuntTime;
		m_CachedStuntSwipe = direction;
	}

	/// <summary>
	/// Landing starts an Anvil radial attack only while racing, outside the ignore window and not
	/// diving.
	/// </summary>
	private void PlayLandAnimation()
	{
		PlayAnimation(ANIM_LAND);

		// SOUND PLAY
		if (m_JetskiSounds != null)
		{
			m_JetskiSounds.PlaySound(cJetskiSounds.eSounds.JETSKI_LAND);
		}

		// Determine Radial Attack
		if (m_bRacing == true && m_bRadialAttack == true && m_fIgnoreRadialAttackTimer <= 0f && m_DiveState == Enums.eJetskiDiveState.INACTIVE)
		{
			Main.RaceManager.StartRadialAttack(m_AIPlayer);
		}

		m_Character.PlayBootEffects(false);
	}

	/// <summary>
	/// Jump animation plus boot effects, which PlayLandAnimation turns off.
	/// </summary>
	private void PlayJumpAnimation()
	{
		PlayAnimation(ANIM_JUMP);
		m_Character.PlayBootEffects(true);
	}

	/// <summary>
	/// Variants 0..3 if this racer is left of the passing X, 4..7 otherwise.
	/// </summary>
	public void PlayOvertakeAnimation(float fPlayerPastX)
	{
		// Play Animation
		m_Character.m_Animator.SetTrigger(ANIM_OVERTAKE);

		// Determine Direction
		float character = -1f;
		if (m_PlayerPosition.x < fPlayerPastX)
		{
			character = UnityEngine.Random.Range(0, 4);
		}
		else
		{
			character = UnityEngine.Random.Range(4, 8);
		}
		m_Character.m_Animator.SetFloat(ANIM_OVERTAKE_BLEND, character);
	}

	/// <summary>
	/// Sends the world height to the shadow material, offsets the shadow and radial attack locally
	/// by minus that height, and gives the floor collider a local Z equal to the player's world Z.
	/// </summary>
	private void ProcessAdditionalColliders()
	{
		// Shadow Renderer & Material Read Property
		Vector3 playerVector = m_Transform.position;
		Vector3 fIsolatedHeightVector = playerVector;
		m_ShadowRenderer.material.SetFloat(m_nShadowRendererHeightProperty, fIsolatedHeightVector.y);

		// Shadow Position
		fIsolatedHeightVector.x = 0f;
		fIsolatedHeightVector.y = -fIsolatedHeightVector.y;
		fIsolatedHeightVector.z = 0f;
		m_ShadowRenderer.transform.localPosition = fIsolatedHeightVector;

		// cRadialAttack Position
		m_RadialAttack.transform.localPosition = fIsolatedHeightVector;

		// Jetski Floor Collider Position
		fIsolatedHeightVector = playerVector;
		fIsolatedHeightVector.x = 0f;
		fIsolatedHeightVector.y = 0f;
		m_FloorCollider.localPosition = fIsolatedHeightVector;
	}

	/// <summary>
	/// Current values for a debug readout.
	/// </summary>
	public void GetDebugJetskiValues(out float currentSpeed, out float targetSpeed, out bool inAir, out float currentAcc, out float targetAcc, out float boost)
	{
		currentSpeed = m_fSpeed;
		targetSpeed = GetMaximumSpeed();
		inAir = m_bInAir;
		currentAcc = m_fAcceleration;
		targetAcc = m_JetskiMovement.m_fAcceleration;
		boost = m_fCurrentTotalSpeedBoost;
	}

	/// <summary>
	/// Forward velocity over the maximum, clamped 0..1.
	/// </summary>
	public float GetSpeedPercentage()
	{
		return Mathf.Clamp(m_RigidbodyVelocity.z / GetMaximumSpeed(), 0.0f, 1.0f);
	}

	public float GetSpeed()
	{
		return m_RigidbodyVelocity.z;
	}

	/// <summary>
	/// Humans report their actual forward velocity; AI divide out the lead limit.
	/// </summary>
	public float GetSpeedForWaterslide()
	{
		// Humans use their actual speed
		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			return m_RigidbodyVelocity.z;
		}

		// AI remove the lead limit
		return m_RigidbodyVelocity.z / m_fAILimitLeadEvaluation;
	}

	/// <summary>
	/// Piggy coins raise the cap for the rest of the race.
	/// </summary>
	public float GetMaximumSpeed()
	{
		return m_JetskiMovement.m_fMaximumSpeed + m_fPiggy_AppliedMaxSpeedIncrease;
	}

	/// <summary>
	/// Showing an AI also sets its name plate and plays its side start animation.
	/// </summary>
	public void SetPlayerVisible(bool bVisible)
	{
		if (m_MeshHolder.gameObject.activeSelf != bVisible)
		{
			m_MeshHolder.gameObject.SetActive(bVisible);
		}

		if (bVisible == true)
		{
			SetupPlayerNameAndFlag();

			// Start Side Animation
			if (m_AIPlayer == Enums.eAIPlayers.AI_1)
			{
				PlayAnimation(ANIM_STARTLEFTSIDE);
			}
			else if (m_AIPlayer == Enums.eAIPlayers.AI_2)
			{
				PlayAnimation(ANIM_STARTRIGHTSIDE);
			}
		}
	}

	/// <summary>
	/// Name plate contents come from the multiplayer player data for this identity.
	/// </summary>
	private void SetupPlayerNameAndFlag()
	{
		cMultiplayerManager.cPlayerData playerData = Main.MultiplayerManager.GetPlayerData(m_AIPlayer);
		m_NamePlate.Setup(playerData, m_AIPlayer);
	}

	public int GetFinishPosition()
	{
		return m_nFinishPosition;
	}

	public void ReturnCharacterToPool()
	{
		if (m_Character != null)
		{
			m_Character.PlayBootEffects(false);
			Main.CharacterManager.ReturnCharacterToPool(m_Character);
		}

		m_Character = null;
	}

	/// <summary>
	/// Reuses the pooled jetski and character when the equipped type is unchanged, returning the
	/// old one to the pool otherwise. The human uses saved equipment; AI use multiplayer player
	/// data. The character is then seated in the jetski's holder.
	/// </summary>
	private void PrepareCharacterAndJetski()
	{
		// Grab Which Ones We Need
		Enums.eCharacter characterEquipped = Enums.eCharacter.NONE;
		Enums.eJetski jetskiEquipped = Enums.eJetski.JETSKI_1;

		if (m_AIPlayer == Enums.eAIPlayers.NOT_SET || m_AIPlayer == Enums.eAIPlayers.AI_3)
		{
			jetskiEquipped = Main.SaveDataPlayer.JetskiEquipped;
			characterEquipped = Main.SaveDataPlayer.CharacterEquipped;
			SetupPlayerNameAndFlag();
		}
		else
		{
			// AI mesh holders are shown here for setup.
			if (m_MeshHolder.gameObject.activeSelf == false)
			{
				m_MeshHolder.gameObject.SetActive(true);
			}

			// Record that they are loaded, remember they are played on a delay until race preparation
			cMultiplayerManager.cPlayerData playerData = Main.MultiplayerManager.GetPlayerData(m_AIPlayer);
			jetskiEquipped = playerData.jetski;
			characterEquipped = playerData.character;
		}

		// Build Jetski
		if (m_Jetski == null || m_Jetski.m_Type != jetskiEquipped)
		{
			if (m_Jetski != null)
			{
				Main.CharacterManager.ReturnJetskiToPool(m_Jetski);
			}

			m_Jetski = Main.CharacterManager.GetJetskiFromPool(jetskiEquipped);
			m_Jetski.transform.SetParent(m_MeshHolder);
			m_Jetski.transform.localScale = new Vector3(1, 1, 1);
			m_Jetski.transform.localPosition = ZERO;
			m_Jetski.transform.localEulerAngles = ZERO;
			m_Jetski.Initialise();
		}

		// Set Race Animator
		m_Jetski.SetRaceAnimator();
		if (m_Jetski.gameObject.activeSelf == false)
		{
			m_Jetski.gameObject.SetActive(true);
		}

		// Build Character
		if (m_Character == null || m_Character.m_Character != characterEquipped)
		{
			if (m_Character != null)
			{
				Main.CharacterManager.ReturnCharacterToPool(m_Character);
			}

			m_Character = Main.CharacterManager.GetCharacterFromPool(characterEquipped);
			m_Character.SetRaceAnimator();
		}

		// Attach Character To Jetski
		m_Character.m_Transform.SetParent(m_Jetski.m_CharacterHolder);
		m_Character.m_Transform.localScale = new Vector3(1, 1, 1);
		m_Character.m_Transform.localPosition = ZERO;
		m_Character.m_Transform.localEulerAngles = m_CharacterJetskiRotation;
		if (m_Character.gameObject.activeSelf == false)
		{
			m_Character.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Seconds reduced for a coin count under Pirate.
	/// </summary>
	public float GetPirateSecondsReduced(int nCoins)
	{
		return (m_fPirate_SecondsPerCoin * nCoins);
	}

	/// <summary>
	/// The grow effect starts on entering GIANT and stops on leaving it. The duration timer
	/// restarts with every change; a positive time blends, zero snaps.
	/// </summary>
	public void SetJetskiScale(Enums.eJetskiScale scale, float time = 0.0f)
	{
		if (scale == Enums.eJetskiScale.GIANT && m_JetskiScale != Enums.eJetskiScale.GIANT)
		{
			m_Jetski.PlayGrowEffect(true);
		}
		else if (m_JetskiScale == Enums.eJetskiScale.GIANT && scale != Enums.eJetskiScale.GIANT)
		{
			m_Jetski.PlayGrowEffect(false);
		}

		m_JetskiScale = scale;
		m_fScaleTimer = time;
		float newScale = GetJetskiScale(scale);
		m_fScaleDurationTimer = Main.TweakablesManager.m_fJetskiScaleDuration;

		if (time > 0.0f)
		{
			LerpJetskiScale(newScale, time);
		}
		else
		{
			SetJetskiScale(newScale);
		}
	}

	public float GetCurrentJetskiScale()
	{
		return m_ScaleHolder.localScale.x;
	}

	/// <summary>
	/// Normal, and any value not listed, is 1.
	/// </summary>
	private float GetJetskiScale(Enums.eJetskiScale scale)
	{
		float fScale = 1f;

		switch (scale)
		{
			case Enums.eJetskiScale.SMALL:
			{
				fScale = Main.TweakablesManager.m_fJetskiSmallScale;
				break;
			}

			case Enums.eJetskiScale.GIANT:
			{
				fScale = Main.TweakablesManager.m_fJetskiLargeScale;
				break;
			}
		}

		return fScale;
	}

	/// <summary>
	/// Applies one uniform scale to the holder, shadow and jetski effects.
	/// </summary>
	private void SetJetskiScale(float scale)
	{
		m_ScaleHolder.localScale = new Vector3(scale, scale, scale);
		m_ShadowRenderer.transform.localScale = m_ShadowScale * scale;

		if (m_Jetski != null)
		{
			m_Jetski.SetEffectsScale(scale);
		}
	}

	/// <summary>
	/// The blend starts from the current visual scale, so an interrupted blend continues without a
	/// jump.
	/// </summary>
	private void LerpJetskiScale(float scale, float time)
	{
		m_fScaleTimer = time;
		m_fScaleTime = time;
		m_fStartScale = m_ScaleHolder.localScale.x;
		m_fEndScale = scale;
	}

	/// <summary>
	/// SmoothStep maps remaining time to an eased 0..1: at the start the scale equals the start
	/// value, at zero the end value. A non-default scale times out only while racing and not
	/// diving.
	/// </summary>
	private void ProcessJetskiScale()
	{
		// Scaling
		if (m_fScaleTimer > 0f)
		{
			m_fScaleTimer = Mathf.Max(m_fScaleTimer - Time.deltaTime, 0.0f);

			// Determine Percent And Process
			float fPercent = Mathf.SmoothStep(1.0f, 0.0f, m_fScaleTimer / m_fScaleTime);
			float fCurrentScale = Mathf.Lerp(m_fStartScale, m_fEndScale, fPercent);

			SetJetskiScale(fCurrentScale);
		}

		// Shrink/Grow Gate Duration
		if (m_JetskiScale != m_DefaultJetskiScale)
		{
			if (Main.TweakablesManager.m_fJetskiScaleDuration > 0f)
			{
				if (m_fScaleDurationTimer > 0f)
				{
					if (m_bRacing == true)
					{
						if (m_DiveState == Enums.eJetskiDiveState.INACTIVE)
						{
							m_fScaleDurationTimer -= Time.deltaTime;
							if (m_fScaleDurationTimer <= 0f)
							{
								SetJetskiScale(m_DefaultJetskiScale, this.GetShrinkGrowTime());
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Time to cross a gate: length over forward speed, so 15 at 30 gives 0.5 seconds; 1 second
	/// when not moving forward.
	/// </summary>
	private float GetShrinkGrowTime()
	{
		if (m_RigidbodyVelocity.z > 0f)
		{
			return Main.TweakablesManager.m_fShrinkGrowGateLength / m_RigidbodyVelocity.z;
		}

		return 1f;
	}

	private bool IsCorkscrewing()
	{
		return (m_CorkscrewState != Enums.eJetskiCorkscrewState.INACTIVE);
	}

	/// <summary>
	/// 0 before the ramp or without one, 1 past it, linear between. Example: centre Z 100 and
	/// length 20 span 90..110, so Z 95 gives 0.25.
	/// </summary>
	private float GetPercentageThroughDiveRamp()
	{
		if (m_DiveCollider != null)
		{
			float diveRampStart = m_DiveCollider.transform.position.z - (m_DiveCollider.bounds.size.z / 2f);
			float diveRampEnd = m_DiveCollider.transform.position.z + (m_DiveCollider.bounds.size.z / 2f);
			if (this.transform.position.z >= diveRampStart)
			{
				if (this.transform.position.z <= diveRampEnd)
				{
					return (this.transform.position.z - diveRampStart) / (diveRampEnd - diveRampStart);
				}

				return 1f;
			}
		}

		return 0f;
	}

	/// <summary>
	/// Keeps the attacker list free of duplicates.
	/// </summary>
	public void SetCanBeRadialAttacked(Enums.eAIPlayers player, bool canBeAttacked)
	{
		if (canBeAttacked == true)
		{
			if (m_CanBeRadialAttacked.Contains(player) == false)
			{
				m_CanBeRadialAttacked.Add(player);
			}
		}
		else
		{
			if (m_CanBeRadialAttacked.Contains(player) == true)
			{
				m_CanBeRadialAttacked.Remove(player);
			}
		}
	}
	#endregion
	#endregion
}
