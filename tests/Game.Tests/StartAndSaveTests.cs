/*
 * Coins and island ownership, saved explicitly, must be read back unchanged after the game
 * restarts on the same data folder.
 */
using Xunit;

public class StartAndSaveTests
{
	[Fact]
	public void ALaterStartFindsTheSavedProgress()
	{
		Play.AtTitle();
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Play.State);
		Main.SaveDataPlayer.Coins = 1234;
		Main.SaveDataPlayer.SetIslandOwned(true, Enums.eIsland.HANK);
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.Equal(1234, Main.SaveDataPlayer.Coins);
		Assert.True(Main.SaveDataPlayer.GetIslandOwned(Enums.eIsland.HANK));
	}
}
