/*
 * Holds per-AI tuning for how likely the AI is to ignore each kind of hazard, as well as rewards
 * and powerups, each given as a probability from 0 to 1 with an AnimationCurve alongside. The
 * getters return the stored probability unless a boss race is active, in which case they all
 * return 0, so nothing is ignored. The curves are only stored; no method in this struct reads
 * them.
 */
using UnityEngine;

[System.Serializable]
public struct sAIData {

    /// <summary>
    /// Range clamps only the Inspector slider; values assigned from code are not limited to 0–1.
    /// </summary>
    [Range(0, 1)]
    public float m_fDestructibleHazardIgnoreProbability;

    [Range(0, 1)]
    public float m_fIndestructibleHazardIgnoreProbability;

    [Range(0, 1)]
    public float m_fSlowdownHazardIgnoreProbability;

    [Range(0, 1)]
    public float m_fWobbleHazardIgnoreProbability;

    [Range(0, 1)]
    public float m_fRewardIgnoreProbability;

    [Range(0, 1)]
    public float m_fPowerupIgnoreProbability;

    /// <summary>
    /// The getters below do not apply these curves.
    /// </summary>
    public AnimationCurve m_DestructibleHazardIgnoreVariation;
    public AnimationCurve m_IndestructibleHazardIgnoreVariation;
    public AnimationCurve m_SlowdownHazardIgnoreVariation;
    public AnimationCurve m_WobbleHazardIgnoreVariation;
    public AnimationCurve m_RewardIgnoreVariation;
    public AnimationCurve m_PowerupIgnoreVariation;

    public float GetDestructibleHazardIgnoreProbability() {
        // Any active boss race forces 0; for example, a stored value of 0.4 returns 0 during a
        // boss race and 0.4 otherwise.
        if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE) return 0;

		return m_fDestructibleHazardIgnoreProbability;
	}
	public float GetIndestructibleHazardIgnoreProbability() {
        if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE) return 0;

		return m_fIndestructibleHazardIgnoreProbability;
	}
	public float GetSlowdownHazardIgnoreProbability() {
        if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE) return 0;

		return m_fSlowdownHazardIgnoreProbability;
	}
	public float GetWobbleHazardIgnoreProbability() {
        if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE) return 0;

		return m_fWobbleHazardIgnoreProbability;
	}
	public float GetRewardIgnoreProbability() {
        if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE) return 0;

        return m_fRewardIgnoreProbability;
	}
	public float GetPowerupIgnoreProbability() {
        if (Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE) return 0;

		return m_fPowerupIgnoreProbability;
	}
}
