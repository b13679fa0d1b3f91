/*
 * Holds authored run data as a ScriptableObject asset. The asset has a list of sets, each a named
 * list of placed objects with a type, position, rotation, scale, group number and extra info. It
 * also keeps lists of set indices for test runs, per-island boss races and FTUE runs, plus split
 * indices for the boss runs. The boss lookups map an island to its index list or split index
 * through matching switches. A set can report whether it holds an object type and how many objects
 * a group has.
 */
using System.Collections.Generic;
using UnityEngine;

public class cSetData : ScriptableObject
{
    public enum eSetObjectGroups
    {
        DEFAULT = 0,
        COIN_GROUP_01,
        COIN_GROUP_02,
        COIN_GROUP_03,
        COIN_GROUP_04,
        POWERUP_GROUP_01,
        RAMP_GROUP_01,
        FRUIT_GROUP_01,
        INFLATABLE_GROUP_01,
        LUGGAGE_GROUP_01,
        WATERSLIDE_GROUP_01,
        PINBALL_GROUP_01,
        TRAMPOLINE_GROUP_01,
        SLALOM_GROUP_01,
        SHRINK_GROW_GROUP_01,
        DIVE_RAMP_GROUP_01,
        COUNT
    }

    [System.Serializable]
    public class cSet
    {
        public string m_Name;
        public string m_ID;
        public int m_nExcludedIslands;
        public int m_nGroupsContained;
        public int m_nDifficultyRating = 1;
        public int m_nSetLength = 12;

        public List<cSetObject> m_SetObjects = new List<cSetObject>();
        public bool m_bIncludeSetInGame = true;
        public bool m_bIncludeSetInPools = true;

        /// <summary>
        /// Linear scan that returns at the first object of the given type; a set with no objects
        /// returns false.
        /// </summary>
        public bool ContainsObject(eObjectTypes objectType)
        {
            for (int i = 0; i < m_SetObjects.Count; i++)
            {
                if (m_SetObjects[i].m_Type == objectType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts objects whose m_nGroup equals group, and eObjectTypes.SELECT acts as a type
        /// wildcard, so the default counts the whole group. For example, three objects in group 2,
        /// one of them BARREL_01, give 3 with SELECT and 1 with BARREL_01.
        /// </summary>
        public int GroupCount(int group, eObjectTypes type = eObjectTypes.SELECT)
        {
            int count = 0;
            int nSetCount = m_SetObjects.Count;
            for (int i = 0; i < nSetCount; ++i)
            {
                if (m_SetObjects[i].m_nGroup == group && (type == eObjectTypes.SELECT || m_SetObjects[i].m_Type == type))
                    ++count;
            }
            return count;
        }
    }

    [System.Serializable]
    public class cSetObject
    {
        public eObjectTypes m_Type = eObjectTypes.BARREL_01;
        public Vector3 m_Position = new Vector3();
        public Vector3 m_Rotation = new Vector3();
        [HideInInspector]
        public Vector3 m_Scale = new Vector3(1.0f, 1.0f, 1.0f);
        [HideInInspector]
        public cSpawnableObject.eAINav m_MissChanceType;
        public int m_nGroup;
        public int m_nAdditionalInfo;
    }

    public int m_nAngelaBossRunSplitIndex;
    public int m_nGingerBossRunSplitIndex;
    public int m_nHankBossRunSplitIndex;
    public int m_nBenBossRunSplitIndex;

    public int m_nFTUERunLoopingStartIndex;
    public int m_nFTUERunLoopingLastIndex;

    public List<cSet> m_Sets = new List<cSet>();

    public List<int> m_TestRunIndexes = new List<int>();

    public List<int> m_AngelaBossRunIndexes = new List<int>();
    public List<int> m_GingerBossRunIndexes = new List<int>();
    public List<int> m_HankBossRunIndexes = new List<int>();
    public List<int> m_BenBossRunIndexes = new List<int>();

    public List<int> m_FTUERunIndexes = new List<int>();
    public List<int> m_FTUECompetitiveRun01Indexes = new List<int>();
    public List<int> m_FTUECompetitiveRun02Indexes = new List<int>();

    /// <summary>
    /// Returns the list held by the asset itself, so changes a caller makes show up in the asset
    /// data. Islands other than the four boss cases give null.
    /// </summary>
    public List<int> GetBossRaceRunIndexes(Enums.eIsland boss)
    {
        switch (boss)
        {
            case Enums.eIsland.ANGELA:
                return m_AngelaBossRunIndexes;
            case Enums.eIsland.BEN:
                return m_BenBossRunIndexes;
            case Enums.eIsland.HANK:
                return m_HankBossRunIndexes;
            case Enums.eIsland.GINGER:
                return m_GingerBossRunIndexes;
        }

        return null;
    }

    /// <summary>
    /// Islands without a case give 0, which looks the same as a real split index of 0.
    /// </summary>
    public int GetBossRaceSplitIndex(Enums.eIsland boss)
    {
        switch (boss)
        {
            case Enums.eIsland.ANGELA:
                return m_nAngelaBossRunSplitIndex;
            case Enums.eIsland.BEN:
                return m_nBenBossRunSplitIndex;
            case Enums.eIsland.HANK:
                return m_nHankBossRunSplitIndex;
            case Enums.eIsland.GINGER:
                return m_nGingerBossRunSplitIndex;
        }

        return 0;
    }
}
