/*
 * Defines the game's enumerations for islands, upgrades, jetskis, races, abilities, powerups,
 * players and stunt input. Several enums end with a COUNT member equal to the number of values
 * before it, usable as a loop bound or array length. It is followed by an explicit SAVE_DATA_COUNT
 * set larger than COUNT. Some sentinels sit at -1, outside the 0 to COUNT range.
 */
namespace Enums
{
    public enum eIsland
    {
        NONE = -1,
        TOM,
        ANGELA,
        HANK,
        GINGER,
        BEN,
        COUNT,

        /// <summary>
        /// Explicit value, so adding islands raises COUNT, now 5, but leaves this at 16.
        /// </summary>
        SAVE_DATA_COUNT = 16
    }

    public enum eIslandUpgrade
    {
        UPGRADE_1,
        UPGRADE_2,
        UPGRADE_3,
        UPGRADE_4,
        UPGRADE_5,
        COUNT,

        SAVE_DATA_COUNT = 24
    }

    public enum eJetski
    {
        NOT_SET = -1,
                  JETSKI_1,
        JETSKI_2,
        JETSKI_3,
        JETSKI_4,
        JETSKI_5,
        JETSKI_6,
        JETSKI_7,
        JETSKI_8,
        JETSKI_9,
        JETSKI_10,
        JETSKI_11,
        JETSKI_12,
        JETSKI_13,
        JETSKI_14,
        JETSKI_15,
        JETSKI_16,
        JETSKI_17,
        JETSKI_18,
        JETSKI_19,
        JETSKI_20,
        JETSKI_21,
        JETSKI_22,
        JETSKI_23,
        JETSKI_24,
        JETSKI_25,
        JETSKI_26,
        JETSKI_27,
        COUNT,

        /// <summary>
        /// JETSKI_1 is 0, so JETSKI_27 is 26 and COUNT is 27; this fixed 64 does not move when
        /// jetskis are added.
        /// </summary>
        SAVE_DATA_COUNT = 64,

             /// <summary>
             /// Explicit -2, below NOT_SET, so declaring it last shifts no other value and keeps it
             /// out of any 0 to COUNT loop.
             /// </summary>
             JETSKI_1_SUPER_SLOW    =-2
    }

    public enum eSpeedStartStates
    {
        NOT_REGISTERING_INPUT,
        EARLY_BURNOUT,
        GOOD,
        GREAT,
        TOO_LATE
    }

    public enum eRaceResult
    {
        UNDEFINED = -1,
        /// <summary>
        /// Starting CRASHED at 0 makes FIRST, SECOND and THIRD equal 1, 2 and 3, matching the
        /// placing.
        /// </summary>
        CRASHED = 0,
        FIRST,
        SECOND,
        THIRD
    }

    public enum eRaceObjective
    {
        /// <summary>
        /// NOT_SET takes 0 here rather than -1, so real objectives run 1 to 13 and COUNT is 14.
        /// </summary>
        NOT_SET = 0,
        LUGGAGE_LIFTERS,
        FRUIT_PUNCH,
        RUBBER_RAMPAGE,
        AIR_TIME,
        TIME_TRIAL,
        STUNT_CONTEST,
        SPEED_DEMONS,
        NO_COLLISIONS,
        COMPENSATION_RACE,
        BEAT_ANGELA,
        BEAT_HANK,
        BEAT_GINGER,
        BEAT_BEN,
        COUNT,

        SAVE_DATA_COUNT = 20
    }

    public enum eJetskiRarity
    {
        COMMON,
        RARE,
        EPIC,
        COUNT
    }


    public enum eJetskiAbilities
    {
        NONE,
        DRAGSTER,               // 1
        PETALS,                 // 2
        RUBBER,                 // 3
        BALLOON,                // 4
        MELON_LOVER,            // 5
        SUITCASE_LOVER,         // 6
        INFLATABLE_LOVER,       // 7
        RAINBOW_POWER,          // 8
        SCAVENGER,              // 9
        FRICTIONLESS,           // 10
        INVESTOR,               // 11
        THIEF,                  // 12
        PREDATOR,               // 13
        BOOSTER_ROCKETS,        // 14
        SLITHER,                // 15
        WRECKING_BALL,          // 16
        DRAGON,                 // 17
        FISH,                   // 18
        PADDED,                 // 19
        PIRATE,                 // 20
        PIGGY,                  // 21
        BIPLANE,                // 22
        PINATA,                 // 23
        DODGEM,                 // 24
        ON_YOUR_MARKS,          // 25
        ANVIL,                  // 26
        JOUSTER,                // 27
    }
    /// <summary> Different States of Jetski Dive </summary>
    public enum eJetskiDiveState { INACTIVE, RAMP, DIVING, SURFACING }

    /// <summary> Different States of Mid-Air Flips </summary>
    public enum eJetskiCorkscrewState : int { INACTIVE, RAMP, AIR }

    public enum eJetskiScale
    {
        SMALL,
        NORMAL,
        GIANT
    }

    public enum eTimeFormat
    {
        FREE_CHEST_TIMER,
        HOURS_OR_MINUTES_OR_SECONDS,
        HOURS_AND_MINUTES_AND_SECONDS,
        COUNT,
    }

    /// <summary>
    /// Each member is a distinct bit, so sets combine with | and are tested with &amp;; SUBMARINE |
    /// MAGNET gives 5.
    /// </summary>
    public enum ePowerups // flags
    {
        // 0 should reference nothing
        SUBMARINE   = 1 << 0,
        GLIDER      = 1 << 1,
        MAGNET      = 1 << 2,
        DOUBLE_COINS= 1 << 3
    }

    public enum ePlayer
    {
        /// <summary>
        /// Values 0 to 2 with COUNT 3 let arrays of length COUNT hold one slot per player, HUMAN
        /// first.
        /// </summary>
        HUMAN = 0,
        AI_1,
        AI_2,
        COUNT,
    }

    public enum eRaceTypes
    {
        /// <summary>
        /// NORMAL sits at -1, so the special race types run 0 to 5 and COUNT, 6, counts only those.
        /// </summary>
        NORMAL = -1,
        GIANT,
        SMALL,
        SUPER_SPEED,
        MARATHON_MODE,
        SURVIVAL_RACE,
        HARDCORE_MODE,
        COUNT,

        SAVE_DATA_COUNT = 32
    }

    public enum eStuntSwipeDirections
    {
        UP = 0,
        DOWN,
        LEFT,
        RIGHT

    }
}
