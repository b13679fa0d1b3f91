/*
 * Holds jetski tuning as a Unity asset: shared movement templates, one setup entry per jetski with
 * per-level normalised stats and customisation lists, upgrade tables and ability modifiers.
 * Runtime movement values come from copying a template and lerping its speed and acceleration
 * ranges by the jetski's normalised value for the given level. The Update methods pull values from
 * Main.CDNManager tables, keyed by jetski type, 1-based level, ability name or award index, and
 * pass the current field by ref so it can be overwritten. A null remote entry leaves that local
 * data untouched. Deck selection filters setups by rarity, deck and whether the player already
 * owns the jetski.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cJetskiData : ScriptableObject
{
    public const int MAX_CUSTOMISATION_LEVEL = 4;
    /// <summary>
    /// Per-jetski level arrays hold MAX_JETSKI_LEVEL + 1 = 8 entries for levels 0..7, while the
    /// upgrade tables hold MAX_JETSKI_LEVEL = 7 entries, one per step from level n to n + 1.
    /// </summary>
    public const int MAX_JETSKI_LEVEL = 7;

    /// <summary>
    /// A value type, so GetJetskiMovement fills in and returns a copy, and the template stored on
    /// the asset keeps its serialized values.
    /// </summary>
    [Serializable]
    public struct sJetskiMovement
    {
        public AnimationCurve m_SimpleVelocityCurve;

        // Maximum speed horizontally.
        public float m_fMaxHorizontalSpeed;

        // Minimum speed horizontally.
        public float m_fMinimumSpeed;

        // Normalised maximum speed.
        public Vector2 m_MaximumSpeedRange;

        // Maximum speed horizontally.
        public float m_fMaximumSpeed;

        // Normalised acceleration.
        public Vector2 m_AccelerationRange;

        /// <summary>
        /// Like m_fMaximumSpeed, this is overwritten in the copy that GetJetskiMovement returns, so
        /// any value typed into the template is replaced at runtime.
        /// </summary>
        public float m_fAcceleration;

        // Value is 0 - 1, with possible overshoot, and maxX is used as the total time.
        public AnimationCurve m_AccelerationCurve;

        // Value is normalised current speed or percentage of max speed, with maxX=1.
        // When getting the max speed loss percentage, the currentspeed is normalised from [min->max]
        public AnimationCurve m_SteeringMaxSpeedLossCurve;

        // Value is -1(left) to 1 (right) steering input, maxX=1, y=[0->1] speedloss multipler.
        // Represents multiplier on how much speed will do applied when steering is fully input, based on current Z speed
        public AnimationCurve m_SteeringSpeedLossZSpeedMultiplier;

        // This is how much the max speed will be affected by the steering curve.
        public float m_fMaxSteeringSpeedLoss;

        // Value is -1(left) to 1 (right) steering input, maxX=1, y=Normalised minimum acceleration.
        public AnimationCurve m_SteeringMinNormalisedAccCurve;

        /// <summary>
        /// The Range attribute only limits the inspector slider; it does no runtime validation.
        /// </summary>
        [Range(0.0f, 1.0f)] public float m_SteeringInAirMultiplier;
        
        // No longer affects anything, as horizontal speed in water is no longer applied.
        [Range(0.0f, 1.0f)] public float m_SteeringInAirAfterWaterslideMultiplier;

        public AnimationCurve m_WobbleCurve;

        // How long total the wobble effect will happen, also affects the speed at which the affect is congested.
        public float m_fWobbleDuration;

        // How long the wobble will restrict controls, normalised to total wobble duration.
        public float m_fWobbleAffectControlsNormalisedDuration;

        // Used to dampen movement speed based on the current speed and the speed at the start line.
        public AnimationCurve m_StartLineMovementDampening;

    };

    /// <summary>
    /// m_Name is the key into the remote ability table; m_fModifier and m_fDefault are overwritten
    /// when a matching row exists.
    /// </summary>
    [Serializable]
    public struct sAbilityModifier
    {
        /// <summary>
        /// Must match a name in the remote ability table, or both values keep their serialized
        /// numbers.
        /// </summary>
        public string m_Name;
        public float m_fModifier;
        public float m_fDefault;
    };

    /// <summary>
    /// Each field added here must also get a line in UpdateAbilityModifiers, or it never receives
    /// remote values.
    /// </summary>
    [Serializable]
    public struct sAbilityModifiers
    {
        public sAbilityModifier m_Dragster_Acceleration;
        public sAbilityModifier m_Dragster_MaxSteeringSpeedLoss;
        public sAbilityModifier m_Petals_DurationIncrease;
        public sAbilityModifier m_Balloon_Multiplier;
        public sAbilityModifier m_MelonLover_SpeedBoost;
        public sAbilityModifier m_MelonLover_Coins;
        public sAbilityModifier m_SuitcaseLover_SpeedBoost;
        public sAbilityModifier m_SuitcaseLover_Coins;
        public sAbilityModifier m_InflatableLover_SpeedBoost;
        public sAbilityModifier m_InflatableLover_Coins;
        public sAbilityModifier m_RainbowPower_Acceleration;
        public sAbilityModifier m_Scavenger_Coins;
        public sAbilityModifier m_Frictionless_Multiplier;
        public sAbilityModifier m_Thief_CoinsPerSecond;
        public sAbilityModifier m_Thief_Range;
        public sAbilityModifier m_Predator_Acceleration;
        public sAbilityModifier m_Predator_Range;
        public sAbilityModifier m_BoosterRockets_DurationIncrease;
        public sAbilityModifier m_Slither_SteeringSpeedLossMultiplier;
        public sAbilityModifier m_Slither_SpeedLossOnStraights;
        public sAbilityModifier m_Slither_SameDirectionFadeoff_From;
        public sAbilityModifier m_Slither_SameDirectionFadeoff_To;
        public sAbilityModifier m_Dragon_GliderWeightingMultiplier;
        public sAbilityModifier m_Fish_SubmarineWeightingMultiplier;
        public sAbilityModifier m_Padded_InvincibilityDuration;
        public sAbilityModifier m_Pirate_SecondsPerCoin;
        public sAbilityModifier m_Piggy_MaxSpeedIncreasePerCoin;
        public sAbilityModifier m_Pinata_MinCoinsPerCollision;
        public sAbilityModifier m_Pinata_MaxCoinsPerCollision;
        public sAbilityModifier m_Dodgem_SpeedBoost;
        public sAbilityModifier m_Biplane_TimeToActivate;
        public sAbilityModifier m_Biplane_Duration;
        public sAbilityModifier m_Biplane_Boost;
        public sAbilityModifier m_RadialAttack_SpeedLoss;
        public sAbilityModifier m_Jouster_SpeedLoss;
        public sAbilityModifier m_Jouster_IgnoreTime;
    }

    /// <summary>
    /// A class, so GetJetskiSetup hands out the shared instance, and changes made by
    /// UpdateFromRemoteData are seen by every caller.
    /// </summary>
    [Serializable]
    public class cJetskiSetup
    {
        /// <summary>
        /// Printed in the JetskiDataToString dump together with the ability name.
        /// </summary>
        public string m_EditorOnlyName;

        /// <summary>
        /// Compared with the deck argument in GetJetskiFromDeck; it can be overwritten from remote
        /// stats.
        /// </summary>
        public int m_DropRateDeck;

        /// <summary>
        /// A localisation term, not display text; GetName resolves it.
        /// </summary>
        [I2.Loc.TermsPopup("")] public string m_Name;
        /// <summary>
        /// The key for remote stats and for the ownership check. GetJetskiSetup indexes
        /// m_JetskiSetup by (int)type, so the array order must match the enum values.
        /// </summary>
        public Enums.eJetski m_Type;
        /// <summary>
        /// A non-empty stem marks the jetski as premium in IsPremium.
        /// </summary>
        public string m_PurchaseIDStem;
        public Enums.eJetskiRarity m_Rarity;
        public Enums.eJetskiAbilities m_Ability;
        public cJetski m_JetskiPrefab;

        /// <summary>
        /// Each entry is the lerp factor between the template's m_MaximumSpeedRange x and y for
        /// that level, so 0 gives the range minimum and 1 gives the maximum.
        /// </summary>
        [Header("Movement: Speed")]
        [Range(0.0f, 1.0f)] public float[] m_fNormalisedMaximumSpeedLevels = new float[cJetskiData.MAX_JETSKI_LEVEL + 1];
        /// <summary>
        /// Display-only speed. An entry of exactly 0 makes GetMaximumSpeedDisplay fall back to the
        /// real speed value for that level.
        /// </summary>
        [Range(0.0f, 1.0f)] public float[] m_fNormalisedMaximumSpeedDisplayLevels = new float[cJetskiData.MAX_JETSKI_LEVEL + 1];

        /// <summary>
        /// Lerp factor per level into m_AccelerationRange, used the same way as the speed levels.
        /// </summary>
        [Header("Movement: Acceleration")]
        [Range(0.0f, 1.0f)] public float[] m_fNormalisedAccelerationLevels = new float[cJetskiData.MAX_JETSKI_LEVEL + 1];
        /// <summary>
        /// Display-only acceleration. A 0 entry falls back to the real acceleration value in
        /// GetMaximumAccelerationDisplay.
        /// </summary>
        [Range(0.0f, 1.0f)] public float[] m_fNormalisedDisplayAccelerationLevels = new float[cJetskiData.MAX_JETSKI_LEVEL + 1];

        /// <summary>
        /// GetMaxLevel counts m_MainColor, not this list, so this list needs at least as many
        /// entries as there are colours.
        /// </summary>
        [Space] public List<int> m_MainColorUnlockCost = new List<int>();         // Unlock cost, which is defined per level, regardless of colour being selected or not.
        public List<Color> m_MainColor = new List<Color>();
        public List<int> m_SaddleColorUnlockCost = new List<int>();     // Unlock cost, which is defined per level, regardless of colour being selected or not.
        public List<Color> m_SaddleColor = new List<Color>();
        /// <summary>
        /// Indexed by the same level as m_WakeTrailSprite; GetMaxLevel uses the sprite count.
        /// </summary>
        public List<int> m_WakeTrailUnlockCost = new List<int>();
        public List<Sprite> m_WakeTrailSprite = new List<Sprite>();

        /// <summary>
        /// Can be replaced from the remote AIWeights values in UpdateFromRemoteData.
        /// </summary>
        [Header("AI Point Value per Level")]
        public int[] m_PointValue = new int[cJetskiData.MAX_JETSKI_LEVEL + 1];

        public Vector3 m_JetskiIslandRotation = new Vector3();

        public Vector3 m_JetskiIslandPosition = new Vector3(-4.840f, 0.280f, -7.790f);

        /// <summary>
        /// No clamping: a level past the end of the array throws. The same holds for the other
        /// per-level getters below.
        /// </summary>
        public float GetNormalisedMaximumSpeed(int level)
        {
            return m_fNormalisedMaximumSpeedLevels[level];
        }

        public float GetNormalisedAcceleration(int level)
        {
            return m_fNormalisedAccelerationLevels[level];
        }

        public float GetNormalisedMaximumSpeedDisplay(int level)
        {
            return m_fNormalisedMaximumSpeedDisplayLevels[level];
        }

        public float GetNormalisedAccelerationDisplay(int level)
        {
            return m_fNormalisedDisplayAccelerationLevels[level];
        }

        /// <summary>
        /// Picks the cost list by customisation type. An unhandled type logs an error and returns a
        /// cost of 0.
        /// </summary>
        public int GetUnlockCost(Enums.eCustomisationType type, int level)
        {
            if (type == Enums.eCustomisationType.MAIN_COLOR)
            {
                return (m_MainColorUnlockCost[level]);
            }
            else if (type == Enums.eCustomisationType.SADDLE_COLOR)
            {
                return (m_SaddleColorUnlockCost[level]);
            }
            else if (type == Enums.eCustomisationType.WAKE_TRAIL)
            {
                return (m_WakeTrailUnlockCost[level]);
            }
            Debug.LogError("That didn't happen... O_o -> " + type);
            return (0);
        }

        /// <summary>
        /// Returns the highest valid index (count - 1), so a list of 4 colours gives 3 and an empty
        /// list gives -1. An unhandled type logs an error and returns 0.
        /// </summary>
        public int GetMaxLevel(Enums.eCustomisationType type)
        {
            if (type == Enums.eCustomisationType.MAIN_COLOR)
            {
                return (m_MainColor.Count - 1);
            }
            else if (type == Enums.eCustomisationType.SADDLE_COLOR)
            {
                return (m_SaddleColor.Count - 1);
            }
            else if (type == Enums.eCustomisationType.WAKE_TRAIL)
            {
                return (m_WakeTrailSprite.Count - 1);
            }
            Debug.LogError("That didn't happen... O_o -> " + type);
            return (0);
        }

        /// <summary>
        /// Uses the same level index as the matching unlock-cost list.
        /// </summary>
        public Color GetMainColor(int level)
        {
            return m_MainColor[level];
        }

        public Color GetSaddleColor(int level)
        {
            return m_SaddleColor[level];
        }

        public Sprite GetWakeTrailSprite(int level)
        {
            return m_WakeTrailSprite[level];
        }

        public cJetski GetJetskiPrefab()
        {
            return m_JetskiPrefab;
        }

        /// <summary>
        /// Resolves the term through I2 Localization on every call, so the result follows the
        /// current language.
        /// </summary>
        public string GetName()
        {
            return I2.Loc.ScriptLocalization.Get(m_Name, true, 0, true, false, null, null);
        }

        /// <summary>
        /// Looks up remote stats by m_Type. If there is no entry, nothing changes. Name, prefab and
        /// customisation lists are never remote-driven.
        /// </summary>
        public void UpdateFromRemoteData()
        {
            cCDNJetskiStats.cData jetskiStats = Main.CDNManager.JetskiStats.GetData(m_Type);
            if (jetskiStats != null)
            {
                jetskiStats.dropRateDeck.GetValue(ref m_DropRateDeck);

                jetskiStats.rarity.GetValue<Enums.eJetskiRarity>(ref m_Rarity);
                jetskiStats.ability.GetValue<Enums.eJetskiAbilities>(ref m_Ability);

                // The real per-level values and the display values are fed from separate remote
                // fields, so they can differ.
                jetskiStats.speeds.GetValues(ref m_fNormalisedMaximumSpeedLevels);
                jetskiStats.accelerations.GetValues(ref m_fNormalisedAccelerationLevels);
                jetskiStats.AIWeights.GetValues(ref m_PointValue);

                jetskiStats.normalisedSpeeds.GetValues(ref m_fNormalisedMaximumSpeedDisplayLevels);
                jetskiStats.normalisedAccelerations.GetValues(ref m_fNormalisedDisplayAccelerationLevels);
            }
        }

        /// <summary>
        /// Null and empty stems both count as not premium.
        /// </summary>
        public bool IsPremium()
        {
            return !String.IsNullOrEmpty(m_PurchaseIDStem);
        }
    };

    // Data
    [Header("Shared Movement")]
    public sJetskiMovement m_JetskiMovement_Standard;
    /// <summary>
    /// The alternate template, chosen when GetJetskiMovement is called with bAI_FTUE set. The
    /// display getters always use the standard template.
    /// </summary>
    public sJetskiMovement m_JetskiMovement_AI_FTUE;

    // Jetskis
    [Header("Jetskis")]
    public int[] m_JetskiToNextLevel = new int[MAX_JETSKI_LEVEL];
    /// <summary>
    /// m_JetskiToNextLevel and this table are both indexed by the current level. The getters below
    /// clamp negative levels to index 0 and reject levels at or above MAX_JETSKI_LEVEL.
    /// </summary>
    public int[] m_UpgradeCost = new int[MAX_JETSKI_LEVEL];
    /// <summary>
    /// UpdateJetskiAwards can append to this list when the remote table has more unlock groups than
    /// are stored here.
    /// </summary>
    [Tooltip("How many cards are needed to get new jetski, based on jetski unlock group")]
    public List<int> m_UnlockGroupNewJetskiCards = new List<int>();
    /// <summary>
    /// Kept outside m_JetskiSetup. Only GetJetskiSetup reaches it, so deck selection, remote stat
    /// updates and the data dump skip it.
    /// </summary>
    public cJetskiSetup m_SuperSlowJetski = new cJetskiSetup();
    /// <summary>
    /// Every loop over this array dereferences each entry, so all 27 slots must be filled.
    /// </summary>
    public cJetskiSetup[] m_JetskiSetup = new cJetskiSetup[27];
    [Header("Abilities")]
    public sAbilityModifiers m_AbilityModifiers = new sAbilityModifiers();

    // METHODS
    public sJetskiMovement GetJetskiMovement(Enums.eJetski jetski, int nJetskiLevel, bool bAI_FTUE = false)
    {
        // Assigning the struct copies it, so the two writes below only affect the returned value.
        sJetskiMovement sJetskiMovementUsed = bAI_FTUE ? m_JetskiMovement_AI_FTUE : m_JetskiMovement_Standard;

        cJetskiSetup jetskiSetup = GetJetskiSetup(jetski);
        // Get the max speed and acceleration of the jetski as per the data set up by the Game Boss.
        sJetskiMovementUsed.m_fMaximumSpeed = Mathf.Lerp(sJetskiMovementUsed.m_MaximumSpeedRange.x, sJetskiMovementUsed.m_MaximumSpeedRange.y, jetskiSetup.GetNormalisedMaximumSpeed(nJetskiLevel));
        sJetskiMovementUsed.m_fAcceleration = Mathf.Lerp(sJetskiMovementUsed.m_AccelerationRange.x, sJetskiMovementUsed.m_AccelerationRange.y, jetskiSetup.GetNormalisedAcceleration(nJetskiLevel));

        return (sJetskiMovementUsed);
    }

    public float GetMaximumSpeedDisplay(Enums.eJetski jetski, int nJetskiLevel)
    {
        // If the value is 0 then just use the normal normalised max speed value.
        cJetskiSetup jetskiSetup = GetJetskiSetup(jetski);
        // An exact comparison with 0; any non-zero display value, however small, is used as it is.
        if (jetskiSetup.GetNormalisedMaximumSpeedDisplay(nJetskiLevel) != 0.0f)
        {
            return (Mathf.Lerp(m_JetskiMovement_Standard.m_MaximumSpeedRange.x, m_JetskiMovement_Standard.m_MaximumSpeedRange.y, jetskiSetup.GetNormalisedMaximumSpeedDisplay(nJetskiLevel)));
        }
        else
        {
            // Example: a range of (10, 20), a display value of 0 and a real value of 0.5 give 15.
            return (Mathf.Lerp(m_JetskiMovement_Standard.m_MaximumSpeedRange.x, m_JetskiMovement_Standard.m_MaximumSpeedRange.y, jetskiSetup.GetNormalisedMaximumSpeed(nJetskiLevel)));
        }
    }

    public float GetMaximumAccelerationDisplay(Enums.eJetski jetski, int nJetskiLevel)
    {
        // If the value is 0 then just use the normal normalsed acceleration value.
        cJetskiSetup jetskiSetup = GetJetskiSetup(jetski);
        // Same fallback rule as the speed display: only an exact 0 switches to the real
        // acceleration value.
        if (jetskiSetup.GetNormalisedAccelerationDisplay(nJetskiLevel) != 0.0f)
        {
            return (Mathf.Lerp(m_JetskiMovement_Standard.m_AccelerationRange.x, m_JetskiMovement_Standard.m_AccelerationRange.y, jetskiSetup.GetNormalisedAccelerationDisplay(nJetskiLevel)));
        }
        else
        {
            return (Mathf.Lerp(m_JetskiMovement_Standard.m_AccelerationRange.x, m_JetskiMovement_Standard.m_AccelerationRange.y, jetskiSetup.GetNormalisedAcceleration(nJetskiLevel)));
        }
    }

    public cJetskiSetup GetJetskiSetup(Enums.eJetski type)
    {
        if (type == Enums.eJetski.JETSKI_1_SUPER_SLOW)
        {
            return (m_SuperSlowJetski);
        }
        else
        {
            // The enum value is used directly as the array index, so a value of 27 or more throws.
            return (m_JetskiSetup[(int)type]);
        }
    }

    /// <summary>
    /// Clears the list, then refills it with the types of unowned jetskis that match both rarity
    /// and deck. The list ends up empty when every match is already owned.
    /// </summary>
    public void GetJetskiFromDeck(int deck, Enums.eJetskiRarity rarity, ref List<Enums.eJetski> m_JetskiDropRateTypeLeft)
    {
        m_JetskiDropRateTypeLeft.Clear();
        for (int i = 0; i < m_JetskiSetup.Length; ++i)
        {
            if (m_JetskiSetup[i].m_Rarity != rarity)
            {
                continue;
            }

            if (m_JetskiSetup[i].m_DropRateDeck != deck)
            {
                continue;
            }

            // Skip owned - no dups.
            if (Main.SaveDataPlayer.IsJetskiOwned(m_JetskiSetup[i].m_Type))
            {
                continue;
            }

            m_JetskiDropRateTypeLeft.Add(m_JetskiSetup[i].m_Type);
        }
    }

    /// <summary>
    /// Builds one summary block, a blank line, a fixed header and then one comma-separated row per
    /// jetski. Row columns follow each array's actual length, while the header names 8 speed and 8
    /// acceleration columns.
    /// </summary>
    public List<string> JetskiDataToString()
    {
        List<string> outStrings = new List<string>();

        outStrings.Add("Minimum Speed: " + m_JetskiMovement_Standard.m_fMinimumSpeed);
        outStrings.Add("Maximum Speed: " + m_JetskiMovement_Standard.m_MaximumSpeedRange.x + " - " + m_JetskiMovement_Standard.m_MaximumSpeedRange.y);
        outStrings.Add("Acceleration: " + m_JetskiMovement_Standard.m_AccelerationRange.x + " - " + m_JetskiMovement_Standard.m_AccelerationRange.y);
        outStrings.Add(string.Empty);

        outStrings.Add("Jetski Name,Speed [0],[1],[2],[3],[4],[5],[6],[7],Accel [0],[1],[2],[3],[4],[5],[6],[7]");

        for (int i = 0; i != m_JetskiSetup.Length; ++i)
        {
            string jetskiLine = m_JetskiSetup[i].m_EditorOnlyName + " (" + m_JetskiSetup[i].m_Ability.ToString() + ")";
            for (int speed = 0; speed != m_JetskiSetup[i].m_fNormalisedMaximumSpeedLevels.Length; ++speed)
            {
                jetskiLine += "," + m_JetskiSetup[i].m_fNormalisedMaximumSpeedLevels[speed];
            }

            for (int accel = 0; accel != m_JetskiSetup[i].m_fNormalisedAccelerationLevels.Length; ++accel)
            {
                jetskiLine += "," + m_JetskiSetup[i].m_fNormalisedAccelerationLevels[accel];
            }

            outStrings.Add(jetskiLine);
        }

        return (outStrings);
    }

    /// <summary>
    /// Refreshes only the array entries, in array order; m_SuperSlowJetski is left as serialized.
    /// </summary>
    public void UpdateJetskiStats()
    {
        for (int i = 0; i < m_JetskiSetup.Length; ++i)
        {
            m_JetskiSetup[i].UpdateFromRemoteData();
        }
    }

    /// <summary>
    /// Example: level 3 returns index 3, level -2 is clamped to index 0, and level 7 or higher logs
    /// an error and returns int.MaxValue.
    /// </summary>
    public int GetJetskiCardsToNextLevel(int currentLevel)
    {
        if (currentLevel >= cJetskiData.MAX_JETSKI_LEVEL || currentLevel > m_JetskiToNextLevel.Length)
        {
            Debug.LogError("Trying to get jetski cards to next level, for level: " + currentLevel);
            return (int.MaxValue);
        }

        // Clamp min number to the list
        if (currentLevel < 0)
        {
            return m_JetskiToNextLevel[0];
        }
        else
        {
            return m_JetskiToNextLevel[currentLevel];
        }
    }

    /// <summary>
    /// Same rules as GetJetskiCardsToNextLevel: negative levels read index 0, and levels of
    /// MAX_JETSKI_LEVEL or more log an error and return int.MaxValue.
    /// </summary>
    public int GetUpgradeCostToNextLevel(int currentLevel)
    {
        if (currentLevel >= cJetskiData.MAX_JETSKI_LEVEL || currentLevel > m_UpgradeCost.Length)
        {
            Debug.LogError("Trying to get upgrade cost to next level, for level: " + currentLevel);
            return (int.MaxValue);
        }

        // Clamp min number to the list
        if (currentLevel < 0)
        {
            return m_UpgradeCost[0];
        }
        else
        {
            return m_UpgradeCost[currentLevel];
        }
    }

    /// <summary>
    /// Walks i from 0 to 7 and reads remote row i + 1, since remote levels start at 1. Cards use
    /// row i + 1 for index i. Upgrade cost uses row i + 1 for index i - 1, so row 1 sets no cost
    /// and row 2 sets m_UpgradeCost[0].
    /// </summary>
    public void UpdateUpgradeLevels()
    {
        for (int i = 0; i <= cJetskiData.MAX_JETSKI_LEVEL; ++i)
        {
            cCDNUpgradeLevels.cData upgradeData = Main.CDNManager.UpgradeLevels.GetData(i + 1);
            if (upgradeData != null)
            {
                // Cards to next level
                if (i < m_JetskiToNextLevel.Length)
                {
                    // Seeds the local with the current value so that GetValue starts from the
                    // serialized number.
                    int remoteCardsToNextLevel = m_JetskiToNextLevel[i];
                    upgradeData.cardsToNextLevel.GetValue(ref remoteCardsToNextLevel);
                    m_JetskiToNextLevel[i] = remoteCardsToNextLevel;
                }

                // Upgrade cost
                if (i >= 1 && i <= m_UpgradeCost.Length)
                {
                    // Example: i = 3 reads remote row 4 and writes m_UpgradeCost[2].
                    int remoteUpgradeCost = m_UpgradeCost[i - 1];
                    upgradeData.upgradeCost.GetValue(ref remoteUpgradeCost);
                    m_UpgradeCost[i - 1] = remoteUpgradeCost;
                }
            }
        }
    }

    /// <summary>
    /// Pulls remote values for each ability modifier field, one call per field.
    /// </summary>
    public void UpdateAbilityModifiers()
    {
        // m_AbilityModifiers is a field, so the ref reaches the stored struct and updates it in
        // place rather than a copy.
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Dragster_Acceleration);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Dragster_MaxSteeringSpeedLoss);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Petals_DurationIncrease);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Balloon_Multiplier);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_MelonLover_SpeedBoost);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_MelonLover_Coins);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_SuitcaseLover_SpeedBoost);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_SuitcaseLover_Coins);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_InflatableLover_SpeedBoost);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_InflatableLover_Coins);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_RainbowPower_Acceleration);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Scavenger_Coins);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Frictionless_Multiplier);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Thief_CoinsPerSecond);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Thief_Range);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Predator_Acceleration);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Predator_Range);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_BoosterRockets_DurationIncrease);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Slither_SteeringSpeedLossMultiplier);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Slither_SpeedLossOnStraights);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Slither_SameDirectionFadeoff_From);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Slither_SameDirectionFadeoff_To);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Dragon_GliderWeightingMultiplier);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Fish_SubmarineWeightingMultiplier);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Padded_InvincibilityDuration);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Pirate_SecondsPerCoin);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Piggy_MaxSpeedIncreasePerCoin);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Pinata_MinCoinsPerCollision);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Pinata_MaxCoinsPerCollision);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Dodgem_SpeedBoost);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Biplane_TimeToActivate);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Biplane_Duration);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Biplane_Boost);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_RadialAttack_SpeedLoss);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Jouster_SpeedLoss);
        UpdateAbilityModifier(ref m_AbilityModifiers.m_Jouster_IgnoreTime);
    }

    /// <summary>
    /// Looks up the remote row by m_Name; a missing row leaves both values unchanged.
    /// </summary>
    private void UpdateAbilityModifier(ref sAbilityModifier abilityModifier)
    {
        cCDNJetskiAbilities.cData abilityData = Main.CDNManager.JetskiAbilities.GetData(abilityModifier.m_Name);
        if (abilityData != null)
        {
            abilityData.modifier.GetValue(ref abilityModifier.m_fModifier);
            abilityData.defaultValue.GetValue(ref abilityModifier.m_fDefault);
        }
    }

    /// <summary>
    /// Reads remote rows 0, 1, 2 and so on until GetData returns null. Existing indices are updated
    /// in place and extra rows are appended. Example: 3 local entries and 5 remote rows update
    /// indices 0 to 2 and append 2 more. Local entries beyond the last remote row are kept.
    /// </summary>
    public void UpdateJetskiAwards()
    {
        int index = 0;
        cCDNJetskiAwards.cData jetskiData = Main.CDNManager.JetskiAwards.GetData(index);
        while (jetskiData != null)
        {
            if (index < m_UnlockGroupNewJetskiCards.Count)
            {
                int cardsPerJetski = m_UnlockGroupNewJetskiCards[index];
                jetskiData.cardsPerJetski.GetValue(ref cardsPerJetski);
                m_UnlockGroupNewJetskiCards[index] = cardsPerJetski;
            }
            else
            {
                // New entries take the remote value directly, since there is no local value to
                // seed.
                m_UnlockGroupNewJetskiCards.Add(jetskiData.cardsPerJetski.value);
            }

            index += 1;
            jetskiData = Main.CDNManager.JetskiAwards.GetData(index);
        }
    }
}
