/*
 * Lists chest types from WOODEN at one to COUPON at eleven; NOT_SET is zero and COUNT is twelve.
 */
namespace Enums
{
    public enum eChestType
    {
        NOT_SET,
        WOODEN,
        BRONZE,
        SILVER,
        GOLD,
        PLATINUM,
        FREE,
        RACE,
        FTUE,
        DAILY_PLAY,
        JETSKI_PACK,
        COUPON,

        COUNT
    };
}
