/*
 * Lists chest source kinds, BUY through RACE, with NOT_SET at zero.
 */
namespace Enums
{
    public enum eChestSource
    {
        NOT_SET,
        BUY,
        SKIP,
        TIMEOUT,
        FREE,
        RACE
    };
}
