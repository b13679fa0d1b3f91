using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using I2.Loc.SimpleJSON;

/// <summary>
/// Stores tweakable variables to be used by the game.
/// 
/// Anything that is causing a tick needs to be in this class and available to alter via the backend.
/// 
/// We should try to avoid numbers directly in-game unless it is a 'static' value.
/// </summary>
public class cTweakablesManager : MonoBehaviour
{
    /// <summary>
    /// The number of Coins awarded at the "rate me" screen.
    /// </summary>
    public int m_RateMeRewardAmount;

    [Header("FF Message")]

    /// <summary>
    /// The number of game runs you have completed awarded before offering the FF 'lite' message.
    /// </summary>
    public int m_NumberOfRunsBeforeFFMessage;

    /// <summary>
    /// Should ADs being suppressed by a recent purchase stop the FF message from being displayed?
    /// </summary>
    public bool m_AdPaymentBlocksFFMessage;

    /// <summary>
    /// Should the AI collect coins during races?
    /// </summary>
    public bool m_AICollectsCoins;

    [Header("Dive Ramps")]

    /// <summary>
    /// The Dive Ramp height curve.
    /// </summary>
    public AnimationCurve m_DiveRampHeight;

    [Header("Jellyfish")]

    /// <summary>
    /// The height is local units the jellyfish will move to during its move sequence.
    /// </summary>
    public AnimationCurve m_JellyfishMovement;

    /// <summary>
    /// The amount of spin either side that the jellyfish will wobble when collected.
    /// </summary>
    public AnimationCurve m_JellyfishWobble;

    /// <summary>
    /// The position range inside the movement the wobble will occur.
    /// </summary>
    public Vector2 m_JellyfishWobbleTimeRange;

    [Header("AI Loadout (remote)")]

    // The amount of randomness to apply to the AIs loadout. It is added on top of the win or lose difference. 1 = maximum
    public int m_AILoadoutRandomness;

    [Header("Object Bounce Curve")]

    /// <summary>
    /// The amount the object will bounce when hit.
    /// </summary>
    public AnimationCurve m_ObjectBounceCurve;

    [Header("UI Button Controllers")]

    /// <summary>
    /// Shared button controller.
    /// </summary>
    public RuntimeAnimatorController m_SharedButtonController;

    /// <summary>
    /// FTUE button controller.
    /// </summary>
    public RuntimeAnimatorController m_FTUEButtonController;

    [Header("Random Race Island")]

    public bool m_bRandomRaceIsland;
    [Header("Hazard Rollout")]

    /// <summary>
    /// The amount of successful races to unlock the powerups
    /// </summary>
    public int m_nSuccessfulRacesToPowerup;

    /// <summary>
    /// The track to play for the powerup intro
    /// </summary>
    public string m_TrackIDForPowerupIntro;

    /// <summary>
    /// The amount of successful races to unlock the waterslide
    /// </summary>
    public int m_nSuccessfulRacesToWaterslide;

    /// <summary>
    /// The track to play for the waterslide intro
    /// </summary>
    public string m_TrackIDForWaterslideIntro;

    /// <summary>
    /// The amount of successful races to unlock the pinball
    /// </summary>
    public int m_nSuccessfulRacesToPinball;

    /// <summary>
    /// The track to play for the pinball intro
    /// </summary>
    public string m_TrackIDForPinballIntro;

    /// <summary>
    /// The amount of successful races to unlock the trampoline
    /// </summary>
    public int m_nSuccessfulRacesToTrampoline;

    /// <summary>
    /// The track to play for the trampoline intro
    /// </summary>
    public string m_TrackIDForTrampolineIntro;

    /// <summary>
    /// The amount of successful races to unlock the slalom
    /// </summary>
    public int m_nSuccessfulRacesToSlalom;

    /// <summary>
    /// The track to play for the slalom intro
    /// </summary>
    public string m_TrackIDForSlalomIntro;

    /// <summary>
    /// The amount of successful races to unlock the shrink grow jumps
    /// </summary>
    public int m_nSuccessfulRacesToShrinkGrow;

    /// <summary>
    /// The track to play for the shrink grow jumps intro
    /// </summary>
    public string m_TrackIDForShrinkGrowIntro;

    /// <summary>
    /// The amount of successful races to unlock the dive jumps
    /// </summary>
    public int m_nSuccessfulRacesToDiveRamp;

    /// <summary>
    /// The track to play for the dive jumps intro
    /// </summary>
    public string m_TrackIDForDiveRampIntro;

    [Header("Speed Modes")]

    /// <summary>
    /// The selected game speed mode.  Set through unity editor prop.
    /// </summary>
    public int m_SpeedMode;

    public int m_CameraMode;

    [Header("Configuration Mode")]

    /// <summary>
    /// Should we only use the local configuration (make sure this is disabled before going live).
    /// </summary>
    public bool m_OnlyUseLocalConfigurations = true;

    [Header("Powerup: Double Coins")]

    /// <summary>
    /// Time that the coins will be doubled for.
    /// </summary>
    public float m_fDoubleCoinsTime = 8f;

    [Header("Powerup: Glider")]

    /// <summary>
    /// Time that the glider will be activated for.
    /// </summary>
    public float m_fGliderTime = 2.5f;

    /// <summary>
    /// The speed increase of the glider boost
    /// </summary>
    public float m_fGliderSpeedBoost = 10f;

    /// <summary>
    /// The ascent curve of the glider
    /// </summary>
    public AnimationCurve m_GliderAscentCurve = new AnimationCurve();

    /// <summary>
    /// The invinsibilty time gained by grabbing the glider
    /// </summary>
    public float m_fGliderInvinsibilityTime = 1.5f;

    [Header("Powerup: Submarine")]

    /// <summary>
    /// The time it takes for the player to decelerate when touching a submarine dispensor.
    /// </summary>
    public float m_fSubmarineIDecelerateTime = 0.4f;

    /// <summary>
    /// The amount of time the player waits before firing the submarine harpoon.
    /// </summary>
    public float m_fSubmarineFDecelerateTime = 0.7f;

    /// <summary>
    /// The amount of time the player sits waiting before launch on the wire.
    /// </summary>
    public float m_fSubmarineWaitTime = 0.66f;

    /// <summary>
    /// The amount of time the player takes to move into position.
    /// </summary>
    public float m_fSubmarineMoveTime = 1.5f;

    /// <summary>
    /// The speed the player travels at during the submarine sequence.
    /// </summary>
    public float m_fSubmarineSpeed = 50f;

    /// <summary>
    /// Amount of time the submarine boost should give the player invincibility.
    /// </summary>
    public float m_fSubmarineInvinsibilityTime = 1.5f;

