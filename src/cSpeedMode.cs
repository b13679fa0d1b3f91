using UnityEngine;
using Enums;

/// <summary>
/// One asset holds the movement, ability and powerup numbers for a single speed mode.
/// </summary>
[CreateAssetMenu(fileName = "SpeedMode_", menuName = "Scriptable Objects/Speed Mode")]
public class cSpeedMode : ScriptableObject
{
    #region Struct

    [System.Serializable]
    public struct sJetskiMovement
    {
        public float m_fMaxHorizontalSpeed;
        public float m_fMinimumSpeed;
        /// <summary>
        /// The x and y of each range are read as a lower and an upper bound by the code that uses
        /// this struct.
        /// </summary>
        public Vector2 m_MaximumSpeedRange;
        public Vector2 m_AccelerationRange;
        public float m_fMaxSteeringSpeedLoss;
    }

    /// <summary>
    /// Holds an ability value together with the value to use in its place when no modifier should
    /// apply.
    /// </summary>
    [System.Serializable]
    public struct sAbilityModifier
    {
        //  actual value of the ability
        public float m_fModifier;

        //  in case the player has no balloons, we shouldn't modify the m_fModifier
        public float m_fDefault;
    }
    #endregion

    #region MemberVars

    //----------------------------------------------------------------------------------
    #region Movement
    [Header("Shared Movement")]
    public sJetskiMovement m_JetskiMovement;
    #endregion

    //----------------------------------------------------------------------------------
    #region Abilities
    [Header("Abilities")]
    public sAbilityModifier m_Dragster_MaxSteeringSpeedLoss;

    /// <summary>
    /// m_fDefault is used when the player has no balloons, so that the multiplier leaves speed as
    /// it is.
    /// </summary>
    public sAbilityModifier m_Balloon_Multiplier;
    #endregion

    //----------------------------------------------------------------------------------
    #region Tweakables
    [Header("Tweakables")]
    public int m_fSubmarineSpeed;
    #endregion

    //----------------------------------------------------------------------------------
    #region Powerups
    [Header("Powerups")]
    public int m_nMinimumPowerupStartingUnits; // minimum start distance for powerup spawn from player
    /// <summary>
    /// Distances are measured in track units, the same scale as the minimum starting distance.
    /// </summary>
    public int m_nMaximumPowerupUnitsFromFinish; // maximum powerup end distance from finish
    public int m_nMinimumUnitsBetweenPowerups; //stops powerups being too close together
    #endregion

    #endregion
}
