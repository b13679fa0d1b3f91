/*
 * Death animation side codes: EITHER is zero, RIGHT one, LEFT two.
 */
namespace Enums
{
    public enum eDeathAnimationSide
    {
        EITHER = 0,
        RIGHT = 1,
        LEFT = 2
    };
}
