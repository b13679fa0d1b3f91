//types of objects in the game for the purposes of spawning, tracking and destroying
//note that these should always be in the same order as defined in the PoolObjectsData.c_ObjectTypeStrings array
public enum eObjectTypes
{
    /// <summary>
    /// Values are positional, so SELECT is 0, ENVIRONMENT_TUNNEL_01 is 1 and each later member is
    /// one more than the one before.
    /// </summary>
    SELECT,

    ENVIRONMENT_TUNNEL_01,
    ENVIRONMENT_TUNNEL_02,
    ENVIRONMENT_TUNNEL_03,
    ENVIRONMENT_01,
    ENVIRONMENT_02,
    ENVIRONMENT_03,
    ENVIRONMENT_04,
    ENVIRONMENT_05,
    ENVIRONMENT_06,

    FINISH_LINE_01,
    START_LINE_01,

    /// <summary>
    /// PICKUP_GOLD_COIN_01 comes out as 12, after nine environment entries and the two line
    /// entries.
    /// </summary>
    PICKUP_GOLD_COIN_01,

    PICKUP_FRUIT_BANANA_01,
    PICKUP_FRUIT_ORANGE_01,
    PICKUP_FRUIT_PINEAPPLE_01,
    PICKUP_FRUIT_WATERMELON_01,
    PICKUP_INFLATABLE_BALL_01,
    PICKUP_INFLATABLE_BALL_02,
    PICKUP_INFLATABLE_BALL_03,
    PICKUP_INFLATABLE_BOAT_01,
    PICKUP_INFLATABLE_RING_01,
    PICKUP_INFLATABLE_RING_02,
    PICKUP_INFLATABLE_RING_03,
    PICKUP_LUGGAGE_01,
    PICKUP_LUGGAGE_02,
    PICKUP_LUGGAGE_03,

    /// <summary>
    /// POWERUP_RANDOM_01 is 27, the value right after the last luggage pickup.
    /// </summary>
    POWERUP_RANDOM_01,
    POWERUP_DOUBLE_COINS_01,
    POWERUP_GLIDER_01,
    POWERUP_MAGNET_01,
    POWERUP_SUBMARINE_01,

    /// <summary>
    /// BARREL_01 is 32; the hazard block runs from here through WOODEN_SIGN_02 at 74.
    /// </summary>
    BARREL_01,
    BARRIER_01,
    BARRIER_02,
    BARRIER_03,
    BARRIER_04,
    BOAT_01,
    BUOY_01,
    BUOY_02,
    CRATES_01,
    CRATES_02,
    CRATES_03,
    ISLAND_01,
    ISLAND_02,
    ISLAND_03,
    ISLAND_04,
    ISLAND_05,
    ISLAND_06,
    ISLAND_07,
    LIGHT_HOUSE_01,
    LIGHT_HOUSE_02,
    MOVING_HAZARD_01,
    MOVING_HAZARD_02,
    RAMP_SMALL_01,
    RAMP_SMALL_02,
    RAMP_MEDIUM_01,
    RAMP_MEDIUM_02,
    RAMP_LARGE_01,
    ROCK_01,
    ROCK_02,
    ROCK_03,
    SAND_BANK_01,
    SAND_BANK_02,
    SPEEDBOAT_01,
    UNIQUE_01,
    UNIQUE_02,
    WALK_WAY_01,
    WALK_WAY_02,
    WALK_WAY_03,
    WALK_WAY_04,
    WOODEN_POST_01,
    WOODEN_POST_02,
    WOODEN_SIGN_01,
    WOODEN_SIGN_02,

    WATERSLIDE_01,
    WATERSLIDE_02,
    WATERSLIDE_03,
    WATERSLIDE_04,
    WATERSLIDE_05,

    /// <summary>
    /// SEA_BOMB_01 is 80, so WATERSLIDE_06 after it is 81 rather than following WATERSLIDE_05
    /// directly.
    /// </summary>
    SEA_BOMB_01,

    WATERSLIDE_06,
    WATERSLIDE_07,
    WATERSLIDE_08,

    WATERSLIDE_09,
    WATERSLIDE_10,

    WATERSLIDE_11,
    WATERSLIDE_12,

    /// <summary>
    /// Inserting a member anywhere before COUNT shifts the value of every member after it, so any
    /// order-matched data must change with it.
    /// </summary>
    PINBALL_BUMPER_01,
    TRAMPOLINE_01,
    SLALOM_GATE_01,
    SLALOM_FINISH_GATE_01,
    SLALOM_GATE_02,
    PINBALL_BUMPER_02,
    PINBALL_BUMPER_03,
    PINBALL_BUMPER_04,
    PINBALL_BUMPER_05,
    PINBALL_BUMPER_06,
    PINBALL_BUMPER_07,
    SHRINK_GATE_01,
    GROW_GATE_01,

    CORKSCREW_RAMP_01,
    CORKSCREW_RAMP_02,
    DIVE_RAMP_01,

    JELLY_FISH_01,

    /// <summary>
    /// COUNT is 105, the number of members before it, so it can size arrays or bound loops over all
    /// types.
    /// </summary>
    COUNT
};
