/*
 * Indexes four customisation levels from zero; COUNT is 4.
 */
namespace Enums
{
    public enum eCutomisationLevel
    {
        LEVEL_1 = 0,
        LEVEL_2,
        LEVEL_3,
        LEVEL_4,
        
        COUNT
    };
}