    [Header("Powerup: Magnet")]

    /// <summary>
    /// How long will the magnet be active for.
    /// </summary>
    public float m_fMagnetTime = 8f;

    /// <summary>
    /// Size of the magnetic field pick up.
    /// </summary>
    public Vector3 m_MagnetSize = new Vector3( 24f, 10f, 25f );

    /// <summary>
    /// The center of the magnetic field pick up.
    /// </summary>
    public Vector3 m_MagnetCenter = new Vector3( 0f, 0f, 7.5f );

    [Header("Speed Boosts")]

    /// <summary>
    /// The default duration of the speed boost
    /// </summary>
    public float m_fDefaultSpeedBoostDuration = 2.5f;

    /// <summary>
    /// The multiplier that is applied to the speed boost over the duration
    /// </summary>
    public AnimationCurve m_SpeedBoostMultiplierCurve = new AnimationCurve();

    /// <summary>
    /// The multiplier that is applied to the pinball bumper over the duration
    /// </summary>
    public AnimationCurve m_PinballBumperSpeedBoostMultiplierCurve = new AnimationCurve();

    [Header("Stunts")]

    /// <summary>
    /// Credit the player 
    /// </summary>
    public float m_fCacheStuntTime = 0.5f;

    [Header("Jetski Scale")]

    /// <summary>
    /// The amount that the players jetski is scaled by when grabbing the small jetski size chest
    /// </summary>
    public float m_fJetskiSmallScale = 0.5f;

    /// <summary>
    /// The amount that the players jetski is scaled by when grabbing the large jetski size chest
    /// </summary>
    public float m_fJetskiLargeScale = 1.33f;

    /// <summary>
    /// The amount that the jetskis is scaled by when going through the shrink / grow gate
    /// </summary>
    public float m_fShrinkGrowGateLength = 8f;

    /// <summary>
    /// The duration that the jetski will be modified for
    /// </summary>
    public float m_fJetskiScaleDuration = 5f;

    /// <summary>
    /// What is the collision scale of the jetski when its a large scale
    /// </summary>
    public float m_fJetskiLargeScaleCollisionSpeedMultiplier = 0.5f;

    /// <summary>
    /// How is the small jetski scale effecting the engine input
    /// </summary>
    public float m_fJetskiSmallScaleEngineMultiplier = 1f;

    /// <summary>
    /// How is the large jetski scale effecting the engine input
    /// </summary>
    public float m_fJetskiLargeScaleEngineMultiplier = 1f;

    [Header("Rate Me")]

    /// <summary>
    /// The number of House Upgrades purchased before we show the first "Rate me" screen.
    /// </summary>
    public int m_NumberOfHouseUpgradesForFirstRateMe = 6;

    /// <summary>
    /// The number of House Upgrades purchased before we show the seconds "Rate me" screen.
    /// </summary>
    public int m_NumberOfHouseUpgradesForSecondRateMe = 11;

    /// <summary>
    /// The number of sessions before you can see the FF message for the first time.
    /// </summary>
    public int m_NumberOfSessionsBeforeFFMessage = 1;

    /// <summary>
    /// The number of sessions before you can see the FF message after an app update.
    /// </summary>
    public int m_NumberOfPostUpdateSessionsBeforeFFMessage = 1;

    /// <summary>
    /// The number of seconds an advert is needs to be get blocked before the FF message is allowed to trigger.
    /// </summary>
    public int m_FFMessageBlockInterstitialTime = 30;

    /// <summary>
    /// The number of seconds the ads will be blocked by the FF message for.
    /// </summary>
    public int m_FFMessageBlockedByAdvertsTime = 10;

    /// <summary>
    /// The number of times the user will see the FF message in a given session.
    /// </summary>
    public int m_FFMessageViewsPerSession = 1;

    /// <summary>
    /// The number of seconds between FF message views.
    /// </summary>
    public int m_FFMessageTimeBetweenViews = 60;

    [Header("Lockers")]

    /// <summary>
    /// The number of times I must lose a race before the locker will give up and let me win.
    /// </summary>
    public int m_NumberOfLockerLossesToCheat = 5;

    [Header("Ads")]

    /// <summary>
    /// The amount of time (seconds) since an advert has been viewed where you can show a popup asking if you want to disable ads.
    /// </summary>
    public int m_DisableAdsPopupTime = 300;

    /// <summary>
    /// The number of times you can watch a video for a "continue from where you loss" race.
    /// </summary>
    public int m_nWatchToContinueAllowedCount = 1;

    /// <summary>
    /// The number of runs before the first interstitial advert.
    /// </summary>
    public int m_nNumberOfRunsBeforeFirstInterstitial = 8;

    [Header("Free Coins")]

    /// <summary>
    /// The first time you enter the level for a FreeCoin popup
    /// </summary>
    public int m_FreeCoinsFirstThreshold = 10;

    /// <summary>
    /// The time you enter the level after you have watched one video for a FreeCoin popup
    /// </summary>
    public int m_FreeCoinsWatchedOneVideoThreshold = 3;

    /// <summary>
    /// The threshold of coins to launch the popup when you get a continue popup
    /// </summary>
    public int m_FreeCoinsContinuingThreshold = 5;

    [Header("Coins")]

    /// <summary>
    /// The amount of Coins that are awarded to every player before they start FTUE.
    /// </summary>
    public int m_nInitialCoins = 5;

    [Header("Chests (remote)")]

    //How long the timer is once the chest is unlocked for.
    public float m_FreeChestTimerSeconds = 14400f;

    //How long the timer is once the all the cards from the treasure map are collected.
    public float m_RaceChestTimerSeconds = 43200f;

    //How many flags are awarded to the player from the game enter position.
    public int m_RaceChestFlagsForFirstPlace = 3;

    //How many flags are awarded to the player from the game enter position.
    public int m_RaceChestFlagsForSecondsPlace = 2;

    //How many flags are awarded to the player from the game enter position.
    public int m_RaceChestFlagsForThirdPlace = 1;

    //The maximum amount of flags the user can collect before the chest becomes available.
    public int m_RaceChestFlagsForChest = 12;

    //The maximum amount of jetskis that can be awarded per chest,  if 0 == no jetski can awarded from the chest.
    public int m_MaxJetskiTypesAwardedPerChest = 3;

    //The amount of cards per island that are added when awarding cards to the user
    public int m_AdditionalCardsPerIsland = 1;

    //The amount of cards with be automatically converted to a jetski on the chest.
    public int m_NewJetskiAfterCards = 12;

    
    [Header("Daily play")]

