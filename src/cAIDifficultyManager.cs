/*
 * Tunes the AI opponents from the player's saved race history and picks a jetski and upgrade level
 * for each AI racer. CalculateOffsets runs from Awake and again from OnRaceFinished. It sums
 * hazard, reward and powerup differences for each tracked win or loss and reloads the saved
 * loadout score offset. OnRaceFinished then moves that offset by how far ahead of or behind the
 * AIs the player finished, and saves it. ChooseJetski spends the offset as a point budget and
 * stores the chosen level for GetJetskiLevel.
 */
using UnityEngine;

public class cAIDifficultyManager : MonoBehaviour
{
	/// <summary>
	/// Pairs a jetski with one of its upgrade levels, so that several equally priced candidates can
	/// sit in one shuffle bag.
	/// </summary>
	private struct sJetskiChoice
	{
		public Enums.eJetski jetski;
		public int level;
		
		public sJetskiChoice(Enums.eJetski jetski, int level)
		{
			this.jetski = jetski;
			this.level = level;
		}
	}
	
	public bool m_bForceAI1Jetski;

	public Enums.eJetski m_AI1Jetski;

	/// <summary>
	/// The 0–7 range matches the eight levels that ChooseJetski scans for each jetski.
	/// </summary>
	[Range(0, 7)]
	public int m_AI1Level;

	[Space]
	public bool m_bForceAI2Jetski;

	public Enums.eJetski m_AI2Jetski;

	[Range(0, 7)]
	public int m_AI2Level;
	
    /// <summary>
    /// Recomputed as sums over the tracked races on every CalculateOffsets call, so any value set
    /// by hand is overwritten.
    /// </summary>
    [HideInInspector]
	public float m_fDestructibleHazardDifference;
	
    [HideInInspector]
	public float m_fIndestructibleHazardDifference;
	
    [HideInInspector]
	public float m_fSlowdownHazardDifference;
	
    [HideInInspector]
	public float m_fWobbleHazardDifference;

    [HideInInspector]
	public float m_fRewardDifference;
	
    [HideInInspector]
	public float m_fPowerupDifference;

    /// <summary>
    /// Loadout budget in jetski point values, kept in step with save data through
    /// AIJetskiLoadoutOffset and floored at m_AILoadoutMinimum after each race.
    /// </summary>
    private int m_nScoreOffset;

	private cShuffleBag<Enums.eJetski> m_JetskiBag;
    /// <summary>
    /// Indexed by (int)Enums.ePlayer; ChooseJetski writes it and GetJetskiLevel reads it.
    /// </summary>
    private int[] m_JetskiLevels = new int[3];
    /// <summary>
    /// Reused across ChooseJetski calls and cleared at the start of each one.
    /// </summary>
    private cShuffleBag<sJetskiChoice> m_PossibleJetskiChoices = new cShuffleBag<sJetskiChoice>();

    private void Awake()
    {
        // Registers with Main before computing offsets; CalculateOffsets reads Main.SaveDataPlayer
        // and Main.TweakablesManager, so both must already be set when this Awake runs.
        Main.AIDifficultyManager = this;
        Main.ClassInitialised(this);
        CalculateOffsets();
    }

