/*
 * Lists character abilities; NONE has value zero, the enum default.
 */
namespace Enums
{
    public enum eCharacterAbilities
    {
        NONE,
        BLACK_BELT,
        GOLD_CROWN,
        ROCKET_BOOTS
    };
}