    //The amount of duplicate cards awarded on day 7,  0 == No Duplicate Cards
    public int m_DailyPlayDay7DuplicateCards = 3;

    //The amount of gems awarded on day 7,  0 == No Gems will be awarded
    public int m_DailyPlayDay7Gems = 50;

    //The number of races before we show the daily play screen when executing a new race.
    public int m_NumberOfRacesBeforeDailyPlay = 4;

    [Header( "Difficulty Settings (remote)" )]

    /// <summary>
    /// The number of finishes the player can enter from the end of the race before the 
    /// </summary>
    [Range( 1, 3 )]
    public int m_nNumberOfRacesTracked = 3;

    /// <summary>
    /// The pattern which governs the difficulty of tracks when played, each track contains a set of difficulty variables which can make the track easier or harder.
    /// </summary>
    public List<cTrackManager.sTrackDifficultyPattern> m_TrackDifficultyPatterns = new List<cTrackManager.sTrackDifficultyPattern>();

    [Header( "Difficulty: AI Furniture Ignore Probability (remote)" )]

    /// <summary>
    /// The amount of difference to apply to the AI after a win
    /// </summary>
    public float m_fDestructibleHazardDifferenceAfterWin = -0.05f;

    /// <summary>
    /// The amount of difference to apply to the AI after a win
    /// </summary>
    public float m_fIndestructibleHazardDifferenceAfterWin = -0.001f;

    /// <summary>
    /// The amount of difference to apply to the AI after a win
    /// </summary>
    public float m_fSlowdownHazardDifferenceAfterWin = -0.02f;

    /// <summary>
    /// The amount of difference to apply to the AI after a win
    /// </summary>
    public float m_fWobbleHazardIDifferencefterWin = -0.02f;

    /// <summary>
    /// The amount of difference to apply to the AI after a win
    /// </summary>
    public float m_fRewardDifferenceAfterWin = -0.05f;

    /// <summary>
    /// The amount of difference to apply to the AI after a win
    /// </summary>
    public float m_fPowerupDifferenceAfterWin = -0.001f;

    /// <summary>
    /// The amount of difference to apply to the AI after a loss
    /// </summary>
    public float m_fDestructibleHazardDifferenceAfterLoss = 0.1f;

    /// <summary>
    /// The amount of difference to apply to the AI after a loss
    /// </summary>
    public float m_fIndestructibleHazardDifferenceAfterLoss = 0.02f;

    /// <summary>
    /// The amount of difference to apply to the AI after a loss
    /// </summary>
    public float m_fSlowdownHazardDifferenceAfterLoss = 0.04f;

    /// <summary>
    /// The amount of difference to apply to the AI after a loss
    /// </summary>
    public float m_fWobbleHazardDifferenceAfterLoss = 0.04f;

    /// <summary>
    /// The amount of difference to apply to the AI after a loss
    /// </summary>
    public float m_fRewardDifferenceAfterLoss = 0.05f;

    /// <summary>
    /// The amount of difference to apply to the AI after a loss
    /// </summary>
    public float m_fPowerupDifferenceAfterLoss = 0.02f;

    [Header( "Boss Race" )]

    /// <summary>
    /// Do I need to win to beat the boss ( feature design was for no )
    /// </summary>
    public bool m_bWinNeededToBeatBoss = true;

    [Header( "Score" )]

    // The amount of points required to unlock additional upgrade slots
    public int[] m_nScoreToUnlockUpgradeSlots = new int[] { 1, 12, 33, 64, 128 };

    [Header("Island Upgrades (remote)")]

    /// <summary>
    /// Tom Island House Upgrade Prices
    /// </summary>
    public int[] m_TomIslandHousePrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Tom Island Props Upgrade Prices
    /// </summary>
    public int[] m_TomIslandPropsPrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Angela Island House Upgrade Prices
    /// </summary>
    public int[] m_AngelaIslandHousePrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Angela Island Props Upgrade Prices
    /// </summary>
    public int[] m_AngelaIslandPropsPrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Hank Island House Upgrade Prices
    /// </summary>
    public int[] m_HankIslandHousePrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Hank Island Props Upgrade Prices
    /// </summary>
    public int[] m_HankIslandPropsPrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Ginger Island House Upgrade Prices
    /// </summary>
    public int[] m_GingerIslandHousePrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Ginger Island Props Upgrade Prices
    /// </summary>
    public int[] m_GingerIslandPropsPrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Ben Island House Upgrade Prices
    /// </summary>
    public int[] m_BenIslandHousePrice = new int[] { 1000, 2000, 3000, 4000 };

    /// <summary>
    /// Ben Island Props Upgrade Prices
    /// </summary>
    public int[] m_BenIslandPropsPrice = new int[] { 1000, 2000, 3000, 4000 };

    [Header("Island Buy Prices")]
    /// <summary>
    /// Island Buy Prices
    /// </summary>
    public int[] m_IslandBuyPrices = new int[] { 0, 1000, 2000, 3000, 4000 };

    [Header( "Shop" )]

    /// <summary>
    /// Price of Silver chest in shop
    /// </summary>
    public int m_SilverPrice = 2500;

    /// <summary>
    /// Price of Gold chest in shop
    /// </summary>
    public int m_GoldPrice = 5000;

    /// <summary>
    /// Price of Platinum chest in shop
    /// </summary>
    public int m_PlatinumPrice = 5000;

    [Header( "Speed Start" )]

    /// <summary>
    /// The event time where the player gets a burn out.
    /// </summary>
    public float m_SpeedStart_EarlyBurnoutEventTime = 1f;

    /// <summary>
    /// The event time that enables the Good pink attempt timer to trigger.
    /// </summary>
    public float m_SpeedStart_GoodEventTime = 2f;

    /// <summary>
    /// The event time that enables the Great gold attempt timer to trigger.
    /// </summary>
    public float m_SpeedStart_GreatEventTime = 3f;

    /// <summary>
    /// The event time that stops the timer and will end with a grey miss.
    /// </summary>
    public float m_SpeedStart_LateEventTime = 4f;

    /// <summary>
    /// How long does the great boost at SpeedStart for
    /// </summary>
    public float m_fGreatBoost = 10f;

    /// <summary>
    /// How long does the good boost at SpeedStart for
    /// </summary>
    public float m_fGoodBoost = 3f;

    [Header( "Slalom Gate" )]

    /// <summary>
    /// The boost that the player gets for a successful slalom straightened boost
    /// </summary>
    public float m_fSlalomCompleteBoost = 15f;

    /// <summary>
    /// The amount of coins awarded from a successful slalom,  if 0 == none awarded
    /// </summary>
    public int m_nSlalomCompleteCoins = 50;