    private void CalculateOffsets()
    {
        // Get race results
        m_fDestructibleHazardDifference = 0f;
        // All six sums restart at zero, so repeated calls don't pile up across races.
        m_fIndestructibleHazardDifference = 0f;
        m_fSlowdownHazardDifference = 0f;
        m_fWobbleHazardDifference = 0f;
        m_fRewardDifference = 0f;
        m_fPowerupDifference = 0f;
        int[] results = Main.SaveDataPlayer.GetRaceResults();
        // i is the count of results read, clamped to at least 1 and at most results.Length; with 5
        // tracked races and 3 stored results, only 3 are read.
        for (int i = Mathf.Clamp(Main.TweakablesManager.m_nNumberOfRacesTracked, 1, results.Length), j = 0; j < i; ++j)
        {
            // A result of 1 adds the after-win amounts, -1 adds nothing, and any other value adds
            // the after-loss amounts; results {1, 3, -1} add one win and one loss.
            if (results[j] == 1)
            {
                m_fDestructibleHazardDifference += Main.TweakablesManager.m_fDestructibleHazardDifferenceAfterWin;
                m_fIndestructibleHazardDifference += Main.TweakablesManager.m_fIndestructibleHazardDifferenceAfterWin;
                m_fSlowdownHazardDifference += Main.TweakablesManager.m_fSlowdownHazardDifferenceAfterWin;
                m_fWobbleHazardDifference += Main.TweakablesManager.m_fWobbleHazardIDifferencefterWin;
                m_fRewardDifference += Main.TweakablesManager.m_fRewardDifferenceAfterWin;
                m_fPowerupDifference += Main.TweakablesManager.m_fPowerupDifferenceAfterWin;
            }
            else if (results[j] != -1)
            {
                m_fDestructibleHazardDifference += Main.TweakablesManager.m_fDestructibleHazardDifferenceAfterLoss;
                m_fIndestructibleHazardDifference += Main.TweakablesManager.m_fIndestructibleHazardDifferenceAfterLoss;
                m_fSlowdownHazardDifference += Main.TweakablesManager.m_fSlowdownHazardDifferenceAfterLoss;
                m_fWobbleHazardDifference += Main.TweakablesManager.m_fWobbleHazardDifferenceAfterLoss;
                m_fRewardDifference += Main.TweakablesManager.m_fRewardDifferenceAfterLoss;
                m_fPowerupDifference += Main.TweakablesManager.m_fPowerupDifferenceAfterLoss;
            }
        }

        // Set loadout score offset
        m_nScoreOffset = Main.SaveDataPlayer.AIJetskiLoadoutOffset;
        // The first time this runs, the saved offset is replaced by m_AILoadoutAfterLoss; the
        // PlayerPrefs marker stops this from happening again while that key exists.
        if (!PlayerPrefs.HasKey("prefs_AI_initial_loadout"))
        {
            m_nScoreOffset = Main.TweakablesManager.m_AILoadoutAfterLoss;
            PlayerPrefs.SetInt("prefs_AI_initial_loadout", 1);
        }
    }
	
    /// <summary>
    /// Must run after finish positions and race times are final. The time gap is AI time minus
    /// player time, averaged when both AIs have a positive time: AIs at 62 s and 58 s against a
    /// player at 55 s give 60 - 55 = 5.
    /// </summary>
    public void OnRaceFinished()
    {
        // Recalculate difficulty for next race
        CalculateOffsets();

        // Calculate race improvement
        int playerOrder = Main.RaceManager.m_PlayerController.GetFinishPosition();
        int ai1Order = Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_1).GetFinishPosition();
        int ai2Order = Main.AIManager.GetAIPlayerController(Enums.eAIPlayers.AI_2).GetFinishPosition();
        float playerFinishTime = Main.RaceManager.GetFinalRaceTime(Enums.eAIPlayers.NOT_SET);
        float ai1FinishTime = Main.RaceManager.GetFinalRaceTime(Enums.eAIPlayers.AI_1);
        float ai2FinishTime = Main.RaceManager.GetFinalRaceTime(Enums.eAIPlayers.AI_2);
        float averageTimeDiff = float.MaxValue;
        // If the player, or both AIs, finished at position 0, the gap is forced to 0. A time of
        // zero or less counts as not finished, and if neither AI has one the gap stays
        // float.MaxValue.
        if (playerOrder == 0)
        {
            averageTimeDiff = 0f;
        }
        else if (ai1Order == 0 && ai2Order == 0)
        {
            averageTimeDiff = 0f;
        }
        else if (ai1FinishTime > 0f && ai2FinishTime > 0f)
        {
            averageTimeDiff = (ai1FinishTime + ai2FinishTime) / 2f;
            averageTimeDiff -= playerFinishTime;
        }
        else if (ai1FinishTime > 0f)
        {
            averageTimeDiff = ai1FinishTime - playerFinishTime;
        }
        else if (ai2FinishTime > 0f)
        {
            averageTimeDiff = ai2FinishTime - playerFinishTime;
        }
        else
        {
            // AIs both DNF
        }

        // A gap above m_AILoadoutWinTime (the player well ahead) adds m_AILoadoutAfterWin, and a
        // gap below m_AILoadoutLoseTime adds m_AILoadoutAfterLoss. The float.MaxValue gap left
        // when both AIs did not finish falls into the first branch unless the win time is that
        // large.
        if (averageTimeDiff > Main.TweakablesManager.m_AILoadoutWinTime)
        {
            m_nScoreOffset += Main.TweakablesManager.m_AILoadoutAfterWin;
        }
        else if (averageTimeDiff < Main.TweakablesManager.m_AILoadoutLoseTime)
        {
            m_nScoreOffset += Main.TweakablesManager.m_AILoadoutAfterLoss;
        }
        m_nScoreOffset = Mathf.Max(m_nScoreOffset, Main.TweakablesManager.m_AILoadoutMinimum);

