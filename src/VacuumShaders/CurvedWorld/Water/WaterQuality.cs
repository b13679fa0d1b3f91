/*
 * Water quality levels, numbered so that higher quality has the larger value.
 */
namespace VacuumShaders.CurvedWorld.Water
{
    public enum WaterQuality
    {
        High = 2,
        Medium = 1,
        Low = 0
    }
}