    /// <summary>
    /// The distance right after the slalom gate that you can hit the gate and it still be
    /// treated as a miss.
    /// </summary>
    public float m_fDistancePastSlamonGateForMiss = 2f;

    [Header( "Trampolines" )]

    /// <summary>
    /// The amount of speed that transfers to force when you bounce of the trampoline whilst in the air.
    /// </summary>
    public float m_fTrampolineAirBounceSpeedBoost = 6f;

    /// <summary>
    /// The height of the trampoline whilst in the air.
    /// </summary>
    public float m_fTrampolineAirBounceHeight = 25f;

    /// <summary>
    /// The amount of speed that transfers to force when you bounce of the trampoline when you are on the ground.
    /// </summary>
    public float m_fTrampolineGroundBounceSpeedBoost = 2f;

    /// <summary>
    /// The height of the trampoline when on the ground.
    /// </summary>
    public float m_fTrampolineGroundBounceHeight = 15f;

    [Header( "Corkscrew Ramps" )]

    /// <summary>
    /// How long is the takeoff of a corkscrew ramp
    /// </summary>
    public float m_CorkscrewRampLength = 4.5f;

    /// <summary>
    /// What angle does the corkscrew takeoff at
    /// </summary>
    public float m_CorkscrewRampAngle = 45f;

    /// <summary>
    /// How long does it take for the player to land back on the track from the drop point
    /// </summary>
    public float m_CorkscrewLandReductionTime = 0.1f;

    /// <summary>
    /// How size the offset of the takeoff point for when objects launch out in corkscrew ramp type 2 ( implies that the player launches from the end of the takeoff )
    /// </summary>
    public float m_CorkscrewTakeoffOffset = 0.3f;

    /// <summary>
    /// Dive Ramps: The height that the player needs to be at for a complete
    /// </summary>
    public float m_DiveCompleteHeight = 1f;

    /// <summary>
    /// Dive Ramps: The distance of the dive beneath the air for a dive object.
    /// </summary>
    public float m_DiveDownDistance = -6f;

    [Header( "Jouster" )]

    /// <summary>
    /// The speed that the player will joust at along the starting dock.
    /// </summary>
    public float m_fJoustingSpeed = 10f;

    [Header( "Speed Start AI Probability (remote)" )]

    /// <summary>
    /// The probabilities to determine the race event results for the AI
    /// </summary>
    public float m_fHumanNormalAIGood = 0.3f;
    public float m_fHumanNormalAIGreat = 0.2f;
    public float m_fHumanGoodAIGood = 0.5f;
    public float m_fHumanGoodAIGreat = 0.3f;
    public float m_fHumanGreatAIGood = 0.3f;
    public float m_fHumanGreatAIGreat = 0.5f;

    // The amount of extra boost in m/s the player gets at a great speed start
    public float m_fAIGreatBoost = 10f;

    // The amount of extra boost in m/s the player gets when the player is good
    public float m_fAIGoodBoost = 3f;

    [Header( "Random Powerup Chances: 1st, 2nd, 3rd (remote)" )]

    // Submarine
    public int[] m_nRandomPowerup_Submarine = new int[] { 10, 25, 40 };

    // Glider
    public int[] m_nRandomPowerup_Glider = new int[] { 10, 25, 40 };

    // Magnet
    public int[] m_nRandomPowerup_Magnet = new int[] { 40, 25, 10 };

    // Double Coins
    public int[] m_nRandomPowerup_DoubleCoins = new int[] { 40, 25, 10 };

    // Submarine / AI
    public int[] m_nRandomPowerup_SubmarineAI = new int[] { 10, 25, 40 };

    // Glider / AI
    public int[] m_nRandomPowerup_GliderAI = new int[] { 10, 25, 40 };

    // Magnet / AI
    public int[] m_nRandomPowerup_MagnetAI = new int[] { 40, 25, 10 };

    // Double Coins / AI
    public int[] m_nRandomPowerup_DoubleCoinsAI = new int[] { 40, 25, 10 };

    [Header( "Race Objective Rewards (remote)" )]

    // Rewards for successful race objective completions
    public int m_nLuggageLiftersReward = 1;
    public int m_nFruitPunchReward = 1;
    public int m_nRubberRampageReward = 1;
    public int m_nAirTimeReward = 1;
    public int m_nStuntContestReward = 1;
    public int m_nSpeedDemonsReward = 1;

    /// <summary>
    /// The amount of coins awarded to the player when would you rather get hit by an opponent mode is enabled
    /// </summary>
    public int m_nNoCollisionsStartingCoins = 100;

    /// <summary>
    /// The amount of coins that will be deducted from the player when they collide during a "no collision" race
    /// </summary>
    public int m_nNoCollisionsCoinsLostPerCollision = 25;

    /// <summary>
    /// The amount of coins awarded for a compensation race.
    /// </summary>
    public int m_nCompensationRaceReward = 10;

    // Race to unlock Ginger
    public int m_nBeatAngelaReward = 500;

    // Race to unlock Ben
    public int m_nBeatHankReward = 1000;

    // Race to unlock Ginger
    public int m_nBeatGingerReward = 1500;

    // Race to unlock Ben
    public int m_nBeatBenReward = 2000;

    [Header( "GemConversions (remote)" )]

    // float to determine how much gems cost in coins.
    public float m_fGemsToCoins = 10f;

    [Header( "Speedometer (remote)" )]

    // The slowest speed that the speedometer can display
    public float m_SlowSpeed = 15f;

    // The fastest speed that the speedometer can display before plateauing
    public float m_FastSpeed = 30f;

    // The absolute maximum speed the speedometer can ever show
    public float m_MaxSpeed = 35f;

    // the start point of the slow factor,  percent * SlowSpeed
    public float m_SlowRatio = 0.15f;

    // the end point of the slow factor,  m_FastRatio * m_SlowSpeed
    public float m_FastRatio = 0.85f;

    // FakeSpeedometer factor, m_CurrentSpeed += ( m_NewSpeed - m_CurrentSpeed ) / m_FakeSpeedFactor
    public float m_FakeSpeedFactor = 4f;

    // The fastest speed that a upwards or downwards movement as launched off a ramp
    public float m_VerticalMaxSpeed = 20f;

    [Header( "AI Stunts (remote)" )]

    // AI Controller probability
    public float m_StuntProbability = 0.4f;

    public int m_AILoadoutAfterWin = 10;
    public int m_AILoadoutAfterLoss = -10;
    public int m_AILoadoutMinimum = -20;

    // Controls the AI loadout takes to enact.  Seconds per 10 points, this is 4.5 hours from min to max
    public float m_AILoadoutWinTime = 1f;