		// Save new offset
		Main.SaveDataPlayer.AIJetskiLoadoutOffset = m_nScoreOffset;
    }

    /// <summary>
    /// Reloads the offset from save data without recomputing the hazard sums.
    /// </summary>
    public void RefreshScoreOffset()
    {
        m_nScoreOffset = Main.SaveDataPlayer.AIJetskiLoadoutOffset;
    }

    /// <summary>
    /// Fills a fresh bag with jetski indices 0–26, leaving out the player's equipped jetski; this
    /// relies on the same 27-value range that ChooseJetski scans.
    /// </summary>
    public void ShuffleJetskis()
    {
        m_JetskiBag = new cShuffleBag<Enums.eJetski>();
        Enums.eJetski playerJetski = Main.SaveDataPlayer.JetskiEquipped;
        for (int i = 0; i < 27; ++i)
		{
			if (i != (int)playerJetski)
			{
				m_JetskiBag.Add((Enums.eJetski)i);
			}
		}
    }
    
	/// <summary>
	/// The budget is the score offset shifted down or up by m_AILoadoutRandomness, with even odds.
	/// Across 27 jetskis and 8 levels, it keeps every pair whose point value is the highest one not
	/// above the budget.
	/// </summary>
	public Enums.eJetski ChooseJetski(Enums.ePlayer player, Enums.eCharacter character)
	{
        cJetskiData jetskiData = Main.MetagameManager.GetJetskiData();
		int jetskiOffset = m_nScoreOffset;
        int jetskiDrift = Main.TweakablesManager.m_AILoadoutRandomness;
        jetskiOffset +=  Random.value > 0.5f ? -jetskiDrift : jetskiDrift;
		
		int offsetMatch = -1;

        m_PossibleJetskiChoices.Clear();
        
		for (int i = 0; i < 27; ++i)
		{
            cJetskiData.cJetskiSetup jetskiSetup = jetskiData.GetJetskiSetup((Enums.eJetski)i);
			for (int j = 0; j <= 7; ++j)
			{
                int pointValue = jetskiSetup.m_PointValue[j];
				// For these two characters, every jetski except the slowest costs 10 more points,
				// so the same budget buys them a cheaper loadout.
				if (character == Enums.eCharacter.BEN_IRON || character == Enums.eCharacter.HANK_KUNG_FU)
				{
					// Simulate cost boost
					if (jetskiSetup.m_Type != Enums.eJetski.JETSKI_1_SUPER_SLOW)
					{
						pointValue += 10;
					}
				}
                
                // Keep a list of jetskis whose point values do not exceed the offset,
                // and are as close to it as possible.
				if (offsetMatch < pointValue && pointValue <= jetskiOffset)
                {
                    // A higher fitting value drops earlier ties: with a budget of 25 and values
                    // 10, 20, 20, 30, both 20s are kept, 30 is over budget, and 10 was dropped
                    // when the first 20 appeared.
                    m_PossibleJetskiChoices.Clear();
                    m_PossibleJetskiChoices.Add(new sJetskiChoice((Enums.eJetski)i, j));
                    offsetMatch = pointValue;
                }
                else if (offsetMatch == pointValue)
                {
                    m_PossibleJetskiChoices.Add(new sJetskiChoice((Enums.eJetski)i, j));
                }
			}
		}
		
        // Choose a random one from the list
        sJetskiChoice jetskiChoice = m_PossibleJetskiChoices.GetNext();
		
		// A negative budget swaps in the slowest jetski but keeps the level taken from the bag.
		if (jetskiOffset < 0)
		{
            jetskiChoice.jetski = Enums.eJetski.JETSKI_1_SUPER_SLOW;
		}

		// player must be a valid index into the three-slot level array.
		m_JetskiLevels[(int)player] = jetskiChoice.level;
        return jetskiChoice.jetski;
	}
	
	public int GetJetskiLevel(Enums.ePlayer player)
	{
		return m_JetskiLevels[(int)player];
	}
}
