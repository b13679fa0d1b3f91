using UnityEngine;
using ElneRex.SaveData;

/// <summary>
/// This class is to store any "stat" type information. If you need to store additional numeric data, add the entries here and write
/// special setter and getter functions that will save the data automatically when the data is changed
/// </summary>
[RequireComponent(typeof(cSaveDataManager))]
public class cSaveDataComponent_Stats : cSaveDataComponent
{
	#region Enums

    /// <summary>
    /// What Stats do you want garnered by the player
    /// </summary>
    public enum eStats
    {
        // Main scores
        PLAYER_SCORE,
        RACE_COINS,
        LUGGAGE_DESTROYED_COINS,
        FRUIT_DESTROYED_COINS,
        INFLATABLE_DESTROYED_COINS,
        AIR_TIME_COINS,
        STUNTS_COINS,
        SPEED_DEMONS_COINS,
        BOSS_COINS,
        LUGGAGE_UPGRADE_COINS,
        FRUIT_UPGRADE_COINS,
        INFLATABLE_UPGRADE_COINS,
        PICKPOCKET_UPGRADE_COINS,

        // Other Stats
        DESTRUCTIBLES_HIT,

        // Power up availability
        SUBMARINE_AVAILABLE,
        GLIDER_AVAILABLE,
        MAGNET_AVAILABLE,
        COIN_DOUBLER_AVAILABLE,
        RANDOM_AVAILABLE,

        // Power up collections
        SUBMARINE_COLLECTED,
        GLIDER_COLLECTED,
        MAGNET_COLLECTED,
        COIN_DOUBLER_COLLECTED,
        RANDOM_COLLECTED,

        /// <summary>
        /// Arrays are sized from this value, so it must stay larger than every real entry; it is
        /// set to 40 so new stats can be added without changing the size of saved arrays.
        /// </summary>
        STAT_COUNT = 40,// Must be last in the list
    }

    public enum eStatType
    {
        /// <summary>
        /// Temp and previous-temp arrays are not serialised, so only SAVE_STAT values survive a
        /// reload.
        /// </summary>
        TEMP_STAT = 0,              // stores race values
        SAVE_STAT,                  // stores player post-race data
        PREVIOUS_TEMP_STAT,         // stores the race values before the latest race is over
    }
    #endregion

    #region Unity Functions

    private void Awake()
    {
        Main.SaveDataComponentStats = this;
        Main.ClassInitialised(this);
        m_SaveData = new cSaveDataStats();
    }

    #endregion

    #region Public Class Functions

    public cSaveDataStats GetSaveData()
    {
        return (cSaveDataStats)m_SaveData;
    }

    #endregion

    #region Virtual Functions From cSaveDataComponent

    protected override void BeforeSave()
    {

    }

    protected override void BeforeDelete()
    {
        GetSaveData().ResetToDefault();
    }

    public override void AfterLoad()
    {
        GetSaveData().FixSaveData();
        // Passing true clears the previous-temp stats too, so nothing from a prior session is
        // reported as the last event.
        GetSaveData().ResetTempStats(true);
    }

    protected override void AfterDelete()
    {
        // if this is not done then any player can wipe the old players data from the social player manager
        if (Main.SocialPlayerManager != null)
            Main.SocialPlayerManager.GetMe().ResetAllData();
    }

    public override void ObjectToSaveData(object obj)
    {
        m_SaveData = (cSaveDataStats)obj;
    }

    #endregion
    
    #region Setters / Getters
    /// <summary>
    /// Resets the temporary stats. Call this once an event happens in the game where 
    /// you don't want temporary stats (from the last event) to be accumulated
    /// </summary>
    public void ResetTempStats()
    {
        GetSaveData().ResetTempStats();
    }

    /// <summary>
    /// Commits the stats to save data with achievements.
    /// </summary>
    public void CommitStatsToSaveDataWithAchievements()
    {
        GetSaveData().CommitStatsToSaveDataWithAchievements();
    }

    /// <summary>
    /// Commits the stats to save data. Calling this will automatically save the game data
    /// </summary>
    public void CommitStatsToSaveData()
    {
        GetSaveData().CommitStatsToSaveData();
    }

    /// <summary>
    /// Sets the temporary stat.
    /// </summary>
    /// <param name="stat">The stat to overwrite.</param>
    /// <param name="value">The value to overwrite it with.</param>
    /// <param name="overWriteSaveData">If set to <c>true</c> over write the save data.</param>
    public void SetTempStat(eStats stat, int value, bool overWriteSaveData = false)
    {
        SetTempStat(stat, (float)value, overWriteSaveData);
    }

    /// <summary>
    /// Sets the temporary stat.
    /// </summary>
    /// <param name="stat">The stat to overwrite.</param>
    /// <param name="value">The value to overwrite it with.</param>
    /// <param name="overWriteSaveData">If set to <c>true</c> over write the save data.</param>
    public void SetTempStat(eStats stat, float value, bool overWriteSaveData = false)
    {
        GetSaveData().SetTempStat(stat, value, overWriteSaveData);
    }