    // Controls the AI loadout takes to enact.  Seconds per 10 points, this is 4.5 hours from min to max
    public float m_AILoadoutLoseTime = -0.5f;

    [Header( "AI Character Selection" )]

    // Standard user want to race really fast apparently
    public float m_PremiumCharacterChance = 0.2f;

    [Header( "Notifications" )]

    // The amount of hours needed until you can show another notification
    public float m_fHoursUntilNotification = 6f;

    // The number of minutes needed until you can show the main chest empty notification.
    public int m_nMinutesUntilMainChestEmptyReminder = 2;

    [Header( "FTUE" )]

    // The number of views before a chest button pop up should be launched.
    public int m_nChestButton_MaxCtaViewsBeforePrompt = 3;

    [Header( "Chests - amount in the bag" )]

    // The amount of chests available in the bag
    public int m_BronzeChestAmount = 3;
    public int m_SilverChestAmount = 2;
    public int m_GoldenChestAmount = 1;

    [Header( "Track" )]

    public int m_nTargetTrackLength = 1100;
    public int m_nTargetCoinCount = 250;

    // The number of successful finishes needed before the track type is increased
    public int m_nFinishesForDifficultyIncrease = 2;

    // The number of lost races needed before the track type is decreased
    public int m_nDNFForDifficultyDecrease = 1;

    [Header( "Race Types" )]

    // The amount of times the player must play a normal track before seeing a race type
    public int m_NormalRacesBeforeRaceType = 3;

    // The amount of times the player must play a non normal race type before being back into the pool
    public int m_nSuccessfulRacesForRaceTypes = 10;

    // The ratio of the distance to increase the track by
    public float m_fMarathonModeLengthMultiplier = 1.5f;

    // The ratio of the distance to decrease the track by
    public float m_fSurvivalModeLengthMultiplier = 0.5f;

    // The amount of indestrctible hazards that are ignored after the race is successfully extended
    public float m_fIndestructibleHazardDifferenceAfterRaceExtended = 1f;

    [Header( "Character Abilities" )]

    /// <summary>
    /// The characters abilities that appear in the ability bar also have some modifiers that need to be fine tuned from the backend
    /// </summary>
    public float m_fGoldCrownCoinMultiplier = 2f;
    public float m_fAgileSteeringSpeedMultiplier = 2f;

    // The list of tweakables to update
    private List<ITweakable> m_TweakablesToUpdate = new List<ITweakable>();

    private void Awake()
    {
        Main.TweakablesManager = this;
        
        Main.ClassInitialised( this );

        // Debug 
        m_OnlyUseLocalConfigurations = false;
    }

    private void Start()
    {
        LoadConfigurations();
    }

    public void RegisterForTweakablesUpdate( ITweakable usingTweakable )
    {
        m_TweakablesToUpdate.Add( usingTweakable );

        // A component is refreshed as soon as it registers, so it gets current values even if it
        // registers after a configuration has been applied. Nothing checks for duplicates, so
        // registering the same component twice makes every later update call it twice.
        usingTweakable.UpdateTweakables();
    }

    private void UpdateTweakables()
    {
        // The count is captured before the loop, so a component that registers during its own
        // refresh is not refreshed again in this pass. That component is still refreshed once by
        // RegisterForTweakablesUpdate. Removing items from the list during the loop would push the
        // index out of range.
        for ( int TweakableIndex = 0, TotalAmount = m_TweakablesToUpdate.Count; TweakableIndex < TotalAmount; ++TweakableIndex )
        {
            m_TweakablesToUpdate[ TweakableIndex ].UpdateTweakables();
        }
    }

    private void LoadConfigurations()
    {
        // Startup applies the last saved remote payload before any fresh download. This means
        // values from the previous session take effect even when the device is offline.
        string ConfigurationData = Main.SaveDataComponentRemoteData.GetSaveData().GetAppConfiguration();

        ProcessAppConfigurations( ConfigurationData, false );

        // Registered components are refreshed after the fields are overwritten. Components that
        // register later instead read the values at registration.
        UpdateTweakables();
    }

    public void UpdateConfigurations()
    {
        // A freshly downloaded payload is applied with save true, so it replaces the stored copy
        // and becomes the startup configuration next time.
        ProcessAppConfigurations( VALVATOR.getAppConfiguration(), true );

        // Output game events...
        ProcessOnDemandEvents();

        // The refresh comes after the fields are read so each component sees the new values;
        // calling it first would hand out the old ones until the next update.
        UpdateTweakables();
    }

    private void ProcessOnDemandEvents()
    {
        Debug.Log( "On demand events list:\n " + VALVATOR.getOnDemandEventsList() );
    }

