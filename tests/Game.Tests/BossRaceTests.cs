/*
 * Checks the result of the boss race. BuildUpTheTitleIsland upgrades the house and props on TOM to
 * UPGRADE_5 and restarts, which makes ANGELA the active boss race, and then starts the race.
 * Winning it marks the boss defeated and gives the island and character, and losing it gives
 * neither.
 */
using Xunit;

public class BossRaceTests
{
	static void BuildUpTheTitleIsland()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.SetIslandHouseUpgrade(Enums.eIsland.TOM, Enums.eIslandUpgrade.UPGRADE_5);
		Main.SaveDataPlayer.SetIslandPropsUpgrade(Enums.eIsland.TOM, Enums.eIslandUpgrade.UPGRADE_5);
		// The save and restart make the game reload the upgraded island, and the boss race is then
		// decided from that state.
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.Equal(Enums.eIsland.ANGELA, Main.RaceManager.m_ActiveBossRace);
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
	}

	[Fact]
	public void WinningTheBossRaceUnlocksTheNextIslandAndItsCharacter()
	{
		BuildUpTheTitleIsland();
		Play.CrossFinishLine();
		Play.Wait(60);
		Assert.True(Main.SaveDataPlayer.IsBossDefeated(Enums.eIsland.ANGELA));
		Assert.True(Main.SaveDataPlayer.GetIslandOwned(Enums.eIsland.ANGELA));
		Assert.True(Main.SaveDataPlayer.GetCharacterOwned(Enums.eCharacter.ANGELA));
		Assert.Equal(Enums.eIsland.ANGELA, Main.SaveDataPlayer.RecentDefeatedBoss);
	}

	[Fact]
	public void LosingTheBossRaceUnlocksNothing()
	{
		BuildUpTheTitleIsland();
		// AI_1 crosses the line first, so the player finishes behind it and loses.
		Play.CrossFinishLine(Enums.eAIPlayers.AI_1);
		Play.CrossFinishLine();
		Play.Wait(60);
		Assert.False(Main.SaveDataPlayer.IsBossDefeated(Enums.eIsland.ANGELA));
		Assert.False(Main.SaveDataPlayer.GetIslandOwned(Enums.eIsland.ANGELA));
	}
}
