/*
 * Three struct comparers, one for each enum, compare keys with == and hash a key to its value as
 * an int, so two distinct enum values always get distinct hash codes.
 */
using System.Collections.Generic;

namespace Enums
{
    /// <summary>
    /// Equality comparers for dictionaries keyed by these enums, so lookups do not box the key.
    /// </summary>
    public struct sIslandComparer : IEqualityComparer<eIsland>
    {
        public bool Equals(eIsland x, eIsland y)
        {
            return x == y;
        }

        public int GetHashCode(eIsland obj)
        {
            // A key whose value is 3 hashes to 3; the other two comparers hash the same way.
            return (int)obj;
        }
    }

    public struct sPowerupsComparer : IEqualityComparer<ePowerups>
    {
        public bool Equals(ePowerups x, ePowerups y)
        {
            return x == y;
        }

        public int GetHashCode(ePowerups obj)
        {
            return (int)obj;
        }
    }

    public struct sRaceObjectiveComparer : IEqualityComparer<eRaceObjective>
    {
        public bool Equals(eRaceObjective x, eRaceObjective y)
        {
            return x == y;
        }

        public int GetHashCode(eRaceObjective obj)
        {
            return (int)obj;
        }
    }
}
