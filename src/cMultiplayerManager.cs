/*
 * Prepares the three racers: slot 0 is the human and the other slots are AI rivals. Awake
 * allocates the racer records, registers their country codes and flag sprites with the
 * country-flag manager, and fills a shuffle bag with indices into the rival-name asset.
 * SetupPlayerData then fills names, countries, characters, jetskis and levels before each race,
 * syncs flag sprites and sends a race-start event. Other managers read the results through the two
 * GetPlayerData overloads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

public class cMultiplayerManager : MonoBehaviour
{
    [HideInInspector]
    public cMultiplayerNames m_MultiplayerNames;

    // Public
    public class cPlayerData
    {
        /// <summary>
        /// Display name, either taken from the name list, built as a numbered default, or the boss
        /// character's name.
        /// </summary>
        public string name;
        /// <summary>
        /// Read by the flag cluster registered in Awake to choose each racer's flag sprite.
        /// </summary>
        public string countryCode;
        public Sprite flag;
        public Enums.eJetski jetski;
        /// <summary>
        /// Jetski level, read by the metagame manager when it builds movement stats.
        /// </summary>
        public int level;
        public Enums.eCharacter character;
    }

    // Private
    private cPlayerData[] m_PlayerData = new cPlayerData[3];

    /// <summary>
    /// Non-premium characters other than the human's, rebuilt for every race setup.
    /// </summary>
    private List<Enums.eCharacter> m_RandomCharacter = new List<Enums.eCharacter>(7);
    /// <summary>
    /// Premium characters other than the human's. An AI picks from here when the premium chance
    /// roll succeeds.
    /// </summary>
    private List<Enums.eCharacter> m_RandomPremiumCharacter = new List<Enums.eCharacter>(7);

	/// <summary>
	/// Holds indices into the name list, not names. The same index later gives both a rival's name
	/// and country code.
	/// </summary>
	private cShuffleBag<int>	m_MultiplayerNamesBag = new cShuffleBag<int>();

    // Main
    private void Awake()
    {
        Main.MultiplayerManager = this;
        Main.ClassInitialised(this);

        // The racer records are created up front, so the flag delegates and SetupPlayerData never
        // meet an empty array slot.
        int nLength = m_PlayerData.Length;
        for(int i = 0; i < nLength; ++i)
        {
            m_PlayerData[i] = new cPlayerData();
        }

        // Add a country cluster to our registry
        cCountryFlagManager.cCluster newCluster = new cCountryFlagManager.cCluster();
        // The cluster covers every racer slot. The delegates below read and write m_PlayerData by
        // that same index.
        newCluster.count = nLength;

        // Set underlying functions to get country code and set sprites
        newCluster.codeGetter = delegate (int i)
        {
            return m_PlayerData[i].countryCode;
        };
        newCluster.spriteGetter = delegate (int i)
        {
            return m_PlayerData[i].flag;
        };
        newCluster.spriteSetter = delegate (int i, Sprite s)
        {
            m_PlayerData[i].flag = s;
        };

        // Add to registry
        Main.CountryFlags.AddCluster(newCluster);

        // Load names through Resources folder
        m_MultiplayerNames = (cMultiplayerNames)Resources.Load("MultiplayerNames");

		// Initalise our shuffle bag
		nLength = m_MultiplayerNames.m_MultiplayerNames.Count;
		for (int i = 0; i < nLength; i++)
		{
			// One entry per listed name, so every index the bag returns is valid for the name
			// list.
			m_MultiplayerNamesBag.Add(i);
		}
	}

    // --------------------------------------------------------------------- //

    // Public
    public void SetupPlayerData()
    {
        // Human
        Enums.eJetski humanJetski = Main.SaveDataPlayer.JetskiEquipped;

        int nItemCount = m_PlayerData.Length;
        int nItemIndex = 0;

        m_PlayerData[nItemIndex].name = Main.PlayerSettings.PlayerName;
        // The human's country code comes from VALVATOR and the rivals' from the names list, so flags
        // for both are resolved through the same cluster.
        m_PlayerData[nItemIndex].countryCode = VALVATOR.getCurrentCountryCode();
        m_PlayerData[nItemIndex].character = Main.SaveDataPlayer.CharacterEquipped;
        m_PlayerData[nItemIndex].jetski = humanJetski;
        m_PlayerData[nItemIndex].level = Main.SaveDataPlayer.GetJetskiLevel(humanJetski);

        // Shuffle jetskis
        Main.AIDifficultyManager.ShuffleJetskis();

        // Characters
        Enums.eCharacter humanCharacter = Main.SaveDataPlayer.CharacterEquipped;
        bool usingPremiumCharacter = false;

        m_RandomCharacter.Clear();
        m_RandomPremiumCharacter.Clear();

        // Goes through character ids 0 to 7 and leaves out the human's, so no AI can share the
        // player's character.
        for(int i = 0; i < 8; ++i)
        {
            if(i == (int) humanCharacter)
            {
                continue;
            }

            cCharacter characterData = Main.CharacterManager.GetCharacterData((Enums.eCharacter)i);

            if(characterData.IsPremium() == true)
            {
                m_RandomPremiumCharacter.Add((Enums.eCharacter)i);
            }
            else
            {
                m_RandomCharacter.Add((Enums.eCharacter)i);
            }
        }

        for(int i = (int) Enums.ePlayer.AI_1; i < nItemCount; ++i)
        {
            // Helper
            Enums.eIsland activeBossRace = Main.RaceManager.m_ActiveBossRace;

            // If custom
            if(i == (int) Enums.ePlayer.AI_1 && activeBossRace != Enums.eIsland.NONE)
            {
                Enums.eCharacter bossCharacter = (Enums.eCharacter) activeBossRace;

                m_PlayerData[i].name            = Main.CharacterManager.GetCharacterName(bossCharacter, true);
                m_PlayerData[i].countryCode     = "SI";
                m_PlayerData[i].character       = bossCharacter;
            }
            else
            {
                // Generic AI Name
                int bagIndex = m_MultiplayerNamesBag.GetNext();
				m_PlayerData[i].name			= GetMultiplayerName(bagIndex);
				m_PlayerData[i].countryCode		= GetMultiplayerCountryCode(bagIndex);

                // Generic AI Character, picks a premium character with % chance
                Enums.eCharacter aiCharacter = Enums.eCharacter.NONE;
                // UnityEngine.Random.value lies between 0 and 1, so a chance of 0.2 selects the
                // premium list in about one of five picks. Only this list choice is random;
                // repeats between rivals are possible.
                if (UnityEngine.Random.value <= Main.TweakablesManager.m_PremiumCharacterChance)
                {
                    // The int Range excludes its upper bound, so the index stays within the list.
                    int iRand = UnityEngine.Random.Range(0, m_RandomPremiumCharacter.Count);
                    aiCharacter = m_RandomPremiumCharacter[iRand];
                    usingPremiumCharacter = true;
                }
                else
                {
                    int iRand = UnityEngine.Random.Range(0, m_RandomCharacter.Count);
                    aiCharacter = m_RandomCharacter[iRand];
                }

                // Save 
                m_PlayerData[i].character = aiCharacter;
            }

            // Jet ski
            m_PlayerData[i].jetski = Main.AIDifficultyManager.ChooseJetski((Enums.ePlayer)i, m_PlayerData[i].character);

            // Level
            m_PlayerData[i].level = Main.AIDifficultyManager.GetJetskiLevel((Enums.ePlayer)i);
        }

        // Set flags on our finishes after a player is generated
        Main.CountryFlags.SynchronizeSprites();

        // AD Analytics Race Setup
        // This will get their level of their jetskis
        int level = Main.SaveDataPlayer.GetJetskiLevel(humanJetski);
        // Race-start analytics event carrying the human's character, jetski level, race count and
        // jetski.
        VALVATOR.addEvent("started",
            "race",
            humanCharacter.ToString(),
            level.ToString(),
            null,
            Main.SaveDataPlayer.NumberOfRaces,
            humanJetski.ToString(),
            null,
            null,
            false
            );
    }

    // --------------------------------------------------------------------- //

    // Public
    public cPlayerData GetPlayerData(Enums.ePlayer player)
    {
        return m_PlayerData[(int)player];
    }

    // --------------------------------------------------------------------- //

    public cPlayerData GetPlayerData(Enums.eAIPlayers AIPlayer)
    {
        // Only AI_1 and AI_2 map to AI racers. Any other value, including AI_3 and NOT_SET,
        // returns the human record, which matches how the metagame manager treats those values.
        Enums.ePlayer player = Enums.ePlayer.HUMAN;

        if (AIPlayer == Enums.eAIPlayers.AI_1)
        {
            player = Enums.ePlayer.AI_1;
        }
        else if (AIPlayer == Enums.eAIPlayers.AI_2)
        {
            player = Enums.ePlayer.AI_2;
        }

        return m_PlayerData[(int)player];
    }

    // --------------------------------------------------------------------- //

    // Public
    public string GetMultiplayerName(int playerIndex)
    {
        // Preset names appear only when the player settings allow them. Otherwise a numbered
        // default name is built from the same list entry.
        if(Main.PlayerSettings.CanDisplayPresetPlayerNames == true)
        {
            return m_MultiplayerNames.m_MultiplayerNames[playerIndex].name;
        }
        else
        {
            return GetNumericalMultiplayerName(playerIndex);
        }
    }
	
	// --------------------------------------------------------------------- //

	public string GetMultiplayerCountryCode(int playerIndex)
	{
		return m_MultiplayerNames.m_MultiplayerNames[playerIndex].countryCode;
	}

	// --------------------------------------------------------------------- //

	// Helper
	private string GetNumericalMultiplayerName(int playerIndex)
    {
        // Build up a unique string to generate a unique number
        string listedPlayerName = m_MultiplayerNames.m_MultiplayerNames[playerIndex].name;
        // The listed name plus its index gives a string that differs per list entry, and that
        // string is hashed into the number.
        string uniquePlayerString = listedPlayerName + "@" + playerIndex.ToString();

        // Generate a whole number. Wrap it around 5-digit range to keep it tidy.
        int uniquePlayerId = 1 + (uniquePlayerString.GetHashCode() % 99999 + 99999) % 99999;

        // The hash is folded into 1..99999: the remainder by 99999 lies between -99998 and 99998,
        // adding 99999 and taking the remainder again gives 0..99998, and the leading 1 + shifts
        // it. The format pads to five digits, so 42 becomes "00042" after the localized default
        // name.
        listedPlayerName = string.Format("{0}{1:00000}", ScriptLocalization.UI_NAMEENTRY.DefaultPlayerName, uniquePlayerId);

        return listedPlayerName;
    }
}
