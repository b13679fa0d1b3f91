/*
 * Lists chest reward kinds; NOT_SET is zero and COUNT is six.
 */
namespace Enums
{
    public enum eChestReward
    {
        NOT_SET,
        COINS,
        GEMS,
        UPGRADE_CARDS,
        JETSKIS,
        SPRAY_CANS,

        COUNT
    };
}
