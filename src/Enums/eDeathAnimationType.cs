/*
 * Each death animation type is its own bit, so several can be ORed into one mask.
 */
namespace Enums
{
    public enum eDeathAnimationType
    {
        GENERAL = 1 << 0,
        FLAT = 1 << 1,
        ROUND = 1 << 2,
        MOVING = 1 << 3,
        ISLAND = 1 << 4
    };
}