    private void ProcessAppConfigurations( string appConfiguration, bool save )
    {
        // Either local-only flag leaves every field at its inspector or default value and skips
        // the save, so a payload that is blocked here is never stored.
        if ( m_OnlyUseLocalConfigurations )
        {
            return;
        }

        if ( Main.CDNManager.m_OnlyUseLocalConfigurations )
        {
            return;
        }

        // A null or empty string, as on a first run with no stored payload, leaves every value
        // unchanged and saves nothing.
        if ( string.IsNullOrEmpty( appConfiguration ) )
        {
            return;
        }

        JSONNode jNode = JSON.Parse( appConfiguration );
        // A payload that fails to parse is logged and neither applied nor saved, so the previously
        // stored payload stays in place.
        if ( jNode == null )
        {
            Debug.LogError( "Parsing app configurations failed..." );
            return;
        }

        // Debugging...

        Debug.Log( "App configuration:\n\n" + appConfiguration );

        // Each group is optional: a missing node or key keeps the current value, so the remote
        // payload only needs to list the settings it overrides. Short key strings must match the
        // backend exactly.
        JSONNode rufNode = jNode[ "rMB" ];
        if ( rufNode != null )
        {
            ReadValue( ref m_NumberOfHouseUpgradesForFirstRateMe, rufNode, "uTFS" );
            ReadValue( ref m_NumberOfHouseUpgradesForSecondRateMe, rufNode, "uTSS" );
        }

        JSONNode cNode = jNode[ "cC" ];
        if ( cNode != null )
        {
            ReadValue( ref m_FreeChestTimerSeconds, cNode, "fCT" );
            ReadValue( ref m_RaceChestTimerSeconds, cNode, "rCT" );
            ReadValue( ref m_RaceChestFlagsForFirstPlace, cNode, "rCFFP" );
            ReadValue( ref m_RaceChestFlagsForSecondsPlace, cNode, "rCFSP" );
            ReadValue( ref m_RaceChestFlagsForThirdPlace, cNode, "rCFTP" );
            ReadValue( ref m_RaceChestFlagsForChest, cNode, "rCFC" );
            ReadValue( ref m_MaxJetskiTypesAwardedPerChest, cNode, "mJTAPC" );
            ReadValue( ref m_AdditionalCardsPerIsland, cNode, "aCPI" );
            ReadValue( ref m_NewJetskiAfterCards, cNode, "nJACs" );
        }

        JSONNode dNode = jNode[ "dSs" ];
        if ( dNode != null )
        {
            // The inspector Range of 1 to 3 is not enforced on this path, so any integer the
            // payload holds is stored.
            ReadValue( ref m_nNumberOfRacesTracked, dNode, "nORCT" );
        }

        JSONNode AIGRFAWNode = jNode[ "gDAW" ];
        if ( AIGRFAWNode != null )
        {
            ReadValue( ref m_fDestructibleHazardDifferenceAfterWin, AIGRFAWNode, "dH" );
            ReadValue( ref m_fIndestructibleHazardDifferenceAfterWin, AIGRFAWNode, "iH" );
            ReadValue( ref m_fSlowdownHazardDifferenceAfterWin, AIGRFAWNode, "sH" );
            ReadValue( ref m_fWobbleHazardIDifferencefterWin, AIGRFAWNode, "wH" );
            ReadValue( ref m_fRewardDifferenceAfterWin, AIGRFAWNode, "r" );
            ReadValue( ref m_fPowerupDifferenceAfterWin, AIGRFAWNode, "p" );
        }

        JSONNode AIGRFALNode = jNode[ "gDAL" ];
        if ( AIGRFALNode != null )
        {
            ReadValue( ref m_fDestructibleHazardDifferenceAfterLoss, AIGRFALNode, "dH" );
            ReadValue( ref m_fIndestructibleHazardDifferenceAfterLoss, AIGRFALNode, "iH" );
            ReadValue( ref m_fSlowdownHazardDifferenceAfterLoss, AIGRFALNode, "sH" );
            ReadValue( ref m_fWobbleHazardDifferenceAfterLoss, AIGRFALNode, "wH" );
            ReadValue( ref m_fRewardDifferenceAfterLoss, AIGRFALNode, "r" );
            ReadValue( ref m_fPowerupDifferenceAfterLoss, AIGRFALNode, "p" );
        }

        JSONNode bossRaceNode = jNode[ "bRC" ];
        if ( bossRaceNode != null )
        {
            ReadValue( ref m_bWinNeededToBeatBoss, bossRaceNode, "wNTBB" );
        }

        JSONNode chestShopNode = jNode[ "sC" ];
        if ( chestShopNode != null )
        {
            ReadValue( ref m_SilverPrice, chestShopNode, "sP" );
            ReadValue( ref m_GoldPrice, chestShopNode, "gP" );
            ReadValue( ref m_PlatinumPrice, chestShopNode, "pP" );
        }

        JSONNode speedStartNode = jNode[ "sS" ];
        if ( speedStartNode != null )
        {
            ReadValue( ref m_SpeedStart_EarlyBurnoutEventTime, speedStartNode, "eBET" );
            // Keys differ only by prefix, for example "goET" for good and "gET" for great;
            // swapping them swaps the two event times.
            ReadValue( ref m_SpeedStart_GoodEventTime, speedStartNode, "goET" );
            ReadValue( ref m_SpeedStart_GreatEventTime, speedStartNode, "gET" );
            ReadValue( ref m_SpeedStart_LateEventTime, speedStartNode, "lET" );

            ReadValue( ref m_fGreatBoost, speedStartNode, "gB" );
            ReadValue( ref m_fGoodBoost, speedStartNode, "goB" );
        }

        JSONNode speedStartAIPNode = jNode[ "sSAIP" ];
        if ( speedStartAIPNode != null )
        {
            ReadValue( ref m_fHumanNormalAIGood, speedStartAIPNode, "hNAGo" );
            ReadValue( ref m_fHumanNormalAIGreat, speedStartAIPNode, "hNAG" );
            ReadValue( ref m_fHumanGoodAIGood, speedStartAIPNode, "hGoAGo" );
            ReadValue( ref m_fHumanGoodAIGreat, speedStartAIPNode, "hGoAG" );
            ReadValue( ref m_fHumanGreatAIGood, speedStartAIPNode, "hGAGo" );
            ReadValue( ref m_fHumanGreatAIGreat, speedStartAIPNode, "hGAG" );

            ReadValue( ref m_fAIGreatBoost, speedStartAIPNode, "aGB" );
            // "goB" here is read from the AI node, so it does not collide with the "goB" key in
            // the speed start node.
            ReadValue( ref m_fAIGoodBoost, speedStartAIPNode, "goB" );
        }

        JSONNode pRPCsNode = jNode[ "pRPCs" ];
        if ( pRPCsNode != null )
        {
            // Elements are written in place, so each array must keep at least three entries. A
            // shorter serialized array throws IndexOutOfRangeException before the remaining groups
            // are read, and the payload is then never saved.
            ReadValue( ref m_nRandomPowerup_Submarine[ 0 ], pRPCsNode, "s1" );
            ReadValue( ref m_nRandomPowerup_Submarine[ 1 ], pRPCsNode, "s2" );
            ReadValue( ref m_nRandomPowerup_Submarine[ 2 ], pRPCsNode, "s3" );

            ReadValue( ref m_nRandomPowerup_Glider[ 0 ], pRPCsNode, "g1" );
            ReadValue( ref m_nRandomPowerup_Glider[ 1 ], pRPCsNode, "g2" );
            ReadValue( ref m_nRandomPowerup_Glider[ 2 ], pRPCsNode, "g3" );

            ReadValue( ref m_nRandomPowerup_Magnet[ 0 ], pRPCsNode, "m1" );
            ReadValue( ref m_nRandomPowerup_Magnet[ 1 ], pRPCsNode, "m2" );
            ReadValue( ref m_nRandomPowerup_Magnet[ 2 ], pRPCsNode, "m3" );

            ReadValue( ref m_nRandomPowerup_DoubleCoins[ 0 ], pRPCsNode, "dC1" );
            ReadValue( ref m_nRandomPowerup_DoubleCoins[ 1 ], pRPCsNode, "dC2" );
            ReadValue( ref m_nRandomPowerup_DoubleCoins[ 2 ], pRPCsNode, "dC3" );
        }

        JSONNode aRPCsNode = jNode[ "aRPCs" ];
        if ( aRPCsNode != null )
        {
            ReadValue( ref m_nRandomPowerup_SubmarineAI[ 0 ], aRPCsNode, "s1" );
            ReadValue( ref m_nRandomPowerup_SubmarineAI[ 1 ], aRPCsNode, "s2" );
            ReadValue( ref m_nRandomPowerup_SubmarineAI[ 2 ], aRPCsNode, "s3" );

            ReadValue( ref m_nRandomPowerup_GliderAI[ 0 ], aRPCsNode, "g1" );
            ReadValue( ref m_nRandomPowerup_GliderAI[ 1 ], aRPCsNode, "g2" );
            ReadValue( ref m_nRandomPowerup_GliderAI[ 2 ], aRPCsNode, "g3" );

            ReadValue( ref m_nRandomPowerup_MagnetAI[ 0 ], aRPCsNode, "m1" );
            ReadValue( ref m_nRandomPowerup_MagnetAI[ 1 ], aRPCsNode, "m2" );
            ReadValue( ref m_nRandomPowerup_MagnetAI[ 2 ], aRPCsNode, "m3" );

            ReadValue( ref m_nRandomPowerup_DoubleCoinsAI[ 0 ], aRPCsNode, "dC1" );
            ReadValue( ref m_nRandomPowerup_DoubleCoinsAI[ 1 ], aRPCsNode, "dC2" );
            ReadValue( ref m_nRandomPowerup_DoubleCoinsAI[ 2 ], aRPCsNode, "dC3" );
        }

        JSONNode gemConversionsNode = jNode[ "eRs" ];
        if ( gemConversionsNode != null )
        {
            ReadValue( ref m_fGemsToCoins, gemConversionsNode, "gTCs" );
        }

        JSONNode aiStuntsNode = jNode[ "aISC" ];
        if ( aiStuntsNode != null )
        {
            ReadValue( ref m_StuntProbability, aiStuntsNode, "sP" );
        }

        JSONNode loadoutsNode = jNode[ "aL" ];
        if ( loadoutsNode != null )
        {
            ReadValue( ref m_AILoadoutRandomness, loadoutsNode, "fAILR" );
            ReadValue( ref m_AILoadoutAfterWin, loadoutsNode, "lAAW" );
            ReadValue( ref m_AILoadoutAfterLoss, loadoutsNode, "lAAL" );
            ReadValue( ref m_AILoadoutMinimum, loadoutsNode, "aLM" );
            ReadValue( ref m_AILoadoutWinTime, loadoutsNode, "aLWT" );
            ReadValue( ref m_AILoadoutLoseTime, loadoutsNode, "aLLT" );
        }

        JSONNode notificationNode = jNode[ "nC" ];
        if ( notificationNode != null )
        {
            float fMinutesUntilNotification = m_fHoursUntilNotification * 60f;
            ReadValue( ref fMinutesUntilNotification, notificationNode, "nT" );
            // The "nT" value is divided by 60 after reading, so the remote value is treated as
            // minutes and stored as hours; 360 becomes 6. When "nT" is absent or unreadable the
            // current hours value is kept.
            m_fHoursUntilNotification = fMinutesUntilNotification / 60f;
            ReadValue( ref m_nMinutesUntilMainChestEmptyReminder, notificationNode, "mCERT" );
        }

        JSONNode chestBagCountNode = jNode[ "cBC" ];
        if ( chestBagCountNode != null )
        {
            ReadValue( ref m_BronzeChestAmount, chestBagCountNode, "bCs" );
            ReadValue( ref m_SilverChestAmount, chestBagCountNode, "sCs" );
            ReadValue( ref m_GoldenChestAmount, chestBagCountNode, "gCs" );
        }

        JSONNode otherNode = jNode[ "gE" ];
        if ( otherNode != null )
        {
            ReadValue( ref m_bRandomRaceIsland, otherNode, "rRI" );
            ReadValue( ref m_nTargetTrackLength, otherNode, "tTL" );
            ReadValue( ref m_nTargetCoinCount, otherNode, "tCC" );

            // Speed and camera modes are read from the general "gE" group, which also holds the
            // random island flag and the track targets.
            ReadValue( ref m_SpeedMode, otherNode, "sM" );
            ReadValue( ref m_CameraMode, otherNode, "cM" );
        }

        JSONNode csNode = jNode[ "cs" ];
        if ( csNode != null )
        {
            ReadValue( ref m_AICollectsCoins, csNode, "aCCs" );
        }

        JSONNode dPNode = jNode[ "dP" ];
        if ( dPNode != null )
        {
            ReadValue( ref m_DailyPlayDay7DuplicateCards, dPNode, "dPD7DCs" );
            ReadValue( ref m_DailyPlayDay7Gems, dPNode, "dPD7Gs" );
            ReadValue( ref m_NumberOfRacesBeforeDailyPlay, dPNode, "nORBDP" );
        }

        JSONNode dCsNode = jNode[ "dCs" ];
        if ( dCsNode != null )
        {
            ReadValue( ref m_nFinishesForDifficultyIncrease, dCsNode, "fFDI" );
            ReadValue( ref m_nDNFForDifficultyDecrease, dCsNode, "dnfFDD" );
        }

        JSONNode rTsNode = jNode[ "rTs" ];
        if ( rTsNode != null )
        {
            ReadValue( ref m_NormalRacesBeforeRaceType, rTsNode, "nRBRT" );
        }

        // Finally, save the values ...
        if ( save )
        {
            // Only the raw string is persisted and only after every field has been read, so the
            // stored copy is the exact payload that was applied. The stored copy at startup is
            // passed with save false so it is not written back.
            Main.SaveDataComponentRemoteData.GetSaveData().SetAppConfiguration( appConfiguration );
        }
    }

