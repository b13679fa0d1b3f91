/*
 * Lists the visual effect kinds the game uses and pairs one kind with a Transform in a
 * serializable struct. Values are positional except where an explicit value resets the sequence.
 */
using Enums;
using UnityEngine;

public enum eEffectsType
{
    NONE = 0,

    COIN_COLLECT,

    /// <summary>
    /// Setting this to 10 leaves 2 to 9 unassigned; later members continue from here, so
    /// JETSKI_SPRAY_LEFT is 11 and POWERUP_MAGNET is 15.
    /// </summary>
    JETSKI_WAKE=10,
    JETSKI_SPRAY_LEFT,
    JETSKI_SPRAY_RIGHT,
    JETSKI_LAND,
    JETSKI_SPEEDBOOST,
    POWERUP_MAGNET,
    POWERUP_SUBMARINE,
    JETSKI_STARTLINE,
    JETSKI_FINISHLINE2,
    JETSKI_FINISHLINE3,

    WATER_RIPPLE,
    WATER_RIPPLE_SQUARE,

    WATERMELON_DESTROY,
    SIGN_DESTROY,
    CRATE_DESTROY,
    BARREL_DESTROY,
    LUGGAGE_DESTROY,
    INFLATABLES_DESTROY,
    POLE_DESTROY,
    PINEAPPLE_DESTROY,
    ORANGE_DESTROY,

    JETSKI_SPEEDBOOST_COIN,

    /// <summary>
    /// These entries still take their values, so members after them keep fixed numbers;
    /// LUGGAGE_GLOW comes out as 34.
    /// </summary>
    NOT_USED_1,
    NOT_USED_2,
    NOT_USED_3,

    LUGGAGE_GLOW,
    FRUIT_GLOW,
    INFLATABLE_GLOW,
    LIGHT_RED,
    LIGHT_YELLOW,

    MINE_EXPLOSION,

    JETSKI_FINISHLINE,
    AI_SPAWN,
    DRAGSTER,
    PREDATOR,
    PETALS,
    MELON_LOVER,
    SUITCASE_LOVER,
    INFLATABLE_LOVER,
    RAINBOW_POWER,
    BOOSTER_ROCKETS,
    JETSKI_DIZZY,
    DODGEM,
    PADDED,
    TRAMPOLINE,
    JETSKI_TRAMPOLINE,

    SLALOM_GATE,
    PINBALL_BUMPER_IMPACT,
    SLALOM_GATE_GLOW,
    GROW_GATE,
    SHRINK_GATE,
    JETSKI_GROW,
    JETSKI_SHRINK,

    RACE_TYPE_BANNER_TOM,
    RACE_TYPE_BANNER_ANGELA,
    RACE_TYPE_BANNER_HANK,
    RACE_TYPE_BANNER_GINGER,
    RACE_TYPE_BANNER_BEN,

    RADIAL_ATTACK,

    JOUSTER_READY,
    JOUSTER_IMPACT,

    JELLYFISH_RIPPLE,

    JET_BOOTS,
    JET_BOOTS_CHARACTER_SELECT,

    /// <summary>
    /// COUNT is one past JET_BOOTS_CHARACTER_SELECT, but because values jump at JETSKI_WAKE it is
    /// not the number of members.
    /// </summary>
    COUNT
};

/// <summary>
/// With this attribute, Unity can save and show sEffect values in serialized fields such as
/// inspector arrays.
/// </summary>
[System.Serializable]
public struct sEffect
{
	public eEffectsType Type;

	public Transform Holder;
}
