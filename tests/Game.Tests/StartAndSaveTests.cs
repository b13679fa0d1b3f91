using Xunit;

public class StartAndSaveTests
{
	[Fact]
	public void FirstStartPlaysTheIntro()
	{
		Play.Fresh();
		Assert.Equal(cGameManager.eState.INTRO_SCENE, Play.State);
		Assert.NotNull(Main.SaveDataComponentPlayer);
		Assert.True(Play.Shown(cPage.ePage.PICKUP_OVERLAY_SCREEN));
	}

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