    /// <summary>
    /// Increases the temporary stat.
    /// </summary>
    /// <param name="stat">The stat to increase.</param>
    /// <param name="increaseValue">The value to increase it by.</param>
    public void IncreaseTempStat(eStats stat, int increaseValue)
    {
        IncreaseTempStat(stat, (float)increaseValue);
    }

    /// <summary>
    /// Increases the temporary stat.
    /// </summary>
    /// <param name="stat">The stat to increase.</param>
    /// <param name="increaseValue">The value to increase it by.</param>
    public void IncreaseTempStat(eStats stat, float increaseValue)
    {
        GetSaveData().IncreaseTempStat(stat, increaseValue);
    }


    /// <summary>
    /// Gets a stat as an interger value
    /// </summary>
    /// <param name="stat">The stat to retrieve.</param>
    /// <param name="statType">The stat type. Either save stat or temporary stat.</param>
    public int GetStatAsInt(eStats stat, eStatType statType)
    {
        return GetSaveData().GetStatAsInt(stat, statType);
    }

    /// <summary>
    /// Gets a stat as a float value
    /// </summary>
    /// <param name="stat">The stat to retrieve.</param>
    /// <param name="statType">The stat type. Either save stat or temporary stat.</param>
    public float GetStatAsFloat(eStats stat, eStatType statType)
    {
        return GetSaveData().GetStatAsFloat(stat, statType);
    }
    #endregion

    #region Save Data class

    [System.Serializable]
    public class cSaveDataStats : cSaveDataComponent.cSaveData
    {

        /// <summary>
        /// These two arrays have no SerializeField and are private, so they start fresh on each
        /// load.
        /// </summary>
        private float[] m_TempStats = new float[(int)eStats.STAT_COUNT];
        private float[] m_PreviousTempStats = new float[(int)eStats.STAT_COUNT];
        [SerializeField]
        private float[] m_SaveStats = new float[(int)eStats.STAT_COUNT];

        [SerializeField]
        private int m_RateMeShowCount;


        public cSaveDataStats()
        {
            ResetToDefault();
        }

        public void ResetToDefault()
        {
            for (int i = 0; i < (int)eStats.STAT_COUNT; ++i)
            {
                m_SaveStats[i] = 0;
                m_TempStats[i] = 0;
                m_PreviousTempStats[i] = 0;
            }

            // Reset the number of times the rate me has been shown
            m_RateMeShowCount = 0;
        }

        public void FixSaveData()
        {

        }

        public void ResetTempStats(bool bResetPreviousTempStats = false)
        {
            for (int i = 0; i < (int)eStats.STAT_COUNT; ++i)
            {
                if (bResetPreviousTempStats)
                {
                    m_PreviousTempStats[i] = 0;
                }
                else
                {
                    m_PreviousTempStats[i] = m_TempStats[i];    // Used so the recip feedback scene can get the last 
                                                                // event stats once the new event has been loaded

                }
                m_TempStats[i] = 0;
            }
        }

        /// <summary>
        /// Commits the stats to save data with achievements.
        /// </summary>
        public void CommitStatsToSaveDataWithAchievements()
        {
            // Commit all stats to the save data first
            for (int i = 0; i < (int)eStats.STAT_COUNT; ++i)
            {
                // The cast truncates toward zero before adding, so a temp value of 2.7 adds 2 and
                // -1.5 adds -1.
                m_SaveStats[i] += (int)m_TempStats[i];
            }

            // Update number of races
            Main.SaveDataPlayer.NumberOfRaces += 1;

            // reset the temp stats
            ResetTempStats();
        }

        /// <summary>
        /// Commits the stats to save data and also save the file. Calling this function will actually save the game immediately
        /// </summary>
        public void CommitStatsToSaveData()
        {
            // Commit all stats to the save data first
            for (int i = 0; i < (int)eStats.STAT_COUNT; ++i)
            {
                // Same truncation as above; fractional parts of temp stats are lost on commit.
                m_SaveStats[i] += (int)m_TempStats[i];
            }

            // reset the temp stats
            ResetTempStats();

            // Saving comes after the reset so the written file holds the committed totals.
            Main.SaveDataManager.SaveGame();
        }

        /// <summary>
        /// Gets a stat as an interger value
        /// </summary>
        /// <param name="stat">The stat to retrieve.</param>
        /// <param name="statType">The stat type. Either save stat or temporary stat.</param>
        public int GetStatAsInt(eStats stat, eStatType statType)
        {
            switch (statType)
            {
                // Truncates toward zero, so 2.9 is returned as 2.
                case eStatType.TEMP_STAT:      return (int)m_TempStats[(int)stat];
                case eStatType.SAVE_STAT:      return (int)m_SaveStats[(int)stat];
                case eStatType.PREVIOUS_TEMP_STAT: return (int)m_PreviousTempStats[(int)stat];
                // Reached only for a statType outside the enum; an out-of-range stat still throws
                // on the array access above.
                default:
                    Debug.LogError("Trying to access an undefined stat: " + (int)stat);
                    return 0;

            }
        }