    /// <summary>
    /// Reads an int value from the save data jSON file.
    /// </summary>
    private void ReadValue( ref int saveData, JSONNode jSON, string entry )
    {
        // A key that is present but unparsable is logged and the current value is kept; the parsed
        // value is assigned only after parsing succeeds, so a failure never leaves a half-written
        // value.
        JSONNode value = jSON[ entry ];

        if ( value != null )
        {
            int tryValue = 0;

            try
            {
                tryValue = int.Parse( value.Value );

                saveData = tryValue;
            }
            catch ( FormatException )
            {
                Debug.LogError( "Unable to read -" + entry + "- from jSON save data file, value read: " + value.Value );
            }
            catch ( OverflowException )
            {
                Debug.LogError( "Unable to read -" + entry + "- from jSON save data file, value read: " + value.Value );
            }
        }
    }

    /// <summary>
    /// Reads an float value from the save data jSON file.
    /// </summary>
    private void ReadValue( ref float saveData, JSONNode jSON, string entry )
    {
        JSONNode value = jSON[ entry ];

        if ( value != null )
        {
            float tryValue = 0;

            try
            {
                // float.Parse uses the invariant culture, so a value such as "0.4" reads the same
                // on every device locale.
                tryValue = float.Parse( value.Value, CultureInfo.InvariantCulture );

                saveData = tryValue;
            }
            catch ( FormatException )
            {
                Debug.LogError( "Unable to read -" + entry + "- from jSON save data file, value read: " + value.Value );
            }
            catch ( OverflowException )
            {
                Debug.LogError( "Unable to read -" + entry + "- from jSON save data file, value read: " + value.Value );
            }
        }
    }

