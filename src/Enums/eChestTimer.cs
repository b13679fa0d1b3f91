/*
 * Indexes chest timers MAIN, FREE and RACE from zero; COUNT is 3.
 */
namespace Enums
{
    public enum eChestTimer
    {
        MAIN = 0,
        FREE,
        RACE,

        COUNT
    };
}
