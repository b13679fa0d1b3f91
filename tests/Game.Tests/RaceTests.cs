using Xunit;

public class RaceTests
{
	[Fact]
	public void PlayTakesTheTitleThroughTheCountdownIntoTheRace()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 1);
		Assert.Equal(cGameManager.eState.TRANSITION, Play.State);
		Play.Wait(600);
		Assert.Equal(cGameManager.eState.PLAYING, Play.State);
		Assert.True(Play.Shown(cPage.ePage.GAMEPLAY_SCREEN));
	}
}
