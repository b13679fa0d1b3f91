using UnityEngine;
using System;
using System.Collections.Generic;

public class cLeagueData : ScriptableObject
{
    [Serializable]
    public class cLeague
    {
        public Enums.eIsland m_Island;
        public int[] m_LeagueOpponents;
        public int[] m_IslandBuildCountToTargetStanding = new int[8];
    }

    // These constants are set to as high a value as possible to allow opponents to beat the player
    // This is important for the boss ladders, where the player can be some way down the ladder.
    public float m_StandingModifierFor_1st = -1.0f;
    public float m_StandingModifierFor_2nd = -0.5f;
    public float m_StandingModifierFor_3rd = 0.5f;
    public float m_StandingModifierFor_DNF = 1.0f;

    public cLeague[] m_Leagues = new cLeague[5];
    Dictionary<Enums.eIsland, cLeague> m_LeaguesDict = new Dictionary<Enums.eIsland, cLeague>();

    /// <summary>
    /// Dictionary.Add throws on a duplicate island, so each island may appear once and Init must
    /// run only once.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i != m_Leagues.Length; ++i)
        {
            m_LeaguesDict.Add(m_Leagues[i].m_Island, m_Leagues[i]);
        }
    }

    public int GetLeagueSize(Enums.eIsland league)
    {
        // The player is counted in the ladder along with the opponents, so 4 opponents give a size
        // of 5.
        return m_LeaguesDict[league].m_LeagueOpponents.Length + 1;
    }

    public int GetCurrentLeagueStanding(Enums.eIsland league)
    {
        int currentStanding = Main.SaveDataPlayer.GetLeagueStanding(league);
        if (currentStanding == -1)
        {
            // They havent participated in this league yet.. start them at the bottom..
            currentStanding = m_LeaguesDict[league].m_LeagueOpponents.Length + 1;
        }
        return (currentStanding);
    }

    public string GetPlayerName(Enums.eIsland league, int index)
    {
        int playerIndex = m_LeaguesDict[league].m_LeagueOpponents[index];
        return (Main.MultiplayerManager.GetMultiplayerName(playerIndex));
    }

    public string GetPlayerCountryCode(Enums.eIsland league, int index)
    {
        int playerIndex = m_LeaguesDict[league].m_LeagueOpponents[index];
        return (Main.MultiplayerManager.GetMultiplayerCountryCode(playerIndex));
    }

    public void RecalculateLeagueStanding(Enums.eIsland league, int nRacePosition)
    {
        int currentStanding = Main.SaveDataPlayer.GetLeagueStanding(league);
        if (currentStanding == -1)
        {
            // They havent participated in this league yet.. start them at the bottom..
            currentStanding = GetLeagueSize(league);
        }

        // Before the competitive FTUE is done, and around boss races, the standing is saved
        // unchanged.
        if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01) == false
            || Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE
            || Main.SaveDataPlayer.RecentDefeatedBoss != Enums.eIsland.NONE)
        {
            // Set the players standing to their current standing - it will shift after the player has claimed their placement
            Main.LeaderboardScreen.SetupPlayerLeaguePosition(league, currentStanding, currentStanding);
            Main.SaveDataPlayer.SetLeagueStanding(league, currentStanding);
            Main.SaveDataManager.SaveGame();
            return;
        }

        // A player already first neither moves nor gets a second chest.
        if (currentStanding == 1)
        {
            Main.LeaderboardScreen.SetupPlayerLeaguePosition(Main.SaveDataPlayer.IslandSelected, 1, 1);
            return;
        }

        // 2. Establish current player upgrade level
        int islandHouseLevel = (int)Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(league);
        int islandPropsLevel = (int)Main.SaveDataPlayer.GetIslandPropsUpgradeLevel(league);
        int totalBuild = islandHouseLevel + islandPropsLevel;

        // 3. Establish where that build speed thinks they should perform in the league
        int targetStanding = m_LeaguesDict[league].m_IslandBuildCountToTargetStanding[totalBuild];

        // 4. Compare that target standing to current one, this provides a basis for how much the player is ahead/behind the ai
        int buildStandingGap = targetStanding - currentStanding;
        float perfomanceBoost = 0.0f;
        if (nRacePosition == 1 || nRacePosition == 2)
        {
            // Clamp the modifier at > 0.  Because If the player placed 2nd, they probably deserve to move up at least one position.
            if (buildStandingGap < 0)
            {
                // A top-two finish only adds a negative boost, so it can pull the player up the
                // ladder but never push them down. For example a gap of -6 gives -1.98.
                perfomanceBoost = buildStandingGap * 0.33f;
            }
        }
        else
        {
            // Clamp the modifier at > 0. If the player dropped back, they have earned their place down the temp league ladder below anything their build level would have suggested.
            if (buildStandingGap > 0)
            {
                // A third-place or worse finish only adds a positive boost, so it can only push
                // the player down.
                perfomanceBoost = buildStandingGap * 0.33f;
            }
        }

        float modifier = 0.0f;
        switch (nRacePosition)
        {
            case 1:
            {
                modifier = m_StandingModifierFor_1st;
                break;
            }

            case 2:
            {
                modifier = m_StandingModifierFor_2nd;
                break;
            }

            case 3:
            {
                modifier = m_StandingModifierFor_3rd;
                break;
            }

            default:
            {
                modifier = m_StandingModifierFor_DNF;
                break;
            }
        }

        float roughNumberOfSteps = modifier + perfomanceBoost;
        // The cast truncates toward zero, so a 1st place with no boost (-1.0) moves up one, while
        // a 2nd place with no boost (-0.5) becomes 0 and does not move.
        int intRoughNumberOfSteps = (int)roughNumberOfSteps;
        intRoughNumberOfSteps = Mathf.Clamp(intRoughNumberOfSteps, -10, 10);
        int newStanding = currentStanding + intRoughNumberOfSteps;
        // Clamping keeps the result between first place and the bottom of the ladder.
        newStanding = Mathf.Clamp(newStanding, 1, GetLeagueSize(league));

        // Store the new standing locally.  It is updated with the player multiplayer data when the match is finished though.
        Main.SaveDataPlayer.SetLeagueStanding(league, newStanding);
        Main.LeaderboardScreen.SetupPlayerLeaguePosition(Main.SaveDataPlayer.IslandSelected, currentStanding, newStanding);

        // The chest is given only on the move into first place.
        if (newStanding == 1 && currentStanding != 1)
        {
            Main.LeaderboardScreen.m_b1stPlaceLeaderboardSequence = true;
            Main.SaveDataPlayer.PutChestInSlot(Enums.eChestSlot.SLOT_LEADERBOARD, Enums.eChestType.PLATINUM, Main.SaveDataPlayer.IslandSelected);
        }

        Main.SaveDataManager.SaveGame();
    }
};