        /// <summary>
        /// Gets a stat as a float value
        /// </summary>
        /// <param name="stat">The stat to retrieve.</param>
        /// <param name="statType">The stat type. Either save stat or temporary stat.</param>
        public float GetStatAsFloat(eStats stat, eStatType statType)
        {
            switch (statType)
            {
                case eStatType.TEMP_STAT: return m_TempStats[(int)stat];
                case eStatType.SAVE_STAT: return m_SaveStats[(int)stat];
                case eStatType.PREVIOUS_TEMP_STAT: return m_PreviousTempStats[(int)stat];
                default:
                    Debug.LogError("Trying to access an undefined stat: " + (int)stat);
                    return 0;

            }
        }

        /// <summary>
        /// Sets the temporary stat.
        /// </summary>
        /// <param name="stat">The stat to overwrite.</param>
        /// <param name="value">The value to overwrite it with.</param>
        /// <param name="bOverwriteSaveData">If set to <c>true</c> over write the save data.</param>
        public void SetTempStat(eStats stat, float value, bool bOverwriteSaveData)
        {
            // Only the upper bound is checked; a negative stat value would throw on the array
            // access.
            if ((int)stat >= (int)eStats.STAT_COUNT)
            {
                Debug.LogError("Trying to access an out of bounds stat");
                return;
            }

            m_TempStats[(int)stat] = value;

            if (bOverwriteSaveData)
            {
                // Overwrites the saved total rather than adding, and does not save the game.
                m_SaveStats[(int)stat] = value;
            }
        }

        /// <summary>
        /// Sets the temporary stat.
        /// </summary>
        /// <param name="stat">The stat to overwrite.</param>
        /// <param name="value">The value to overwrite it with.</param>
        /// <param name="overwriteSaveData">If set to <c>true</c> over write the save data.</param>
        public void SetTempStat(eStats stat, int value, bool overwriteSaveData)
        {
            SetTempStat(stat, (float)value, overwriteSaveData);
        }

        /// <summary>
        /// Increases the temporary stat.
        /// </summary>
        /// <param name="stat">The stat to increase.</param>
        /// <param name="increaseValue">The value to increase it by.</param>
        /// <returns>The new temporary stat value.</returns>
        public float IncreaseTempStat(eStats stat, float increaseValue)
        {
            if ((int)stat >= (int)eStats.STAT_COUNT)
            {
                Debug.LogError("Trying to access an out of bounds stat");
                return 0;
            }

            // Float accumulation, so very large totals lose precision in the low digits.
            m_TempStats[(int)stat] += increaseValue;
            return m_TempStats[(int)stat];
        }

        public int GetRateMeShowCount()
        {
            return m_RateMeShowCount;
        }

        public void IncreaseRateMeShowCount()
        {
            m_RateMeShowCount++;
        }

        /// <summary>
        /// Sets the count to 3 directly, whatever its current value.
        /// </summary>
        public void MaxRateMeShowCount()
        {
            m_RateMeShowCount = 3;
        }

        /// <summary>
        /// Other object types are ignored without logging.
        /// </summary>
        public void PowerupCollected(eObjectTypes powerup)
        {
            if (powerup == eObjectTypes.POWERUP_MAGNET_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.MAGNET_COLLECTED, 1);
            }
            else if (powerup == eObjectTypes.POWERUP_GLIDER_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.GLIDER_COLLECTED, 1);
            }
            else if (powerup == eObjectTypes.POWERUP_DOUBLE_COINS_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.COIN_DOUBLER_COLLECTED, 1);
            }
            else if (powerup == eObjectTypes.POWERUP_SUBMARINE_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.SUBMARINE_COLLECTED, 1);
            }
            else if (powerup == eObjectTypes.POWERUP_RANDOM_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.RANDOM_COLLECTED, 1);
            }
        }

        public void PowerupAvailable(eObjectTypes powerup)
        {
            if (powerup == eObjectTypes.POWERUP_MAGNET_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.MAGNET_AVAILABLE, 1);
            }
            else if (powerup == eObjectTypes.POWERUP_GLIDER_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.GLIDER_AVAILABLE, 1);
            }
            else if (powerup == eObjectTypes.POWERUP_DOUBLE_COINS_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.COIN_DOUBLER_AVAILABLE, 1);
            }
            else if (powerup == eObjectTypes.POWERUP_SUBMARINE_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.SUBMARINE_AVAILABLE, 1);
            }
            else if (powerup == eObjectTypes.POWERUP_RANDOM_01)
            {
                IncreaseTempStat(cSaveDataComponent_Stats.eStats.RANDOM_AVAILABLE, 1);
            }
        }
    }
    #endregion

}