    /// <summary>
    /// Reads an bool value from the save data jSON file.
    /// </summary>
    private void ReadValue( ref bool saveData, JSONNode jSON, string entry )
    {
        JSONNode value = jSON[ entry ];

        if ( value != null )
        {
            bool tryValue = false;

            try
            {
                tryValue = bool.Parse( value.Value );

                saveData = tryValue;
            }
            catch ( FormatException )
            {
                Debug.LogError( "Unable to read -" + entry + "- from jSON save data file, value read: " + value.Value );
            }
            catch ( OverflowException )
            {
                // bool.Parse accepts only "true" or "false", ignoring case, so values such as 1 or
                // "yes" go to the FormatException branch and keep the old value.
                Debug.LogError( "Unable to read -" + entry + "- from jSON save data file, value read: " + value.Value );
            }
        }
    }

    /// <summary>
    /// Reads an array of int values from the save data jSON file.
    /// </summary>
    protected void ReadValues( ref int[] saveData, JSONNode jSON, string entry )
    {
        JSONNode value = jSON[ entry ];

        if ( value != null )
        {
            JSONArray jArray = value.AsArray;

            if ( jArray != null )
            {
                // The array is replaced whole with the payload's length, so an empty JSON array
                // yields an empty array. An element that fails to parse is left as 0 instead of
                // keeping the old value.
                int[] intArray = new int[ jArray.Count ];

                for ( int ArrayIndex = 0; ArrayIndex < jArray.Count; ++ArrayIndex )
                {
                    try
                    {
                        int tryValue = int.Parse( jArray[ ArrayIndex ].Value );

                        intArray[ ArrayIndex ] = tryValue;
                    }
                    catch ( FormatException )
                    {
                        Debug.LogError( "Unable to read -" + entry + "- from jSON save data file, value read: " + value.Value );
                    }
                    catch ( OverflowException )
                    {
                        Debug.LogError( "Unable to read -" + entry + "- from jSON save data file, value read: " + value.Value );
                    }
                }

                // This assigns a new array instead of copying into the existing one, so other
                // holders of the old reference do not see the change.
                saveData = intArray;
            }
        }
    }

    public void UpdateIslandData()
    {
        // Each island uses two lookup ids, house and props. A null result for one leaves that
        // island's default prices, and the other islands still update.
        cCDNIslandUpgrades.cData TomIslandHouseData = Main.CDNManager.IslandUpgrades.GetData( "tom_house" );
        cCDNIslandUpgrades.cData TomIslandPropsData = Main.CDNManager.IslandUpgrades.GetData( "tom_props" );

        cCDNIslandUpgrades.cData AngelaIslandHouseData = Main.CDNManager.IslandUpgrades.GetData( "angela_house" );
        cCDNIslandUpgrades.cData AngelaIslandPropsData = Main.CDNManager.IslandUpgrades.GetData( "angela_props" );

        cCDNIslandUpgrades.cData HankIslandHouseData = Main.CDNManager.IslandUpgrades.GetData( "hank_house" );
        cCDNIslandUpgrades.cData HankIslandPropsData = Main.CDNManager.IslandUpgrades.GetData( "hank_props" );

        cCDNIslandUpgrades.cData GingerIslandHouseData = Main.CDNManager.IslandUpgrades.GetData( "ginger_house" );
        cCDNIslandUpgrades.cData GingerIslandPropsData = Main.CDNManager.IslandUpgrades.GetData( "ginger_props" );

        cCDNIslandUpgrades.cData BenIslandHouseData = Main.CDNManager.IslandUpgrades.GetData( "ben_house" );
        cCDNIslandUpgrades.cData BenIslandPropsData = Main.CDNManager.IslandUpgrades.GetData( "ben_props" );

        if ( TomIslandHouseData != null )
        {
            // The price array is passed by ref, so the called method may replace the array
            // instance instead of only filling it.
            TomIslandHouseData.coinPrices.GetValues( ref m_TomIslandHousePrice );
        }

        if ( TomIslandPropsData != null )
        {
            TomIslandPropsData.coinPrices.GetValues( ref m_TomIslandPropsPrice );
        }

        if ( AngelaIslandHouseData != null )
        {
            AngelaIslandHouseData.coinPrices.GetValues( ref m_AngelaIslandHousePrice );
        }

        if ( AngelaIslandPropsData != null )
        {
            AngelaIslandPropsData.coinPrices.GetValues( ref m_AngelaIslandPropsPrice );
        }

        if ( HankIslandHouseData != null )
        {
            HankIslandHouseData.coinPrices.GetValues( ref m_HankIslandHousePrice );
        }

        if ( HankIslandPropsData != null )
        {
            HankIslandPropsData.coinPrices.GetValues( ref m_HankIslandPropsPrice );
        }

        if ( GingerIslandHouseData != null )
        {
            GingerIslandHouseData.coinPrices.GetValues( ref m_GingerIslandHousePrice );
        }

        if ( GingerIslandPropsData != null )
        {
            GingerIslandPropsData.coinPrices.GetValues( ref m_GingerIslandPropsPrice );
        }

        if ( BenIslandHouseData != null )
        {
            BenIslandHouseData.coinPrices.GetValues( ref m_BenIslandHousePrice );
        }

        if ( BenIslandPropsData != null )
        {
            BenIslandPropsData.coinPrices.GetValues( ref m_BenIslandPropsPrice );
        }
    }

    public void UpdateTrackDifficultyData()
    {
        // The loop follows the inspector-defined patterns, so remote data is only applied to
        // indices that already exist locally; extra remote patterns are ignored.
        for ( int i = 0; i < m_TrackDifficultyPatterns.Count; ++i )
        {
            cCDNTrackDifficultyPattern.cData PatternData = Main.CDNManager.TrackDifficultyPattern.GetData( i );
            if ( PatternData != null )
            {
                // The pattern struct is passed by value, so how it is updated depends entirely on
                // the implementation of UpdateData.
                PatternData.UpdateData( m_TrackDifficultyPatterns[ i ] );
            }
        }
    }
}
