/*
 * Names chest slots from SLOT_MAIN at zero to SLOT_COUPON at twelve, with -1 marking an
 * unavailable slot.
 */
namespace Enums
{
    public enum eChestSlot
    {
        NOT_AVAILABLE = -1,
        SLOT_MAIN,

        SLOT_1,
        SLOT_2,
        SLOT_3,
        SLOT_FREE_1,
        SLOT_FREE_2,
        SLOT_RACE_1,
        SLOT_RACE_2,
        SLOT_SHOP,
        SLOT_LEADERBOARD,
        SLOT_DAILY_PLAY,
        SLOT_PACK,
        SLOT_COUPON,

        /// <summary>
        /// All slots up to SLOT_COUPON (12) fit below 16.
        /// </summary>
        SAVE_DATA_COUNT = 16 //count for saving to player preferences
    };
}
